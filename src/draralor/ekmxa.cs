using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// The traits of a BCrypt algorithm from which its registry name (<see cref="kwwqv"/>) is made: "ecdh-sha2-nistp256" for
	/// an elliptic curve, "rsa2048" for others.
	/// </summary>
	internal class ekmxa
	{
		/// <summary>
		/// The key algorithm.
		/// </summary>
		public AsymmetricKeyAlgorithmId rznah { get; set; }

		/// <summary>
		/// True for an elliptic curve algorithm.
		/// </summary>
		public bool xeblf { get; set; }

		/// <summary>
		/// The curve name (such as "nistp256").
		/// </summary>
		public string izecq { get; set; }

		/// <summary>
		/// The key size in bits.
		/// </summary>
		public int ttxwt { get; set; }

		/// <summary>
		/// Determines whether the traits name an algorithm: a curve for an elliptic curve algorithm, a key size for others.
		/// </summary>
		public bool tnhxc()
		{
			return xeblf ? !string.IsNullOrEmpty(izecq) : ttxwt > 0;
		}
	}
}
