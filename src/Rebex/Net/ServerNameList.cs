using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Represents the server name indication extension, possibly empty.
	/// </summary>
	/// <remarks>
	/// This structure is immutable.
	/// </remarks>
	internal struct ServerNameList : IEquatable<ServerNameList>
	{
		/// <summary>
		/// Extension length of an empty server name indication.
		/// </summary>
		private const ushort EmptyExtensionLength = 0;
		/// <summary>
		/// The minimum length of a host name.
		/// </summary>
		public const int MinHostNameLength = 1;
		/// <summary>
		/// The maximum length of a host name.
		/// </summary>
		public const int MaxHostNameLength = 65535;
		/// <summary>
		/// The minimum length of the list.
		/// </summary>
		public const int MinListLength = 1;
		/// <summary>
		/// The maximum length of the list.
		/// </summary>
		public const int MaxListLength = 65535;
		/// <summary>
		/// The size of the name type field.
		/// </summary>
		public const int NameTypeSize = 1;
		/// <summary>
		/// The size of the host name length field.
		/// </summary>
		public const int HostNameLengthSize = 2;
		/// <summary>
		/// The size of the list length field.
		/// </summary>
		public const int ListLengthSize = 2;

		[ReadOnlyField]
		private bool isInitialized;

		[ReadOnlyField]
		private Vector<ServerName> serverNames;

		/// <summary>
		/// Initializes the structure with a single host name.
		/// </summary>
		public ServerNameList(ServerName hostName)
			: this((Vector<ServerName>)new[] { hostName })
		{
		}

		/// <summary>
		/// Initializes the structure with the given host names.
		/// </summary>
		public ServerNameList(Vector<ServerName> hostNames)
			: this()
		{
			foreach (ServerName hostName in hostNames)
			{
				// Every entry must be valid, so default(ServerName) values are rejected here.
				if (!hostName.IsValid)
					throw new ArgumentException("Host name must be valid.");
			}

			this.serverNames = hostNames;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets the server name indication.
		/// </summary>
		public Vector<ServerName> ServerNames
		{
			get
			{
				return serverNames;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="ServerNames"/> property can be used without error.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets a value indicating whether current <see cref="ServerNameList"/> instance is empty.
		/// </summary>
		public bool IsEmpty()
		{
			// Only the default vector counts as empty. A list built from a zero-length vector is
			// not empty.
			return this.serverNames.IsDefault;
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is valid.
		/// </summary>
		/// <remarks>
		/// A valid list contains at most one <see cref="ServerName"/> per <see cref="ServerNameType"/>.
		/// </remarks>
		public bool IsValid
		{
			get
			{
				// Zero or one name can never repeat a type.
				if (this.serverNames.Count == 0 || this.serverNames.Count == 1)
					return true;

				// Two names of the same Type make the list invalid, even if the names differ.
				return !((IEnumerable<ServerName>)this.serverNames).GroupBy(name => name.Type).Any(group => group.Count() > 1);
			}
		}

		/// <summary>
		/// Gets a function that creates an instance from a generic extension.
		/// </summary>
		public static Func<Extension, ServerNameList> Parser
		{
			get { return parser; }
		}

		public static implicit operator Extension(ServerNameList sniExtension)
		{
			return sniExtension.ToExtension();
		}

		/// <summary>
		/// Reads a <see cref="ServerNameList"/> instance from the given extension.
		/// </summary>
		public static explicit operator ServerNameList(Extension extension)
		{
			return FromExtension(extension);
		}

		private static ServerNameList FromExtension(Extension extension)
		{
			if (extension.Type != ExtensionType.ServerName)
				throw new InvalidCastException();

			Vector<byte> data = extension.Data;
			BigEndianDataReader reader = DataReaderFactory.Instance.CreateReader(data);
			Vector<ServerName> names;
			try
			{
				ushort extensionLength = reader.ReadUInt16();
				// A zero extension length returns the shared empty instance without reading any
				// further.
				if (extensionLength == EmptyExtensionLength)
					return empty;
				// The minimum of 4 covers the list-length field plus one type byte and one length
				// field.
				if (extensionLength < 4)
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");

				int listLength = reader.ReadUInt16(); // size of the entire list
				// The two length fields plus the list must account for every byte of the data. For
				// example, a 14-byte list needs 18 bytes of data.
				if (listLength < MinListLength || listLength > MaxListLength || 4 + listLength != data.Count)
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");

				names = ReaderHelper.ReadVector<ServerName>(reader, serverNameReader, listLength);
				if (!ReaderHelper.IsFullyRead(reader))
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return new ServerNameList(names);
		}

		/// <summary>
		/// Converts the current instance to a serializable extension.
		/// </summary>
		public Extension ToExtension()
		{
			if (!IsInitialized)
				ThrowHelper.ThrowNotInitialized<ServerNameList>();

			// The empty instance serializes as a zero-length payload with no length fields.
			if (this.serverNames.IsDefault)
				return new SerializableExtension<ServerNameList>(ExtensionType.ServerName, this, stream => { }, (ushort)0);

			Vector<ServerName> names = ServerNames;
			// For example, a single name of 11 characters gives 1 + 2 + 11 = 14 for the list and
			// 16 for the extension.
			ushort listLength = (ushort)names.Aggregate(0, (sum, name) => sum + NameTypeSize + HostNameLengthSize + name.Length);
			ushort extensionLength = (ushort)(listLength + ListLengthSize);

			return new SerializableExtension<ServerNameList>(
				ExtensionType.ServerName,
				this,
				stream =>
				{
					stream.WriteUInt16(extensionLength);
					stream.WriteUInt16(listLength); // contained list size

					foreach (ServerName serverName in names)
					{
						stream.WriteByte((byte)serverName.Type); // nameType
						// The length written is the character count. It matches the ASCII byte
						// count only for single-byte characters.
						stream.WriteUInt16((ushort)serverName.Length); // hostName.Length
						stream.WriteBytes(EncodingTools.ASCII.GetBytes((string)serverName)); // hostName
					}
				},
				extensionLength);
		}

		public bool Equals(ServerNameList other)
		{
			return this.ServerNames.Equals(other.ServerNames);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			return obj is ServerNameList && Equals((ServerNameList)obj);
		}

		public override int GetHashCode()
		{
			return this.ServerNames.GetHashCode();
		}

		private static ServerName ReadServerName(BigEndianDataReader reader)
		{
			ServerNameType type = (ServerNameType)reader.ReadByte();
			// An unknown name type raises UnsupportedValueException, a different error from a
			// malformed length.
			if (!EnumValidator.IsValidNameType(type))
				throw new UnsupportedValueException("Unsupported SNI name type.");

			int length = reader.ReadUInt16();
			// Because the minimum length is 1, the ServerName constructor below never sees an
			// empty string from the wire.
			if (length < MinHostNameLength || length > MaxHostNameLength)
				throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");

			string hostName = ReaderHelper.ReadAsciiString(reader, length);
			return new ServerName(hostName, type);
		}

		/// <summary>
		/// Empty <see cref="ServerNameList"/>.
		/// </summary>
		[ReadOnlyField]
		private static ServerNameList empty = new ServerNameList(Vector<ServerName>.Default);

		[ReadOnlyField]
		private static Func<Extension, ServerNameList> parser = FromExtension;

		[ReadOnlyField]
		private static Func<BigEndianDataReader, ServerName> serverNameReader = ReadServerName;
	}
}
