using System;
using System.Numerics;
using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// ASN.1 INTEGER. <see cref="Value"/> holds the big-endian two's complement content.
	/// </summary>
	internal class Integer : yxqtu
	{
		private byte[] _value;

		public Integer()
		{
		}

		public Integer(int value)
		{
			_value = new BigInteger(value).ToByteArray(false, true);
		}

		public Integer(byte[] value) : this(value, false)
		{
		}

		/// <param name="value">Big-endian value.</param>
		/// <param name="signed">True if the value is two's complement, false if it is unsigned.</param>
		public Integer(byte[] value, bool signed)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			_value = new BigInteger(value, !signed, true).ToByteArray(false, true);
		}

		public byte[] Value
		{
			get { return _value; }
		}

		public int ToInt32()
		{
			return (int)new BigInteger(_value, false, true);
		}

		/// <summary>
		/// Returns the unsigned big-endian value without leading zeros.
		/// </summary>
		public static byte[] ToUnsigned(byte[] value)
		{
			return new BigInteger(value, false, true).ToByteArray(true, true);
		}

		/// <summary>
		/// Returns the unsigned big-endian value padded with leading zeros to <paramref name="length"/> bytes;
		/// the encoded value may take up to <paramref name="maxLength"/> bytes.
		/// </summary>
		public static byte[] ToUnsigned(byte[] value, int length, int maxLength)
		{
			byte[] unsigned = ToUnsigned(value);
			if (value.Length > maxLength || unsigned.Length > length)
				throw new System.Security.Cryptography.CryptographicException("Integer value is too long.");
			var result = new byte[length];
			unsigned.CopyTo(result, length - unsigned.Length);
			return result;
		}

		void yxqtu.qprjn(qliey tag, bool constructed, int length)
		{
			AsnSerializer.CheckTag(qliey.ynxqy, tag, constructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
		{
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
			_value = new byte[count];
			Buffer.BlockCopy(buffer, offset, _value, 0, count);
		}

		void yxqtu.bzrvn()
		{
			if (_value == null || _value.Length == 0)
				throw new System.Security.Cryptography.CryptographicException("Invalid INTEGER.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.vxdwq(qliey.ynxqy, _value);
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
