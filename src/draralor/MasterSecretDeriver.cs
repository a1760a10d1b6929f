using System;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;


using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;


namespace draralor
{
	// provides a method how to derive key used for securing the TLS session

	abstract class MasterSecretDeriver : System.IDisposable
	{
		protected const string MasterSecretLabel = "master secret";

		public abstract byte[] DeriveMasterSecret(Rebex.Net.TlsProtocol protocol, Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, byte[] seed);

		/// <summary>
		/// See <see cref="System.IDisposable"/> for more information.
		/// </summary>
		public abstract void Dispose();
	}

	// derives the key from the pre-master secret using the TLS pseudo-random function

	class PreMasterSecretDeriver : MasterSecretDeriver
	{
		readonly byte[] preMasterSecret;

		public byte[] PreMasterSecret
		{
			get { return preMasterSecret; }
		}

		public PreMasterSecretDeriver(byte[] preMasterSecret)
		{
			this.preMasterSecret = preMasterSecret;
		}

		public override byte[] DeriveMasterSecret(Rebex.Net.TlsProtocol protocol, Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, byte[] seed)
		{
			// Before TLS 1.2 the PRF always uses the combined MD5/SHA-1 hash, whatever the caller
			// passed.
			if (protocol < TlsProtocol.Tls12)
			{
				hashAlgorithm = SignatureHashAlgorithm.MD5SHA1;
			}
			
			unlza prf = new unlza(hashAlgorithm, preMasterSecret, MasterSecretLabel, seed);

			try
			{
				// The master secret is always 48 bytes; Reset in finally drops any buffered PRF
				// output.
				return prf.GetBytes(48);
			}
			finally
			{
				prf.Reset();
			}
		}

        /// <summary>
        /// Zeroes the caller's array in place, so PreMasterSecret returns zeros afterwards.
        /// </summary>
        public override void Dispose()
        {
            System.Array.Clear(preMasterSecret, 0, preMasterSecret.Length);
        }
	}

	// derives the key using Rebex.Security.Cryptography.KeyMaterialDeriver

	class KeyMaterialMasterSecretDeriver : MasterSecretDeriver
	{
		readonly Rebex.Security.Cryptography.KeyMaterialDeriver deriver;

		public KeyMaterialMasterSecretDeriver(Rebex.Security.Cryptography.KeyMaterialDeriver inner)
		{
			deriver = inner;
		}


		public override byte[] DeriveMasterSecret(Rebex.Net.TlsProtocol protocol, Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, byte[] seed)
		{
			KeyDerivationParameters kdp = new KeyDerivationParameters
			{
				KeyDerivationFunction = "TLS_PRF",
				pjfgi = (int)protocol,
				pfbrq = seed,
				vbglk = Rebex.EncodingTools.ASCII.GetBytes(MasterSecretLabel)
			};
			
			// The hash is set only for TLS 1.2 and later; earlier versions leave the deriver to
			// choose.
			if (protocol >= TlsProtocol.Tls12)
			{
				kdp.HashAlgorithm = armpb.lcngy(hashAlgorithm.ToString());
			}

			return deriver.DeriveKeyMaterial(kdp);
		}

		public override void Dispose()
		{
			deriver.Dispose();
		}
	}

	class TlsPseudoRandomFunction : DeriveBytes
	{
		byte[] hashChain;
		byte[] labelSeed;
		IHashTransform hmac;
		ByteBuffer output;

		public TlsPseudoRandomFunction(HashingAlgorithmId alg, byte[] secret, byte[] label_seed)
		{
			HashingAlgorithm ha = new HashingAlgorithm(alg);
			ha.KeyMode = HashingAlgorithmKeyMode.HMAC;
			ha.SetKey(secret);

			hmac = ha.CreateTransform();
			labelSeed = label_seed;
			output = new ByteBuffer();
			Reset();
		}

		/// <summary>
		/// Restarts the chain at A(0) and drops buffered output, so the next GetBytes begins the
		/// sequence again.
		/// </summary>
		public override void Reset()
		{
			output.Clear();
			hashChain = labelSeed;
		}

		/// <summary>
		/// A(i) = HMAC(A(i-1)) with A(0) = labelSeed, and each round appends HMAC(A(i) +
		/// labelSeed). Surplus bytes are kept for the next call. For example, with 32-byte SHA-256
		/// output, 48 bytes takes two rounds and leaves 16 buffered.
		/// </summary>
		public override byte[] GetBytes(int count)
		{
			// The TLS PRF generates the output by appending the result of subsequent PRF_HMAC hash calls.
			// It is documented in RFC 2246, section 5, "HMAC and the Pseudorandom Function".

			while (output.Length < count)
			{
				IHashTransform hm1 = hmac;

				hm1.Process(hashChain, 0, hashChain.Length);
				hashChain = hm1.GetHash();
				hm1.Reset();

				hm1.Process(hashChain, 0, hashChain.Length);
				hm1.Process(labelSeed, 0, labelSeed.Length);

				byte[] data_bytes = hm1.GetHash();
				hm1.Reset();

				output.Write(data_bytes, 0, data_bytes.Length);
			}

			byte[] ret = output.ReadRange(0, count);
			output.Discard(count);
			return ret;
		}

		public void Release()
		{
			hmac.Dispose();

			hashChain = null;
			labelSeed = null;
		}	
	}
}
