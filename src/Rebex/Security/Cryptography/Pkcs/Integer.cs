using System;
using System.Numerics;
using System.Security.Cryptography;
using draralor;
using Org.BouncyCastle.Utilities;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// ASN.1 INTEGER. <see cref="Value"/> holds the big-endian two's complement content.
	/// </summary>
	internal class Integer : iwnlf
	{
		public Integer() : base(qliey.ynxqy, null)
		{
		}

		public Integer(int value) : base(qliey.ynxqy, new BigInteger(value).ToByteArray(false, true))
		{
		}

		public Integer(byte[] value) : this(value, false)
		{
		}

		/// <param name="value">Big-endian value.</param>
		/// <param name="signed">True if the value is two's complement, false if it is unsigned.</param>
		public Integer(byte[] value, bool signed) : base(qliey.ynxqy, new BigInteger(value, !signed, true).ToByteArray(false, true))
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

	/// <summary>
	/// Arbitrary-size integer used to compute missing RSA values.
	/// </summary>
	internal struct IntegerInternal
	{
		private readonly BigInteger _value;

		private IntegerInternal(BigInteger value)
		{
			_value = value;
		}

		/// <summary>
		/// Makes an integer from an unsigned big-endian value.
		/// </summary>
		public static IntegerInternal Make(byte[] value)
		{
			return new IntegerInternal(new BigInteger(value, true, true));
		}

		public static explicit operator IntegerInternal(int value)
		{
			return new IntegerInternal(value);
		}

		public static IntegerInternal operator -(IntegerInternal left, IntegerInternal right)
		{
			return new IntegerInternal(left._value - right._value);
		}

		public IntegerInternal Mod(IntegerInternal modulus)
		{
			return new IntegerInternal(BigInteger.Remainder(_value, modulus._value));
		}

		/// <summary>
		/// Returns the big-endian value, two's complement if <paramref name="signed"/>, else unsigned.
		/// </summary>
		public byte[] Encode(bool signed)
		{
			return _value.ToByteArray(!signed, true);
		}
	}
}
