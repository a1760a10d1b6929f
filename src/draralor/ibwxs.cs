using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// Represents a PSK identity together with its obfuscated ticket age.
	/// </summary>
	/// <remarks>This structure is immutable.</remarks>
	internal struct ibwxs : IEquatable<ibwxs>
	{
		/// <summary>
		/// The maximum length of the identity in bytes.
		/// </summary>
		public const int MaxIdentityLength = 65535;

		/// <summary>
		/// The minimum length of the identity in bytes.
		/// </summary>
		public const int MinIdentityLength = 1;

		[ReadOnlyField]
		private bool isInitialized;

		[ReadOnlyField]
		private dzieq<byte> identity;

		[ReadOnlyField]
		private uint obfuscatedTicketAge;

		/// <summary>
		/// Initializes the structure with the given values.
		/// </summary>
		public ibwxs(dzieq<byte> identity, uint obfuscatedTicketAge)
			: this()
		{
			// The identity must be 1..65535 bytes, which is exactly the range the two-byte length
			// prefix can express apart from zero.
			if (identity.hgfpu || identity.pgxxk > MaxIdentityLength || identity.pgxxk < MinIdentityLength)
				throw new ArgumentException("identity");

			this.identity = identity;
			this.obfuscatedTicketAge = obfuscatedTicketAge;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and can be used without error.
		/// </summary>
		public bool zxsug
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets the identity.
		/// </summary>
		public dzieq<byte> wwdir
		{
			get { return identity; }
		}

		/// <summary>
		/// Gets the obfuscated ticket age.
		/// </summary>
		public uint ObfuscatedTicketAge
		{
			get { return obfuscatedTicketAge; }
		}

		public bool Equals(ibwxs other)
		{
			// Two identities are equal only if both the bytes and the ticket age match.
			return this.wwdir.Equals(other.wwdir) && this.ObfuscatedTicketAge == other.ObfuscatedTicketAge;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is ibwxs && Equals((ibwxs)obj);
		}

		public override int GetHashCode()
		{
			// The ticket age is cast to int unchecked, so values above int.MaxValue wrap to
			// negative before the XOR.
			return this.wwdir.GetHashCode() * 397 ^ (int)this.ObfuscatedTicketAge;
		}

		/// <summary>
		/// Calculates the number of bytes required to represent the current instance.
		/// </summary>
		public int tewyf()
		{
			EnsureInitialized();

			// For example, a 5-byte identity takes 2 + 5 + 4 = 11 bytes.
			return
				2 + // length of the identity
				this.identity.pgxxk +
				4; // obfuscated ticket age
		}

		/// <summary>
		/// Creates an instance of <see cref="PskIdentity"/> at the position of given byte reader.
		/// </summary>
		public static ibwxs vgust(hywmj bigEndianDataReader)
		{
			if (bigEndianDataReader == null)
				throw new ArgumentNullException("bigEndianDataReader");

			// The read order (length, identity, age) must mirror fusje.
			ushort length = bigEndianDataReader.wiroe();
			dzieq<byte> identity = bigEndianDataReader.kztuj(length);
			uint obfuscatedTicketAge = bigEndianDataReader.gperx();

			// A zero-length identity read from the wire throws ArgumentException from the
			// constructor.
			return new ibwxs(identity, obfuscatedTicketAge);
		}

		/// <summary>
		/// Writes the serialized instance to the specified stream.
		/// </summary>
		public void fusje(estfw stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			EnsureInitialized();

			// The constructor limits Count to 65535, so the ushort cast keeps the full length.
			stream.wmfah((ushort)this.identity.pgxxk);
			fmuzo.nuitk(stream, this.identity);
			stream.qjjgl(this.obfuscatedTicketAge);
		}

		private void EnsureInitialized()
		{
			if (!zxsug)
				ywjvt.yavjm<ibwxs>();
		}
	}
}
