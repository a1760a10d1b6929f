using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// Represents a single PSK binder entry.
	/// </summary>
	/// <remarks>This structure is immutable.</remarks>
	internal struct gzcdq : IEquatable<gzcdq>
	{
		/// <summary>
		/// The maximum length of the binder value in bytes.
		/// </summary>
		public const int MaxLength = 255;

		/// <summary>
		/// The minimum length of the binder value in bytes.
		/// </summary>
		public const int MinLength = 32;

		[ReadOnlyField]
		private bool isInitialized;

		[ReadOnlyField]
		private dzieq<byte> value;

		/// <summary>
		/// Initializes the binder entry with the given value.
		/// </summary>
		public gzcdq(dzieq<byte> value)
			: this()
		{
			// A default vector or a length outside 32..255 is rejected. An initialized entry
			// therefore always has a value whose length fits the one-byte prefix.
			if (value.hgfpu || value.pgxxk < MinLength || value.pgxxk > MaxLength)
				throw new ArgumentException("value");

			this.value = value;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets the binder value.
		/// </summary>
		public dzieq<byte> khmxl
		{
			get { return value; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="khmxl"/> property can be used without error.
		/// </summary>
		public bool ucdqw
		{
			get
			{
				return isInitialized;
			}
		}

		public bool Equals(gzcdq other)
		{
			// Equality compares only khmxl and ignores isInitialized.
			return this.khmxl.Equals(other.khmxl);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is gzcdq && Equals((gzcdq)obj);
		}

		public override int GetHashCode()
		{
			return this.khmxl.GetHashCode();
		}

		/// <summary>
		/// Calculates the number of bytes required to represent the current instance.
		/// </summary>
		public int syyya()
		{
			// A default(gzcdq) throws here instead of reporting a length.
			EnsureInitialized();

			// For example, a 32-byte binder serializes to 1 + 32 = 33 bytes.
			return
				1 + // length of the value
				this.khmxl.pgxxk;
		}

		/// <summary>
		/// Serializes the current instance to <paramref name="packetStream"/>.
		/// </summary>
		public void sexxq(estfw packetStream)
		{
			if (packetStream == null)
				throw new ArgumentNullException("packetStream");

			EnsureInitialized();

			// The constructor caps Count at 255, so this byte cast never truncates.
			packetStream.inwhm((byte)this.value.pgxxk);

			fmuzo.nuitk(packetStream, this.value);
		}

		/// <summary>
		/// Creates an instance of <see cref="PskBinderEntry"/> at the position of given byte reader.
		/// </summary>
		public static gzcdq inkio(hywmj bigEndianDataReader)
		{
			if (bigEndianDataReader == null)
				throw new ArgumentNullException("bigEndianDataReader");

			// The prefix can be 0..255 on the wire. A length under 32 surfaces as an
			// ArgumentException from the constructor, not as a iqeyd.
			byte length = bigEndianDataReader.kpspf();

			dzieq<byte> value = bigEndianDataReader.kztuj(length);

			return new gzcdq(value);
		}

		private void EnsureInitialized()
		{
			if (!ucdqw)
				ywjvt.yavjm<gzcdq>();
		}
	}
}
