using System;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a PSK identity together with its obfuscated ticket age.
	/// </summary>
	/// <remarks>This structure is immutable.</remarks>
	internal struct PskIdentity : IEquatable<PskIdentity>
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
		private Vector<byte> identity;

		[ReadOnlyField]
		private uint obfuscatedTicketAge;

		/// <summary>
		/// Initializes the structure with the given values.
		/// </summary>
		public PskIdentity(Vector<byte> identity, uint obfuscatedTicketAge)
			: this()
		{
			// The identity must be 1..65535 bytes, which is exactly the range the two-byte length
			// prefix can express apart from zero.
			if (identity.IsDefault || identity.Count > MaxIdentityLength || identity.Count < MinIdentityLength)
				throw new ArgumentException("identity");

			this.identity = identity;
			this.obfuscatedTicketAge = obfuscatedTicketAge;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and can be used without error.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets the identity.
		/// </summary>
		public Vector<byte> Identity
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

		public bool Equals(PskIdentity other)
		{
			// Two identities are equal only if both the bytes and the ticket age match.
			return this.Identity.Equals(other.Identity) && this.ObfuscatedTicketAge == other.ObfuscatedTicketAge;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is PskIdentity && Equals((PskIdentity)obj);
		}

		public override int GetHashCode()
		{
			// The ticket age is cast to int unchecked, so values above int.MaxValue wrap to
			// negative before the XOR.
			return this.Identity.GetHashCode() * 397 ^ (int)this.ObfuscatedTicketAge;
		}

		/// <summary>
		/// Calculates the number of bytes required to represent the current instance.
		/// </summary>
		public int GetSerializedLength()
		{
			EnsureInitialized();

			// For example, a 5-byte identity takes 2 + 5 + 4 = 11 bytes.
			return
				2 + // length of the identity
				this.identity.Count +
				4; // obfuscated ticket age
		}

		/// <summary>
		/// Creates an instance of <see cref="PskIdentity"/> at the position of given byte reader.
		/// </summary>
		public static PskIdentity Deserialize(BigEndianDataReader bigEndianDataReader)
		{
			if (bigEndianDataReader == null)
				throw new ArgumentNullException("bigEndianDataReader");

			// The read order (length, identity, age) must mirror Serialize.
			ushort length = bigEndianDataReader.ReadUInt16();
			Vector<byte> identity = bigEndianDataReader.ReadVector(length);
			uint obfuscatedTicketAge = bigEndianDataReader.ReadUInt32();

			// A zero-length identity read from the wire throws ArgumentException from the
			// constructor.
			return new PskIdentity(identity, obfuscatedTicketAge);
		}

		/// <summary>
		/// Writes the serialized instance to the specified stream.
		/// </summary>
		public void Serialize(PacketStream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			EnsureInitialized();

			// The constructor limits Count to 65535, so the ushort cast keeps the full length.
			stream.WriteUInt16((ushort)this.identity.Count);
			VectorSerializer.WriteVector(stream, this.identity);
			stream.WriteUInt32(this.obfuscatedTicketAge);
		}

		private void EnsureInitialized()
		{
			if (!IsInitialized)
				ThrowHelper.ThrowNotInitialized<PskIdentity>();
		}
	}
}
