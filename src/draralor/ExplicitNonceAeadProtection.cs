/*
 * Holds a 12-byte nonce that starts with the salt, and 13 bytes of additional data: 8 counter
 * bytes, then the 5-byte header.
 */
namespace draralor
{
	internal abstract class ExplicitNonceAeadProtection : RecordProtection
	{
		protected readonly byte[] nonce;
		protected readonly byte[] additionalData;

		public ExplicitNonceAeadProtection (byte[] salt)
		{
			this.nonce = new byte[12];
			this.additionalData = new byte[13];

			salt.CopyTo (this.nonce, 0);
		}
	}
}
