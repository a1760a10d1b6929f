namespace draralor
{
	/// <summary>
	/// The kind of a self-running channel message.
	/// </summary>
	internal enum moqzy
	{
		/// <summary>A generic action.</summary>
		jikrh,
		/// <summary>A send.</summary>
		rzclh,
		/// <summary>A receive.</summary>
		dxxmv,
	}
}
