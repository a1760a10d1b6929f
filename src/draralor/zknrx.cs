namespace draralor
{
	/// <summary>
	/// How a file is opened; the values are those of <see cref="System.IO.FileMode"/>.
	/// </summary>
	internal enum zknrx
	{
		/// <summary>Create a new file; fail if it exists.</summary>
		ofhok = 1,
		/// <summary>Create a new file or overwrite an existing one.</summary>
		qrvqb = 2,
		/// <summary>Open an existing file and cut it to zero length.</summary>
		lhvws = 5,
	}
}
