using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// Represents the list of signature schemes carried by a signature algorithms extension.
	/// </summary>
	internal struct lzigc : IEquatable<lzigc>
	{
		/// <summary>
		/// The minimum length.
		/// </summary>
		public const int MinLength = 2;
		/// <summary>
		/// The maximum length.
		/// </summary>
		public const int MaxLength = 65534;

		[ReadOnlyField]
		private bool isInitialized;

		[ReadOnlyField]
		private hvxvq extensionType;

		[ReadOnlyField]
		private dzieq<allxv> signatureSchemes;

		/// <summary>
		/// Initializes the structure with the given values.
		/// </summary>
		public lzigc(hvxvq extensionType, dzieq<allxv> supportedSignatureAlgorithms)
			: this()
		{
			// Only the two signature-algorithm extension types are allowed. The type is kept so
			// ToExtension writes the same one back.
			switch (extensionType)
			{
				case hvxvq.kokob:
				case hvxvq.cmcqv:
					// An empty vector passes. Only the default vector is rejected.
					if (supportedSignatureAlgorithms.hgfpu)
						throw new ArgumentNullException("supportedSignatureAlgorithms");

					this.extensionType = extensionType;
					this.signatureSchemes = supportedSignatureAlgorithms;

					this.isInitialized = true;
					break;
				default:
					throw new ArgumentException("extensionType");
			}
		}

		/// <summary>
		/// Gets the supported signature algorithms.
		/// </summary>
		public dzieq<allxv> abqww
		{
			get { return signatureSchemes; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="abqww"/> property can be used without error.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Gets the type of the extension the list belongs to.
		/// </summary>
		public hvxvq ExtensionType
		{
			get
			{
				return extensionType;
			}
		}

		/// <summary>
		/// Gets a function that creates an instance from a generic extension.
		/// </summary>
		public static Func<vdxbb, lzigc> qvrbm
		{
			get { return parser; }
		}

		public static implicit operator vdxbb(lzigc signatureSchemeListExtension)
		{
			return signatureSchemeListExtension.ToExtension();
		}

		public static explicit operator lzigc(vdxbb extension)
		{
			return FromExtension(extension);
		}

		private static lzigc FromExtension(vdxbb extension)
		{
			hvxvq type = extension.fhyzd;
			hywmj reader;
			switch (type)
			{
				case hvxvq.kokob:
				case hvxvq.cmcqv:
					reader = uduht.uonkx.zgjxp(extension.cnvrn);
					break;
				default:
					throw new InvalidCastException();
			}

			allxv[] schemes;
			try
			{
				// The payload layout is a two-byte extension length, a two-byte list length, then
				// two bytes per scheme.
				ushort extensionLength = reader.wiroe();
				// The minimum of 4 covers the list-length field plus one scheme.
				if (extensionLength < 4)
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				ushort listLength = reader.wiroe();
				// The list length must be even because every scheme takes two bytes.
				if (listLength < MinLength || listLength > MaxLength || IsOdd(listLength))
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				// For example, a listLength of 6 gives 3 schemes.
				int count = listLength / 2;
				schemes = new allxv[count];
				for (int i = 0; i < count; i++)
					schemes[i] = schemeReader(reader);
				// Trailing bytes after the last scheme make the data invalid.
				if (!reader.lbnql())
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return new lzigc(type, (dzieq<allxv>)schemes);
		}

		/// <summary>
		/// Converts the current instance to a serializable extension.
		/// </summary>
		public vdxbb ToExtension()
		{
			if (!IsInitialized)
				ywjvt.yavjm<lzigc>();

			dzieq<allxv> schemes = abqww;
			// For example, 3 schemes give a list length of 6 and an extension length of 8.
			ushort listLength = (ushort)(schemes.pgxxk * 2);
			ushort extensionLength = (ushort)(listLength + 2);

			return new hntcv<lzigc>(
				ExtensionType,
				this,
				stream =>
				{
					stream.wmfah(extensionLength);
					stream.wmfah(listLength);
					schemes.ftian(scheme => stream.wmfah((ushort)scheme));
				},
				extensionLength);
		}

		/// <inheritdoc />
		public bool Equals(lzigc other)
		{
			// Equality ignores extensionType, so the same schemes under SignatureAlgorithmsCert
			// compare equal.
			return this.abqww.Equals(other.abqww);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			return obj is lzigc && Equals((lzigc)obj);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.abqww.GetHashCode();
		}

		private static bool IsOdd(ushort value)
		{
			return value % 2 != 0;
		}

		private static allxv ReadSignatureScheme(hywmj reader)
		{
			return (allxv)reader.wiroe();
		}

		[ReadOnlyField]
		private static Func<vdxbb, lzigc> parser = FromExtension;

		/// <summary>
		/// This static delegate is reused by every parse.
		/// </summary>
		[ReadOnlyField]
		private static Func<hywmj, allxv> schemeReader = ReadSignatureScheme;
	}
}
