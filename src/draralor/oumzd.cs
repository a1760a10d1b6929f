namespace draralor
{
	/// <summary>
	/// The side an alert or error comes from.
	/// </summary>
	internal enum oumzd
	{
		csinz = 0,
		pomin = 1,
	}
}
