using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Makes the keys (<see cref="gliiv"/>) of one key algorithm: a new key pair, or one loaded from a private or public key.
	/// </summary>
	internal interface zkdmy
	{
		/// <summary>
		/// Generates a new key pair.
		/// </summary>
		gliiv dsmfr();

		/// <summary>
		/// Loads a private key.
		/// </summary>
		gliiv wbgsc(PrivateKeyInfo privateKey);

		/// <summary>
		/// Loads a public key.
		/// </summary>
		gliiv dfrkp(PublicKeyInfo publicKey);
	}
}
