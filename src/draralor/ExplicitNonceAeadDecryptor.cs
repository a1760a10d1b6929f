/*
 * Decrypts one record in place: after the 5-byte header come 8 explicit bytes that complete the
 * nonce, then ciphertext, then 16 trailing bytes given to gkykt. The additional data is this
 * object's own counter plus the rewritten header.
 */
namespace draralor
{
	using System;
	using Rebex.Net;

	internal class ExplicitNonceAeadDecryptor : ExplicitNonceAeadProtection
	{
		private readonly blxyy decryptor;
		private long sequenceNumber = 0;

		public ExplicitNonceAeadDecryptor (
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

			Array.Copy (record, 5, nonce, 4, 8);
			// This drops the 8 explicit bytes and the 16 trailing bytes, so a 129-byte record
			// becomes 105 and the header says 100. It happens before the header is copied into the
			// additional data.
			length -= 24; // explicit IV + MAC

			// set new record length
			var change = length - 5;
			record[3] = (byte)(change >> 8);
			record[4] = (byte)change;

			Array.Copy (record, 0, additionalData, 8, 5);
			kifgr.mxdwn (additionalData, 0, sequenceNumber);
			sequenceNumber++;
			decryptor.zbxls (nonce);
			decryptor.xudlt (additionalData);

			try
			{
				var outputLength = decryptor.hyoqa (record, 13, length - 5, record, 5);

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
