namespace draralor
{
	/// <summary>
	/// The sequence numbers of the records received with the current keys.
	/// </summary>
	internal interface idnrr
	{
		/// <summary>
		/// Returns the sequence number of the next record received and counts it.
		/// </summary>
		ulong pkuxi();
	}
}
