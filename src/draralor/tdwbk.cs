namespace draralor
{
	/// <summary>
	/// TLS alert level.
	/// </summary>
	internal enum tdwbk : byte
	{
		esgvn = 1,
		odnjd = 2,
		Warning = esgvn,
		Fatal = odnjd,
		wexss = odnjd,
	}
}
