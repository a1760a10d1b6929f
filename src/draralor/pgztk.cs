namespace draralor
{
	/// <summary>
	/// What a channel waits for.
	/// </summary>
	internal enum pgztk
	{
		/// <summary>The end of the handshake.</summary>
		cyjxm,
		/// <summary>The end of the connection.</summary>
		xxrgv,
	}
}
