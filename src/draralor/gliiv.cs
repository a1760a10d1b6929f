using System;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// A key pair (or a public key alone) of one asymmetric algorithm, as the key algorithm factories (<see cref="zkdmy"/>) hand it out.
	/// </summary>
	internal interface gliiv : IDisposable
	{
		/// <summary>
		/// The algorithm of the key.
		/// </summary>
		AsymmetricKeyAlgorithmId yhlnp { get; }

		/// <summary>
		/// The key size in bits.
		/// </summary>
		int KeySize { get; }

		/// <summary>
		/// Gets the public key.
		/// </summary>
		PublicKeyInfo ycvxy();

		/// <summary>
		/// Gets the private key.
		/// </summary>
		PrivateKeyInfo saajq(bool getSeed);

		/// <summary>
		/// Determines whether the key can sign with the given scheme and hash.
		/// </summary>
		bool zewda(cyshb parameters);
	}
}
