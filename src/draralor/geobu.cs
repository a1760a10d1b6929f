namespace draralor
{
	/// <summary>
	/// A CNG symmetric algorithm, made by its descriptor (<see cref="pubjo"/>).
	/// </summary>
	internal interface geobu
	{
	}
}
