namespace draralor
{
	using System;

	/// <summary>
	/// A PSK binder (RFC 8446 4.2.11): its value, written with a one-byte length.
	/// </summary>
	internal struct gzcdq : IEquatable<gzcdq>
	{
		private readonly dzieq<byte> value;
		private readonly bool valid;

		public gzcdq(dzieq<byte> value)
		{
			if (value.hgfpu)
			{
				throw new ArgumentException("value");
			}
			this.value = value;
			valid = true;
		}

		public dzieq<byte> khmxl => value;

		public bool ucdqw => valid;

		/// <summary>
		/// Reads a binder.
		/// </summary>
		public static gzcdq inkio(hywmj reader)
		{
			int length = reader.kpspf();
			return new gzcdq(reader.kztuj(length));
		}

		/// <summary>
		/// Writes the binder.
		/// </summary>
		public void sexxq(estfw stream)
		{
			stream.inwhm((byte)value.pgxxk);
			fmuzo.nuitk(stream, value);
		}

		/// <summary>
		/// The length of the written binder.
		/// </summary>
		public int syyya()
		{
			return 1 + value.pgxxk;
		}

		public bool Equals(gzcdq other)
		{
			return value.Equals(other.value);
		}

		public override bool Equals(object obj)
		{
			return obj is gzcdq && Equals((gzcdq)obj);
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}
	}
}
