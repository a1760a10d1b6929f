using System;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Represents the list of signature schemes carried by a signature algorithms extension.
	/// </summary>
	internal struct SignatureSchemeList : IEquatable<SignatureSchemeList>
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
		private ExtensionType extensionType;

		[ReadOnlyField]
		private Vector<SignatureScheme> signatureSchemes;

		/// <summary>
		/// Initializes the structure with the given values.
		/// </summary>
		public SignatureSchemeList(ExtensionType extensionType, Vector<SignatureScheme> supportedSignatureAlgorithms)
			: this()
		{
			// Only the two signature-algorithm extension types are allowed. The type is kept so
			// ToExtension writes the same one back.
			switch (extensionType)
			{
				case ExtensionType.SignatureAlgorithms:
				case ExtensionType.SignatureAlgorithmsCert:
					// An empty vector passes. Only the default vector is rejected.
					if (supportedSignatureAlgorithms.IsDefault)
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
		public Vector<SignatureScheme> SignatureSchemes
		{
			get { return signatureSchemes; }
		}

		/// <summary>
		/// Gets a value indicating whether the current instance is initialized and its <see cref="SignatureSchemes"/> property can be used without error.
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
		public ExtensionType ExtensionType
		{
			get
			{
				return extensionType;
			}
		}

		/// <summary>
		/// Gets a function that creates an instance from a generic extension.
		/// </summary>
		public static Func<Extension, SignatureSchemeList> Parser
		{
			get { return parser; }
		}

		public static implicit operator Extension(SignatureSchemeList signatureSchemeListExtension)
		{
			return signatureSchemeListExtension.ToExtension();
		}

		public static explicit operator SignatureSchemeList(Extension extension)
		{
			return FromExtension(extension);
		}

		private static SignatureSchemeList FromExtension(Extension extension)
		{
			ExtensionType type = extension.Type;
			BigEndianDataReader reader;
			switch (type)
			{
				case ExtensionType.SignatureAlgorithms:
				case ExtensionType.SignatureAlgorithmsCert:
					reader = DataReaderFactory.Instance.CreateReader(extension.Data);
					break;
				default:
					throw new InvalidCastException();
			}

			SignatureScheme[] schemes;
			try
			{
				// The payload layout is a two-byte extension length, a two-byte list length, then
				// two bytes per scheme.
				ushort extensionLength = reader.ReadUInt16();
				// The minimum of 4 covers the list-length field plus one scheme.
				if (extensionLength < 4)
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");

				ushort listLength = reader.ReadUInt16();
				// The list length must be even because every scheme takes two bytes.
				if (listLength < MinLength || listLength > MaxLength || IsOdd(listLength))
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");

				// For example, a listLength of 6 gives 3 schemes.
				int count = listLength / 2;
				schemes = ReaderHelper.ReadArray<SignatureScheme>(reader, schemeReader, count);
				// Trailing bytes after the last scheme make the data invalid.
				if (!ReaderHelper.IsFullyRead(reader))
					throw new DecodeErrorException("Invalid raw (byte[]) data for extension.");
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}

			return new SignatureSchemeList(type, (Vector<SignatureScheme>)schemes);
		}

		/// <summary>
		/// Converts the current instance to a serializable extension.
		/// </summary>
		public Extension ToExtension()
		{
			if (!IsInitialized)
				ThrowHelper.ThrowNotInitialized<SignatureSchemeList>();

			Vector<SignatureScheme> schemes = SignatureSchemes;
			// For example, 3 schemes give a list length of 6 and an extension length of 8.
			ushort listLength = (ushort)(schemes.Count * 2);
			ushort extensionLength = (ushort)(listLength + 2);

			return new SerializableExtension<SignatureSchemeList>(
				ExtensionType,
				this,
				stream =>
				{
					stream.WriteUInt16(extensionLength);
					stream.WriteUInt16(listLength);
					schemes.ForEach(scheme => stream.WriteUInt16((ushort)scheme));
				},
				extensionLength);
		}

		/// <inheritdoc />
		public bool Equals(SignatureSchemeList other)
		{
			// Equality ignores extensionType, so the same schemes under SignatureAlgorithmsCert
			// compare equal.
			return this.SignatureSchemes.Equals(other.SignatureSchemes);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			return obj is SignatureSchemeList && Equals((SignatureSchemeList)obj);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.SignatureSchemes.GetHashCode();
		}

		private static bool IsOdd(ushort value)
		{
			return value % 2 != 0;
		}

		private static SignatureScheme ReadSignatureScheme(BigEndianDataReader reader)
		{
			return (SignatureScheme)reader.ReadUInt16();
		}

		[ReadOnlyField]
		private static Func<Extension, SignatureSchemeList> parser = FromExtension;

		/// <summary>
		/// This static delegate is reused by every parse.
		/// </summary>
		[ReadOnlyField]
		private static Func<BigEndianDataReader, SignatureScheme> schemeReader = ReadSignatureScheme;
	}
}
