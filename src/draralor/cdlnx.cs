namespace draralor
{
	/// <summary>
	/// TLS alert level.
	/// </summary>
	internal enum cdlnx : byte
	{
		Warning = 1,
		Fatal = 2,
	}
}
