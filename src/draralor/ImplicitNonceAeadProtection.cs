/*
 * Holds the salt by reference, a 12-byte nonce rebuilt from it for each record, and 13 bytes of
 * additional data.
 */
namespace draralor
{
	internal abstract class ImplicitNonceAeadProtection : RecordProtection
	{
		protected readonly byte[] salt;

		/// <remarks>
		/// 12 bytes = 96 bits = IV size.
		/// </remarks>
		protected readonly byte[] nonce;

		protected readonly byte[] additionalData;

		public ImplicitNonceAeadProtection (byte[] salt)
		{
			this.salt = salt;

			nonce = new byte[12];
			additionalData = new byte[13];
		}
	}
}
