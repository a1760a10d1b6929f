/*
 * Encrypts one record in place with a nonce of salt XOR counter. The additional data takes the
 * header before its length is rewritten, so it carries the plaintext length.
 */
namespace draralor
{
	using System;

	internal class ImplicitNonceAeadEncryptor : ImplicitNonceAeadProtection
	{
		private readonly ioimn encryptor;
		private long sequenceNumber;

		public ImplicitNonceAeadEncryptor (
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

			// IV = salt XOR sequence number
			salt.CopyTo (nonce, 0);
			for (var i = 0; i < 8; i++)
				nonce[i + 4] ^= additionalData[i];

			encryptor.zbxls (nonce);

			// Ciphertext overwrites the plaintext right after the header and braut's output
			// follows it. For example, 100 bytes plus 16 from braut give 121, and the header
			// becomes 116.
			const int AD_LENGTH = 5;
			var outputLength = encryptor.hyoqa (record, AD_LENGTH, length - 5, record, AD_LENGTH);
			outputLength += encryptor.braut (record, AD_LENGTH + outputLength);
			outputLength += AD_LENGTH;

			// set new message length
			var change = outputLength - 5;
			record[3] = (byte)(change >> 8);
			record[4] = (byte)change;

			return outputLength;
		}

		public override void Close ()
		{
			// dispose encryptor
			encryptor.Dispose ();
		}
	}
}
