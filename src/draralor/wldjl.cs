using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// Represents the server name indication extension, possibly empty.
	/// </summary>
	/// <remarks>
	/// This structure is immutable.
	/// </remarks>
	internal struct wldjl : IEquatable<wldjl>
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
		private dzieq<rieji> serverNames;

		/// <summary>
		/// Initializes the structure with a single host name.
		/// </summary>
		public wldjl(rieji hostName)
			: this((dzieq<rieji>)new[] { hostName })
		{
		}

		/// <summary>
		/// Initializes the structure with the given host names.
		/// </summary>
		public wldjl(dzieq<rieji> hostNames)
			: this()
		{
			foreach (rieji hostName in hostNames)
			{
				// Every entry must be valid, so default(rieji) values are rejected here.
				if (!hostName.mcunu)
					throw new ArgumentException("Host name must be valid.");
			}

			this.serverNames = hostNames;

			this.isInitialized = true;
		}

		/// <summary>
		/// Gets the server name indication.
		/// </summary>
		public dzieq<rieji> upuve
		{
			get
			{
				return serverNames;
			}
		}

		/// <summary>
		/// Whether the extension names no server (empty extension data, which RFC 6066 3 does not allow).
		/// </summary>
		public bool mbdhd()
		{
			return !isInitialized || serverNames.pgxxk == 0;
		}

		/// <summary>
		/// Whether no name type appears twice (RFC 6066 3: one name of each type).
		/// </summary>
		public bool qopuk
		{
			get
			{
				System.Collections.Generic.HashSet<ServerNameType> types = new System.Collections.Generic.HashSet<ServerNameType>();
				foreach (rieji name in serverNames)
				{
					if (!types.Add(name.Type))
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="upuve"/> property can be used without error.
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
			return this.serverNames.hgfpu;
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is valid.
		/// </summary>
		/// <remarks>
		/// A valid list contains at most one <see cref="rieji"/> per <see cref="ServerNameType"/>.
		/// </remarks>
		public bool IsValid
		{
			get
			{
				// Zero or one name can never repeat a type.
				if (this.serverNames.pgxxk == 0 || this.serverNames.pgxxk == 1)
					return true;

				// Two names of the same Type make the list invalid, even if the names differ.
				return !((IEnumerable<rieji>)this.serverNames).GroupBy(name => name.Type).Any(group => group.Count() > 1);
			}
		}

		/// <summary>
		/// Gets a function that creates an instance from a generic extension.
		/// </summary>
		public static Func<vdxbb, wldjl> qwkaj
		{
			get { return parser; }
		}

		public static implicit operator vdxbb(wldjl sniExtension)
		{
			return sniExtension.ToExtension();
		}

		/// <summary>
		/// Reads a <see cref="ServerNameList"/> instance from the given extension.
		/// </summary>
		public static explicit operator wldjl(vdxbb extension)
		{
			return FromExtension(extension);
		}

		private static wldjl FromExtension(vdxbb extension)
		{
			if (extension.fhyzd != hvxvq.fwdut)
				throw new InvalidCastException();

			dzieq<byte> data = extension.cnvrn;
			hywmj reader = uduht.uonkx.zgjxp(data);
			dzieq<rieji> names;
			try
			{
				ushort extensionLength = reader.wiroe();
				// A zero extension length returns the shared empty instance without reading any
				// further.
				if (extensionLength == EmptyExtensionLength)
					return empty;
				// The minimum of 4 covers the list-length field plus one type byte and one length
				// field.
				if (extensionLength < 4)
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				int listLength = reader.wiroe(); // size of the entire list
				// The two length fields plus the list must account for every byte of the data. For
				// example, a 14-byte list needs 18 bytes of data.
				if (listLength < MinListLength || listLength > MaxListLength || 4 + listLength != data.pgxxk)
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				names = xawuw.xrbcd<rieji>(reader, serverNameReader, listLength);
				if (!reader.lbnql())
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return new wldjl(names);
		}

		/// <summary>
		/// Converts the current instance to a serializable extension.
		/// </summary>
		public vdxbb ToExtension()
		{
			if (!IsInitialized)
				ywjvt.yavjm<wldjl>();

			// The empty instance serializes as a zero extension length with no list.
			if (this.serverNames.hgfpu)
				return new hntcv<wldjl>(hvxvq.fwdut, this, stream => stream.wmfah(EmptyExtensionLength), (ushort)0);

			dzieq<rieji> names = upuve;
			// For example, a single name of 11 characters gives 1 + 2 + 11 = 14 for the list and
			// 16 for the extension.
			ushort listLength = (ushort)names.Aggregate(0, (sum, name) => sum + NameTypeSize + HostNameLengthSize + name.Length);
			ushort extensionLength = (ushort)(listLength + ListLengthSize);

			return new hntcv<wldjl>(
				hvxvq.fwdut,
				this,
				stream =>
				{
					stream.wmfah(extensionLength);
					stream.wmfah(listLength); // contained list size

					foreach (rieji serverName in names)
					{
						stream.inwhm((byte)serverName.Type); // nameType
						// The length written is the character count. It matches the ASCII byte
						// count only for single-byte characters.
						stream.wmfah((ushort)serverName.Length); // hostName.Length
						stream.bisix(System.Text.Encoding.ASCII.GetBytes((string)serverName), 0, serverName.Length); // hostName
					}
				},
				extensionLength);
		}

		public bool Equals(wldjl other)
		{
			return this.upuve.Equals(other.upuve);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			return obj is wldjl && Equals((wldjl)obj);
		}

		public override int GetHashCode()
		{
			return this.upuve.GetHashCode();
		}

		private static rieji ReadServerName(hywmj reader)
		{
			ServerNameType type = (ServerNameType)reader.kpspf();
			// An unknown name type raises iqeyd, a different error from a
			// malformed length.
			if (type != ServerNameType.HostName)
				throw new iqeyd("Unsupported SNI name type.");

			int length = reader.wiroe();
			// Because the minimum length is 1, the rieji constructor below never sees an
			// empty string from the wire.
			if (length < MinHostNameLength || length > MaxHostNameLength)
				throw new iqeyd("Invalid raw (byte[]) data for extension.");

			string hostName = System.Text.Encoding.ASCII.GetString(reader.apvlw(length));
			return new rieji(hostName, type);
		}

		/// <summary>
		/// Empty <see cref="ServerNameList"/>.
		/// </summary>
		[ReadOnlyField]
		private static wldjl empty = new wldjl(dzieq<rieji>.pklaw);

		[ReadOnlyField]
		private static Func<vdxbb, wldjl> parser = FromExtension;

		[ReadOnlyField]
		private static Func<hywmj, rieji> serverNameReader = ReadServerName;
	}
}
