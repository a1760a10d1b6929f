namespace draralor
{
	/// <summary>
	/// The side an alert or error comes from: csinz our side, pomin the peer. Zero is no side,
	/// which khlec refuses.
	/// </summary>
	internal enum oumzd
	{
		csinz = 1,
		pomin = 2,
	}
}
