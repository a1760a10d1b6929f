namespace draralor
{
	internal enum ntuno : byte
	{
		wnvhk = 0,
		kifwu = 1,
	}
}
