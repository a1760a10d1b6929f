using System;

namespace draralor
{
	/// <summary>
	/// The nonce (IV) length of an AEAD algorithm in bytes.
	/// </summary>
	internal struct ojdzc : IEquatable<ojdzc>
	{
		private readonly int size;

		public ojdzc(int sizeInBytes)
		{
			size = sizeInBytes;
		}

		public int qwowy => size;

		public static explicit operator int(ojdzc value)
		{
			return value.size;
		}

		public bool Equals(ojdzc other)
		{
			return size == other.size;
		}

		public override bool Equals(object obj)
		{
			return obj is ojdzc && Equals((ojdzc)obj);
		}

		public override int GetHashCode()
		{
			return size;
		}
	}
}
