/*
 * Decrypts one record in place after its 5-byte header, with the last 16 bytes given to gkykt. The
 * nonce is the salt with bytes 4 to 11 XORed with an 8-byte counter. The additional data is that
 * counter plus the rewritten header.
 */
namespace draralor
{
	using System;
	using Rebex.Net;

	internal class ImplicitNonceAeadDecryptor : ImplicitNonceAeadProtection
	{
		/// <summary>
		/// Decryptor.
		/// </summary>
		private readonly blxyy decryptor;

		// sequence number
		private long sequenceNumber;

		public ImplicitNonceAeadDecryptor (
			blxyy decryptor,
			byte[] salt
		) : base (salt)
		{
			this.decryptor = decryptor;
		}

		public override int ProcessRecord (byte[] record, int length)
		{
			// authentication tag at the end of the record
			decryptor.gkykt (record, length - 16, 16);

			// For example, a 121-byte record becomes 105, so the header is rewritten to 100 before
			// it enters the additional data.
			length -= 16;

			// set new record length
			var change = length - 5;
			record[3] = (byte)(change >> 8);
			record[4] = (byte)change;

			Array.Copy (record, 0, additionalData, 8, 5);

			kifgr.mxdwn (additionalData, 0, sequenceNumber);
			sequenceNumber++;
			decryptor.xudlt (additionalData);

			// IV = salt XOR sequence number
			salt.CopyTo (nonce, 0);
			for (int i = 0; i < 8; i++)
				nonce[i + 4] ^= additionalData[i];

			decryptor.zbxls (nonce);

			try
			{
				var outputLength = decryptor.hyoqa (record, 5, length - 5, record, 5);

				return outputLength + 5;
			}
			catch (Exception ex)
			{
				throw new TlsException (qgcxo.DecryptionFailed, ex);
			}
		}

		public override void Close ()
		{
			// dispose decryptor
			decryptor.Dispose ();
		}
	}
}
