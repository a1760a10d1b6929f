namespace draralor
{
	internal enum iooty : int
	{
		None = 0,
		mklqm = 1,
		ujedh = 2,
		tlwql = 3,
		rjkhy = 4,
		uwlso = 5,
	}
}
