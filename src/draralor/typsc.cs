namespace draralor
{
	/// <summary>
	/// An item that writes itself to a buffer (estfw.cltrj).
	/// </summary>
	internal interface typsc
	{
		void nbwlq(estfw writer);
	}
}
