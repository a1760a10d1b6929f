namespace draralor
{
	/// <summary>
	/// Switches of the TLS implementation.
	/// </summary>
	internal static class mruul
	{
		/// <summary>
		/// True when data flow contexts go back to their pool; requests go back when it is false.
		/// </summary>
		public static readonly bool fhvvn = false;

		/// <summary>
		/// True when unfinished received records are cleared when their request is released.
		/// </summary>
		public static readonly bool gheyp = false;

		/// <summary>
		/// True when the server side handles post-handshake client authentication.
		/// </summary>
		public static readonly bool nknxg = false;

		/// <summary>
		/// True when TlsSocket prefers the task-based cores (and so the TLS 1.3 engine).
		/// </summary>
		public static readonly bool rcull = true;

		/// <summary>
		/// The default of a handshake setting (njuhw).
		/// </summary>
		public static readonly bool rphai = false;

		/// <summary>
		/// True when pooled buffers are cleared before they are returned.
		/// </summary>
		public static readonly bool vmqex = true;

		/// <summary>
		/// True when readers come from the pooled reader factory (uduht).
		/// </summary>
		public static readonly bool xbeyx = true;

		/// <summary>
		/// True when the finite-field Diffie-Hellman groups are offered.
		/// </summary>
		public static readonly bool ybjgj = true;

		/// <summary>
		/// The default of a certificate exchange setting (rzwjl).
		/// </summary>
		public static readonly bool zxtcd = false;
	}
}
