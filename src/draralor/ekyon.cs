namespace draralor
{
	/// <summary>
	/// The collection a dataflow node buffers its input in.
	/// </summary>
	internal enum ekyon
	{
		/// <summary>A blocking first-in first-out collection.</summary>
		vaabr,
		/// <summary>A concurrent queue.</summary>
		qlvid,
	}
}
