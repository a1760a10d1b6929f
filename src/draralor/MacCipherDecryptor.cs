/*
 * Decrypts a record in place, strips the padding and any explicit IV, rewrites the header length
 * and checks the MAC against the data that remains. Only a record that passes advances the
 * sequence number that ComputeMac uses.
 */
namespace draralor
{
	using System;
	using System.Security.Cryptography;
	using Rebex.Net;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Decryptor.
	/// </summary>
	internal class MacCipherDecryptor : MacRecordProtection
	{
		private ICryptoTransform cipher;
		private int macSize;
		private bool cbc;
		private int ivSize;

		public MacCipherDecryptor (
			IHashTransform mac,
			ICryptoTransform cipher,
			bool cbc,
			TlsProtocol version
		) : base (mac, version)
		{
			this.cipher = cipher;
			macSize = mac.HashSize / 8;
			ivSize = this.cipher.InputBlockSize;
			this.cbc = cbc;
		}

		public override ICryptoTransform Cipher => cipher;

		public override int ProcessRecord (byte[] record, int length)
		{
			try
			{
				// decrypt whole message
				cipher.TransformBlock (record, 5, length - 5, record, 5);
			}
			catch (Exception ex)
			{
				throw new TlsException (qgcxo.DecryptionFailed, ex);
			}

			var end = length - macSize;
			var decryptionDamaged = false;

			// CBC?
			if (cbc)
			{
				// check padding
				var pad = record[length - 1];
				// The last byte is the pad length. Example: AES with a 20-byte MAC under TLS 1.2
				// and 10 plaintext bytes gives length 53 and end 33. Subtracting 2 gives 31, and
				// subtracting the 16-byte IV later gives 15.
				end -= pad + 1;

				if (end < 5)
					throw new TlsException (qgcxo.BadRecordMac);

				if (Protocol >= TlsProtocol.TLS10)
				{
					// A mismatch only sets a flag, so a bad pad is reported as the same
					// BadRecordMac after the MAC check. SSL 3.0 padding bytes are not checked.
					for (var i = end + macSize; i < length; i++)
					{
						// padding must be constant per RFC 5246
						if (record[i] != pad)
							decryptionDamaged = true;
					}
				}

				if (Protocol >= TlsProtocol.TLS11)
				{
					// explicit IV is missing in TLS 1.0

					// check explicit IV
					end -= ivSize;
					if (end < 5)
						throw new TlsException (qgcxo.BadRecordMac);

					// remove explicit IV
					Array.Copy (record, 5 + ivSize, record, 5, end - 5 + macSize);
				}
			}

			// set new record length
			var change = end - 5;
			// The header is rewritten before ComputeMac because the MAC covers the header with the
			// plaintext length.
			record[3] = (byte)(change >> 8);
			record[4] = (byte)change;

			// compute HMAC
			var hash = ComputeMac (record, 0, end);

			for (var i = 0; i < macSize; i++)
			{
				// compare HMACs
				if (record[end + i] != hash[i])
					decryptionDamaged = true;
			}

			if (decryptionDamaged)
				throw new TlsException (qgcxo.BadRecordMac);

			// update sequence number
			IncrementSequenceNumber ();

			return end;
		}

		public override void Close ()
		{
			// dispose decryptor
			cipher.Dispose ();

			base.Close ();
		}
	}
}
