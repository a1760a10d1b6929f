namespace draralor
{
	/// <summary>
	/// A value checked by lokxk.IsTargetValue.
	/// </summary>
	internal enum ueqvj
	{
		xzgag = 0,
	}
}
