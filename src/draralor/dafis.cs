using System;
using System.Numerics;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Org.BouncyCastle.Utilities;

namespace draralor
{
	/// <summary>
	/// ASN.1 INTEGER. <see cref="Value"/> holds the big-endian two's complement content.
	/// </summary>
	internal class dafis : iwnlf
	{
		public dafis() : base(qliey.ynxqy, null)
		{
		}

		public dafis(int value) : base(qliey.ynxqy, new BigInteger(value).ToByteArray(false, true))
		{
		}

		public dafis(byte[] value) : this(value, false)
		{
		}

		/// <param name="value">Big-endian value.</param>
		/// <param name="signed">True if the value is two's complement, false if it is unsigned.</param>
		public dafis(byte[] value, bool signed) : base(qliey.ynxqy, new BigInteger(value, !signed, true).ToByteArray(false, true))
		{
		}

		public byte[] Value
		{
			get { return pjqyl; }
		}

		public int ToInt32()
		{
			return (int)new BigInteger(pjqyl, false, true);
		}

		public int ivhoe()
		{
			return ToInt32();
		}

		/// <summary>
		/// Returns the unsigned big-endian value of INTEGER content, as <see cref="ToUnsigned(byte[])"/>.
		/// </summary>
		public static byte[] qocjc(byte[] value)
		{
			return ToUnsigned(value);
		}

		/// <summary>
		/// Tells whether two encodings are the same bytes.
		/// </summary>
		public static bool ckyrb(byte[] left, byte[] right)
		{
			return left != null && right != null && ((ReadOnlySpan<byte>)left).SequenceEqual(right);
		}

		/// <summary>
		/// Returns the unsigned big-endian value without leading zeros.
		/// </summary>
		public static byte[] ToUnsigned(byte[] value)
		{
			return draralor.kifgr.yzzmm(value);
		}

		/// <summary>
		/// Returns the unsigned big-endian value fitted to <paramref name="length"/> bytes (at most <paramref name="maxLength"/>).
		/// </summary>
		public static byte[] ToUnsigned(byte[] value, int length, int maxLength)
		{
			return draralor.kifgr.FitToLength(value, length, maxLength, message => new CryptographicException(message));
		}

		public override void qprjn(qliey tag, bool constructed, int length)
		{
			draralor.mmqvf.sbzcg(qliey.ynxqy, tag, constructed);
			base.qprjn(tag, constructed, length);
		}

		public override void bzrvn()
		{
			if (pjqyl == null || pjqyl.Length == 0)
				throw new CryptographicException("Invalid INTEGER.");
		}
	}
}
