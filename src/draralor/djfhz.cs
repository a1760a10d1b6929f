namespace draralor
{
	/// <summary>
	/// A session whose certificate checks can be handed to its users: bfsjl tells whether a
	/// certificate validation handler is attached.
	/// </summary>
	internal interface djfhz
	{
		bool bfsjl { get; }
	}
}
