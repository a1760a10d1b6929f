namespace draralor
{
	/// <summary>
	/// How much of a record a deserialization result holds.
	/// </summary>
	internal enum drsad
	{
		/// <summary>The start of a record, shorter than its header.</summary>
		qhiti = 1,
		/// <summary>A record whose header was read but whose body is not complete.</summary>
		jqyzh = 2,
		/// <summary>A complete record.</summary>
		bpqja = 3,
	}
}
