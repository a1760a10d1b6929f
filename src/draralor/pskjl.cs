using System;

namespace draralor
{
	/// <summary>
	/// The block size of an AEAD algorithm in bytes.
	/// </summary>
	internal struct pskjl : IEquatable<pskjl>
	{
		private readonly int size;

		public pskjl(int sizeInBytes)
		{
			size = sizeInBytes;
		}

		public static explicit operator int(pskjl value)
		{
			return value.size;
		}

		public bool Equals(pskjl other)
		{
			return size == other.size;
		}

		public override bool Equals(object obj)
		{
			return obj is pskjl && Equals((pskjl)obj);
		}

		public override int GetHashCode()
		{
			return size;
		}
	}
}
