namespace draralor
{
	/// <summary>
	/// Kind of a file system error carried by <see cref="pvqtw"/>.
	/// </summary>
	internal enum hjvfm
	{
		/// <summary>I/O error of any other kind.</summary>
		utlpv,
		/// <summary>The path is not valid.</summary>
		recou,
		/// <summary>The file was not found.</summary>
		rcike,
		/// <summary>The directory (or a part of the path) was not found.</summary>
		pofls,
		/// <summary>The item already exists.</summary>
		ttygi,
		/// <summary>The operation is not allowed on this item.</summary>
		ywgaq,
		/// <summary>Reading failed or the file is not open for reading.</summary>
		kltxq,
		/// <summary>Writing failed or the file is not open for writing.</summary>
		jawji,
		/// <summary>Seeking failed.</summary>
		gaxgw,
	}
}
