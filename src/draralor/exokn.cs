namespace draralor
{
	/// <summary>
	/// The role of an end point. kybjm (the default) and dauwx are no role.
	/// </summary>
	internal enum exokn
	{
		kybjm = 0,
		ozmcu = 1,
		aixxt = 2,
		rtjkj = 3,
		dauwx = ozmcu,
	}
}
