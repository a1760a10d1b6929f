/*
 * ProcessRecord transforms, in place, a buffer that starts with a 5-byte header and returns the
 * new length. None returns the length unchanged, and Cipher defaults to null.
 */
namespace draralor
{
	using System.Security.Cryptography;

	internal abstract class RecordProtection
	{
		public static readonly RecordProtection None = new NullRecordProtection ();

		public abstract int ProcessRecord (byte[] record, int length);

		public virtual ICryptoTransform Cipher => null;

		public virtual void Close ()
		{
		}

		private class NullRecordProtection : RecordProtection
		{
			public override int ProcessRecord (byte[] record, int length)
			{
				return length;
			}
		}
	}
}
