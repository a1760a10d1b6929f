namespace draralor
{
	/// <summary>
	/// Compression method.
	/// </summary>
	internal enum ntuno : byte
	{
		wnvhk = 0,
		kifwu = 1,
	}
}
