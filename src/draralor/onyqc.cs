using System;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// The CertificateVerify message (RFC 5246 7.4.8): the client's signature over the handshake
	/// messages, with its hash and key algorithm from TLS 1.2 on.
	/// </summary>
	internal class onyqc : bouqe
	{
		private readonly TlsProtocol protocol;
		private readonly SignatureHashAlgorithm? hashAlgorithm;
		private readonly KeyAlgorithm? keyAlgorithm;
		private readonly byte[] signature;

		public onyqc(byte[] buffer, int offset, int length, TlsProtocol protocol) : base(yfivb.iyyqv)
		{
			this.protocol = protocol;
			int pos = offset + 4;
			if (protocol >= TlsProtocol.TLS12)
			{
				SignatureHashAlgorithm? hash;
				KeyAlgorithm? key;
				SignatureParameters parameters;
				pkuse(buffer, ref pos, out hash, out key, out parameters);
				hashAlgorithm = hash;
				keyAlgorithm = key;
			}

			int signatureLength = (buffer[pos] << 8) | buffer[pos + 1];
			if (pos + 2 + signatureLength > offset + length)
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "CertificateVerify"));
			signature = new byte[signatureLength];
			Array.Copy(buffer, pos + 2, signature, 0, signatureLength);
		}

		public onyqc(SignatureHashAlgorithm hashAlgorithm, KeyAlgorithm keyAlgorithm, byte[] signature, TlsProtocol protocol) : base(yfivb.iyyqv)
		{
			this.protocol = protocol;
			this.hashAlgorithm = hashAlgorithm;
			this.keyAlgorithm = keyAlgorithm;
			this.signature = signature;
		}

		public SignatureHashAlgorithm? HashAlgorithm { get { return hashAlgorithm; } }

		public KeyAlgorithm? KeyAlgorithm { get { return keyAlgorithm; } }

		public byte[] Signature { get { return signature; } }

		public override int lctal
		{
			get { return 4 + (protocol >= TlsProtocol.TLS12 ? 2 : 0) + 2 + signature.Length; }
		}

		public override void ktamf(byte[] buffer, int offset)
		{
			base.ktamf(buffer, offset);
			offset += 4;
			if (protocol >= TlsProtocol.TLS12)
				dusit(hashAlgorithm.Value, keyAlgorithm.Value, buffer, ref offset);
			buffer[offset] = (byte)(signature.Length >> 8);
			buffer[offset + 1] = (byte)signature.Length;
			signature.CopyTo(buffer, offset + 2);
		}
	}
}
