using System.Numerics;

namespace Rebex.Security.Cryptography.Pkcs
{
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

		public static IntegerInternal vwywl(byte[] value)
		{
			return Make(value);
		}

		public static explicit operator IntegerInternal(int value)
		{
			return new IntegerInternal(value);
		}

		public static IntegerInternal operator -(IntegerInternal left, IntegerInternal right)
		{
			return new IntegerInternal(left._value - right._value);
		}

		public static IntegerInternal operator -(IntegerInternal left, int right)
		{
			return new IntegerInternal(left._value - right);
		}

		public static IntegerInternal operator /(IntegerInternal left, IntegerInternal right)
		{
			return new IntegerInternal(left._value / right._value);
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

		public byte[] zmxri(bool signed)
		{
			return Encode(signed);
		}
	}
}
