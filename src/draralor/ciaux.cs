namespace draralor
{
	/// <summary>
	/// The direction of a record or request.
	/// </summary>
	internal enum ciaux
	{
		mglyx = 0,
		uhhjb = 1,
		grlvk = 2,
		pgxnk = 3,
	}
}
