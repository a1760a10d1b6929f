using System;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// A key pair (or a public key alone) of one asymmetric algorithm, as the key algorithm factories (<see cref="zkdmy"/>) hand it out.
	/// </summary>
	internal interface gliiv : IDisposable
	{
		/// <summary>
		/// The key size in bits.
		/// </summary>
		int KeySize { get; }

		/// <summary>
		/// Gets the public key.
		/// </summary>
		PublicKeyInfo ycvxy();
	}
}
