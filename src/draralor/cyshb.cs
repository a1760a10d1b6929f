using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// Parameters of a hash signature: the scheme, the hash, and for PSS the mask generation hash and the salt length.
	/// </summary>
	internal class cyshb
	{
		/// <summary>
		/// The signature scheme.
		/// </summary>
		public tqgby owuht { get; set; }

		/// <summary>
		/// The hash algorithm of the signed hash.
		/// </summary>
		public SignatureHashAlgorithm zsldd { get; set; }

		/// <summary>
		/// The PSS mask generation hash algorithm.
		/// </summary>
		public SignatureHashAlgorithm cgmmk { get; set; }

		/// <summary>
		/// The PSS salt length in bytes.
		/// </summary>
		public int keqes { get; set; }
	}
}
