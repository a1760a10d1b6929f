namespace draralor
{
	using System;

	/// <summary>
	/// Creates the key pair of a key share for a named group (wslqf).
	/// </summary>
	internal interface qokde : IDisposable
	{
		tqlsz iyuyg(hyeyu namedGroup);
	}
}
