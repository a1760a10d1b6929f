namespace draralor
{
	/// <summary>
	/// The sequence numbers of the records sent with the current keys.
	/// </summary>
	internal interface czyhz
	{
		/// <summary>
		/// Counts a record sent; returns the counter after the increment.
		/// </summary>
		ulong fwmqr();
	}
}
