namespace draralor
{
	/// <summary>
	/// These values match NamedGroupCode for the curves both enums share, so converting one to the
	/// other with a cast keeps the same group. The Brainpool entries (26 to 28) have no counterpart
	/// in NamedGroupCode.
	/// </summary>
	internal enum fbxws : int
	{
		vljue = 23,
		tgoke = 24,
		mnxop = 25,
		dqxtc = 26,
		rqfhf = 27,
		qghug = 28,
		vyngf = 29,
	}
}
