namespace draralor
{
	/// <summary>
	/// The direction of a CNG cipher transform.
	/// </summary>
	internal enum curvx
	{
		racbv,  // encrypt
		wqshs,  // decrypt
	}
}
