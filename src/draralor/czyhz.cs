namespace draralor
{
	/// <summary>
	/// The sequence numbers of the records sent with the current keys.
	/// </summary>
	internal interface czyhz
	{
		/// <summary>
		/// Returns the sequence number of the next record sent and counts it.
		/// </summary>
		ulong fwmqr();
	}
}
