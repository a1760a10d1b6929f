namespace draralor
{
	/// <summary>
	/// The sequence numbers of the records received with the current keys.
	/// </summary>
	internal interface idnrr
	{
		/// <summary>
		/// Counts a record received; returns the counter after the increment.
		/// </summary>
		ulong pkuxi();
	}
}
