/*
 * Encrypts one record in place. The counter serves both as the nonce's last 8 bytes and as the
 * explicit bytes written after the header, so the ciphertext lands 8 bytes further in. The buffer
 * needs that room plus braut's output.
 */
namespace draralor
{
	using System;

	internal class ExplicitNonceAeadEncryptor : ExplicitNonceAeadProtection
	{
		private readonly ioimn encryptor;
		private long sequenceNumber;

		public ExplicitNonceAeadEncryptor (
			ioimn encryptor,
			byte[] salt
		) : base (salt)
		{
			this.encryptor = encryptor;
		}

		public override int ProcessRecord (byte[] record, int length)
		{
			kifgr.mxdwn (additionalData, 0, sequenceNumber);
			sequenceNumber++;

			Array.Copy (record, 0, additionalData, 8, 5);
			encryptor.xudlt (additionalData);

			// explicit part of IV = sequence number
			Array.Copy (additionalData, 0, nonce, 4, 8);

			encryptor.zbxls (nonce);

			const int AD_LENGTH = 13;
			var outputLength = encryptor.hyoqa (record, 5, length - 5, record, AD_LENGTH);
			outputLength += encryptor.braut (record, AD_LENGTH + outputLength);
			outputLength += AD_LENGTH;

			// set new message length
			var change = outputLength - 5;
			record[3] = (byte)(change >> 8);
			record[4] = (byte)change;

			// prepend sequence number
			Array.Copy (additionalData, 0, record, 5, 8);

			return outputLength;
		}

		public override void Close ()
		{
			// dispose encryptor
			encryptor.Dispose ();
		}
	}
}
