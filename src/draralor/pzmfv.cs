using System;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// The ServerKeyExchange message (RFC 5246 7.4.3, RFC 8422 5.4): the server's ephemeral
	/// ECDH point on a named curve, or its DH group and public value, signed with its
	/// certificate's key over both randoms and these parameters.
	/// </summary>
	internal class pzmfv : bouqe
	{
		private readonly byte[] parameters;
		private readonly int namedCurve;
		private readonly byte[] prime;
		private readonly byte[] generator;
		private readonly byte[] publicValue;
		private readonly SignatureHashAlgorithm? hashAlgorithm;
		private readonly KeyAlgorithm? keyAlgorithm;
		private readonly SignatureParameters signatureParameters;
		private readonly byte[] signature;

		public pzmfv(byte[] buffer, int offset, int length, TlsProtocol protocol, TlsCipher cipher) : base(yfivb.onibj)
		{
			try
			{
				int end = offset + length;
				int pos = offset + 4;
				if (cipher.KeyExchange == TlsKeyExchangeAlgorithm.ECDHE)
				{
					// named_curve (3), the curve, then the point with a 1-byte length
					if (buffer[pos] != 3)
						throw new TlsException(qgcxo.HandshakeFailure, "Only named curves are supported.");
					namedCurve = (buffer[pos + 1] << 8) | buffer[pos + 2];
					publicValue = Read(buffer, ref pos, pos + 3, 1);
				}
				else
				{
					prime = Read(buffer, ref pos, pos, 2);
					generator = Read(buffer, ref pos, pos, 2);
					publicValue = Read(buffer, ref pos, pos, 2);
				}

				parameters = new byte[pos - offset - 4];
				Array.Copy(buffer, offset + 4, parameters, 0, parameters.Length);

				if (protocol >= TlsProtocol.TLS12)
				{
					SignatureHashAlgorithm? hash;
					KeyAlgorithm? key;
					pkuse(buffer, ref pos, out hash, out key, out signatureParameters);
					hashAlgorithm = hash;
					keyAlgorithm = key;
				}

				signature = Read(buffer, ref pos, pos, 2);
				if (pos > end)
					throw new IndexOutOfRangeException();
			}
			catch (IndexOutOfRangeException)
			{
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ServerKeyExchange"));
			}
		}

		/// <summary>
		/// Reads a value with a length of lengthSize bytes at start and moves pos behind it.
		/// </summary>
		private static byte[] Read(byte[] buffer, ref int pos, int start, int lengthSize)
		{
			int length = lengthSize == 1 ? buffer[start] : (buffer[start] << 8) | buffer[start + 1];
			byte[] value = new byte[length];
			Array.Copy(buffer, start + lengthSize, value, 0, length);
			pos = start + lengthSize + length;
			return value;
		}

		/// <summary>The signed parameters as sent.</summary>
		public byte[] Parameters { get { return parameters; } }

		/// <summary>The named curve (ECDHE).</summary>
		public int NamedCurve { get { return namedCurve; } }

		/// <summary>The DH prime (DHE).</summary>
		public byte[] Prime { get { return prime; } }

		/// <summary>The DH generator (DHE).</summary>
		public byte[] Generator { get { return generator; } }

		/// <summary>The server's ECDH point or DH public value.</summary>
		public byte[] PublicValue { get { return publicValue; } }

		/// <summary>The signature's hash (TLS 1.2; Unsupported for RSA-PSS, whose hash is in SignatureParameters).</summary>
		public SignatureHashAlgorithm? HashAlgorithm { get { return hashAlgorithm; } }

		public KeyAlgorithm? KeyAlgorithm { get { return keyAlgorithm; } }

		public SignatureParameters SignatureParameters { get { return signatureParameters; } }

		public byte[] Signature { get { return signature; } }
	}
}
