using System;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Represents the list of PSK key exchange modes supported by the client.
	/// </summary>
	/// <remarks>This structure is immutable.</remarks>
	internal struct PskKeyExchangeModes : IEquatable<PskKeyExchangeModes>
	{
		[ReadOnlyField]
		private bool isInitialized;

		[ReadOnlyField]
		private Vector<PskKeyExchangeMode> keModes;

		/// <summary>
		/// Initializes the structure with the given modes.
		/// </summary>
		public PskKeyExchangeModes(Vector<PskKeyExchangeMode> keModes)
			: this()
		{
			// Only the default vector is rejected. An empty list of modes is accepted.
			if (keModes.IsDefault)
				throw new ArgumentException("keModes");

			this.keModes = keModes;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets the key exchange modes.
		/// </summary>
		public Vector<PskKeyExchangeMode> KeModes
		{
			get { return keModes; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="KeModes"/> property can be used without error.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets a function that creates an instance from a generic extension.
		/// </summary>
		public static Func<Extension, PskKeyExchangeModes> Parser
		{
			get { return parser; }
		}

		/// <summary>
		/// Gets a value indicating whether the PSK-only key exchange mode is listed.
		/// </summary>
		public bool SupportsPskKe()
		{
			return Contains(PskKeyExchangeMode.PskKe);
		}

		/// <summary>
		/// Gets a value indicating whether the PSK with (EC)DHE key exchange mode is listed.
		/// </summary>
		public bool SupportsPskDheKe()
		{
			return Contains(PskKeyExchangeMode.PskDheKe);
		}

		private bool Contains(PskKeyExchangeMode mode)
		{
			// This is a linear scan, which is fine for the handful of defined modes.
			return keModes.Any(m => m.Equals(mode));
		}

		public static implicit operator PskKeyExchangeModes(Extension extension)
		{
			return FromExtension(extension);
		}

		private static PskKeyExchangeModes FromExtension(Extension extension)
		{
			// Any other extension type fails the conversion rather than being parsed.
			if (extension.Type != ExtensionType.PskKeyExchangeModes)
				throw new InvalidCastException();

			// The payload layout is a two-byte length, a one-byte count, then count one-byte
			// modes, with nothing after.
			BigEndianDataReader reader = DataReaderFactory.Instance.CreateReader(extension.Data);
			PskKeyExchangeMode[] modes;
			try
			{
				ushort length = reader.ReadUInt16();
				// Only a zero length is rejected here. Bytes left over after the modes are caught
				// by IsFullyRead below.
				if (length < 1)
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");

				byte count = reader.ReadByte();
				// If count is 0, this yields an empty array, which the constructor accepts.
				modes = ReaderHelper.ReadArray<PskKeyExchangeMode>(reader, ReadMode, count);
				if (!ReaderHelper.IsFullyRead(reader))
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return new PskKeyExchangeModes((Vector<PskKeyExchangeMode>)modes);
		}

		private static PskKeyExchangeMode ReadMode(BigEndianDataReader reader)
		{
			PskKeyExchangeMode mode = (PskKeyExchangeMode)reader.ReadByte();
			// Mode bytes outside the defined enum values become a decode error, not an unknown
			// mode.
			if (!EnumValidator.IsValidMode(mode))
				throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");
			return mode;
		}

		public static implicit operator Extension(PskKeyExchangeModes keyShareHelloRetryRequest)
		{
			return keyShareHelloRetryRequest.ToExtension();
		}

		/// <summary>
		/// Converts the current instance to a serializable extension.
		/// </summary>
		public Extension ToExtension()
		{
			if (!IsInitialized)
				ThrowHelper.ThrowNotInitialized<PskKeyExchangeModes>();

			Vector<PskKeyExchangeMode> modes = KeModes;
			int count = modes.Count;
			// The length counts the count byte plus one byte per mode. For example, two modes give
			// 3.
			ushort length = (ushort)(count + 1);

			return new SerializableExtension<PskKeyExchangeModes>(
				ExtensionType.PskKeyExchangeModes,
				this,
				stream =>
				{
					stream.WriteUInt16(length);
					stream.WriteByte((byte)count);
					modes.ForEach(mode => stream.WriteByte((byte)mode));
				},
				length);
		}

		public bool Equals(PskKeyExchangeModes other)
		{
			return this.KeModes.Equals(other.KeModes);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is PskKeyExchangeModes && Equals((PskKeyExchangeModes)obj);
		}

		public override int GetHashCode()
		{
			return this.KeModes.GetHashCode();
		}

		[ReadOnlyField]
		private static Func<Extension, PskKeyExchangeModes> parser = FromExtension;
	}
}
