namespace draralor
{
	/// <summary>
	/// A value checked by TlsEnumHelper.IsTargetValue.
	/// </summary>
	internal enum ueqvj
	{
		xzgag = 0,
	}
}
