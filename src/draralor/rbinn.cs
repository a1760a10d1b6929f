namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The key agreement service of the TLS 1.3 engine: the (EC)DHE shared secret of a key share,
	/// extracted with HMAC under the key schedule's salt (HKDF-Extract).
	/// </summary>
	internal class rbinn : mublk
	{
		public kxltp dgpqg(hyeyu group, AsymmetricKeyAlgorithm algorithm)
		{
			if (algorithm == null)
			{
				throw new ArgumentNullException("algorithm");
			}
			if (!IsSupported(group))
			{
				throw new vzywm(licmh.cubxy("Unsupported key exchange group: {0}.", new object[] { lokxk.dmkjw(group) }));
			}
			return new Agreement(algorithm);
		}

		public bool IsSupported(hyeyu group)
		{
			switch (group)
			{
				case hyeyu.owcaa:
				case hyeyu.dhpqj:
				case hyeyu.lkeoh:
				case hyeyu.ceivw:
				case hyeyu.dqone:
				case hyeyu.zvjce:
				case hyeyu.axpjo:
				case hyeyu.iugji:
				case hyeyu.vtxvz:
					return true;
				default:
					return false;
			}
		}

		public void Dispose()
		{
		}

		private sealed class Agreement : kxltp
		{
			private readonly AsymmetricKeyAlgorithm algorithm;

			public Agreement(AsymmetricKeyAlgorithm algorithm)
			{
				this.algorithm = algorithm;
			}

			public vidak tifee(dzieq<byte> otherPartyKey, KeyDerivationParameters parameters)
			{
				byte[] shared = algorithm.zkwhf(otherPartyKey.dxivr());
				int length = (algorithm.KeySize + 7) / 8;
				if (algorithm.Algorithm == AsymmetricKeyAlgorithmId.DiffieHellman && shared.Length < length)
				{
					// A finite-field secret is padded with zeros to the size of the prime (RFC 8446 7.4.1).
					byte[] padded = new byte[length];
					shared.CopyTo(padded, length - shared.Length);
					Array.Clear(shared, 0, shared.Length);
					shared = padded;
				}
				try
				{
					using (var hmac = new HashingAlgorithm(parameters.HashAlgorithm))
					{
						hmac.KeyMode = HashingAlgorithmKeyMode.HMAC;
						hmac.SetKey(parameters.HmacKey);
						return new vidak(hmac.ComputeHash(shared));
					}
				}
				finally
				{
					Array.Clear(shared, 0, shared.Length);
				}
			}

			public void Dispose()
			{
			}
		}
	}
}
