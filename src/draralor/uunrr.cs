using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Parameters of RSA encryption: the padding, and for OAEP the hash, the mask generation hash and the label.
	/// </summary>
	internal class uunrr
	{
		/// <summary>
		/// The padding.
		/// </summary>
		public kbjsl vhiuh { get; set; }

		/// <summary>
		/// The OAEP hash algorithm.
		/// </summary>
		public HashingAlgorithmId cinzm { get; set; }

		/// <summary>
		/// The OAEP mask generation hash algorithm.
		/// </summary>
		public HashingAlgorithmId pvqnf { get; set; }

		/// <summary>
		/// The OAEP label.
		/// </summary>
		public byte[] xwsgd { get; set; }
	}
}
