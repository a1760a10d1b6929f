using System;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a single PSK binder entry.
	/// </summary>
	/// <remarks>This structure is immutable.</remarks>
	internal struct PskBinderEntry : IEquatable<PskBinderEntry>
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
		private Vector<byte> value;

		/// <summary>
		/// Initializes the binder entry with the given value.
		/// </summary>
		public PskBinderEntry(Vector<byte> value)
			: this()
		{
			// A default vector or a length outside 32..255 is rejected. An initialized entry
			// therefore always has a value whose length fits the one-byte prefix.
			if (value.IsDefault || value.Count < MinLength || value.Count > MaxLength)
				throw new ArgumentException("value");

			this.value = value;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets the binder value.
		/// </summary>
		public Vector<byte> Value
		{
			get { return value; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="Value"/> property can be used without error.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		public bool Equals(PskBinderEntry other)
		{
			// Equality compares only Value and ignores isInitialized.
			return this.Value.Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is PskBinderEntry && Equals((PskBinderEntry)obj);
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		/// <summary>
		/// Calculates the number of bytes required to represent the current instance.
		/// </summary>
		public int GetSerializedLength()
		{
			// A default(PskBinderEntry) throws here instead of reporting a length.
			EnsureInitialized();

			// For example, a 32-byte binder serializes to 1 + 32 = 33 bytes.
			return
				1 + // length of the value
				this.Value.Count;
		}

		/// <summary>
		/// Serializes the current instance to <paramref name="packetStream"/>.
		/// </summary>
		public void Serialize(PacketStream packetStream)
		{
			if (packetStream == null)
				throw new ArgumentNullException("packetStream");

			EnsureInitialized();

			// The constructor caps Count at 255, so this byte cast never truncates.
			packetStream.WriteByte((byte)this.value.Count);

			VectorSerializer.WriteVector(packetStream, this.value);
		}

		/// <summary>
		/// Creates an instance of <see cref="PskBinderEntry"/> at the position of given byte reader.
		/// </summary>
		public static PskBinderEntry Deserialize(BigEndianDataReader bigEndianDataReader)
		{
			if (bigEndianDataReader == null)
				throw new ArgumentNullException("bigEndianDataReader");

			// The prefix can be 0..255 on the wire. A length under 32 surfaces as an
			// ArgumentException from the constructor, not as a DecodeErrorException.
			byte length = bigEndianDataReader.ReadByte();

			Vector<byte> value = bigEndianDataReader.ReadVector(length);

			return new PskBinderEntry(value);
		}

		private void EnsureInitialized()
		{
			if (!IsInitialized)
				ThrowHelper.ThrowNotInitialized<PskBinderEntry>();
		}
	}
}
