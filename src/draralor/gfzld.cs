namespace draralor
{
	/// <summary>
	/// Parameters of an authenticated (GCM) transform.
	/// </summary>
	internal class gfzld
	{
		/// <summary>
		/// The authentication tag size in bytes.
		/// </summary>
		public int yjjld { get; set; }
	}
}
