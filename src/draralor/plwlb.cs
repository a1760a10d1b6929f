using System;

namespace draralor
{
	/// <summary>
	/// A 24-bit unsigned length, as handshake messages carry it (cjrqk is the low byte, akqef the
	/// middle one, ifrtt the high one).
	/// </summary>
	internal struct plwlb : IEquatable<plwlb>
	{
		public const int MaxValue = 0xFFFFFF;

		private readonly byte low;
		private readonly byte middle;
		private readonly byte high;

		public plwlb(byte low, byte middle, byte high)
		{
			this.low = low;
			this.middle = middle;
			this.high = high;
		}

		public byte cjrqk => low;

		public byte akqef => middle;

		public byte ifrtt => high;

		public static explicit operator int(plwlb value)
		{
			return value.high << 16 | value.middle << 8 | value.low;
		}

		public static explicit operator plwlb(int value)
		{
			if (value < 0 || value > MaxValue)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			return new plwlb((byte)value, (byte)(value >> 8), (byte)(value >> 16));
		}

		public bool Equals(plwlb other)
		{
			return (int)this == (int)other;
		}

		public override bool Equals(object obj)
		{
			return obj is plwlb && Equals((plwlb)obj);
		}

		public override int GetHashCode()
		{
			return (int)this;
		}

		public override string ToString()
		{
			return ((int)this).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
