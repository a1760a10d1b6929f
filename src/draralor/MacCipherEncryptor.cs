/*
 * Computes the MAC over the header and plaintext, then either appends it with padding or encrypts
 * it alongside the data. It encrypts in place, rewrites the header length and advances the
 * sequence number. The buffer must have room past length for the MAC, the padding and, in TLS 1.1
 * and 1.2, one block of IV.
 */
namespace draralor
{
	using System;
	using System.Security.Cryptography;
	using Rebex.Net;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Encryptor.
	/// </summary>
	internal class MacCipherEncryptor : MacRecordProtection
	{
		private ICryptoTransform cipher;
		private bool cbc;
		private int blockSize;

		public MacCipherEncryptor (
			IHashTransform mac,
			ICryptoTransform cipher,
			bool cbc,
			TlsProtocol version
		) : base (mac, version)
		{
			this.cipher = cipher;
			this.cbc = cbc;
			blockSize = this.cipher.InputBlockSize;
		}

		public override ICryptoTransform Cipher => cipher;

		public override int ProcessRecord (byte[] record, int length)
		{
			// get HMAC
			var hash = ComputeMac (record, 0, length);
			int end;

			// CBC?
			if (cbc)
			{
				// pad size
				var padding = (blockSize - (length - 5 + hash.Length + 1) % blockSize) % blockSize;
				// Padding fills plaintext + MAC + the pad-length byte out to a whole block. With
				// 16-byte blocks, 10 + 20 + 1 = 31 gives padding 1 and end 15 + 20 + 2 = 37, which
				// becomes 53 once the IV is added.
				end = length + hash.Length + 1 + padding;

				// append HMAC
				Array.Copy (hash, 0, record, length, hash.Length);

				// append padding
				switch (Protocol)
				{
					case TlsProtocol.SSL30:
						gksxd.pxdob (record, length + hash.Length, padding);
						// SSL 3.0 fills the padding bytes through pxdob and sets only the last
						// byte to the pad length.
						record[length + hash.Length + padding] = (byte)padding;
						break;

					case TlsProtocol.TLS10:
					case TlsProtocol.TLS11:
					case TlsProtocol.TLS12:
						if (Protocol != TlsProtocol.TLS10)
						{
							// make room for explicit IV
							Array.Copy (record, 5, record, 5 + blockSize, length + hash.Length);
							length += blockSize;
							end += blockSize;
							// This fills the blockSize bytes ahead of the shifted data, which the
							// decryptor strips as the explicit IV.
							gksxd.pxdob (record, 5, blockSize);
						}

						// write padding
						for (var i = 0; i <= padding; i++)
							record[length + hash.Length + i] = (byte)padding;
						break;
				}

				// encrypt plaintext + HMAC + padding
				cipher.TransformBlock (record, 5, end - 5, record, 5);
			}
			else
			{
				end = length + hash.Length;

				// append transform block
				cipher.TransformBlock (record, 5, length - 5, record, 5);

				// append HMAC
				cipher.TransformBlock (hash, 0, hash.Length, record, length);
			}

			// set new record length
			var change = end - 5;
			record[3] = (byte)(change >> 8);
			record[4] = (byte)change;

			// update sequence number
			IncrementSequenceNumber ();

			return end;
		}

		public override void Close ()
		{
			// dispose encryptor
			cipher.Dispose ();
			base.Close ();
		}
	}
}
