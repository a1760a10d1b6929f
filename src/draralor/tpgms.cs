namespace draralor
{
	/// <summary>
	/// Origin of a seek in a file.
	/// </summary>
	internal enum tpgms
	{
		/// <summary>From the beginning.</summary>
		djdjq,
		/// <summary>From the current position.</summary>
		nccmq,
		/// <summary>From the end.</summary>
		rhflr,
	}
}
