/*
 * Value types describe TLS records at three stages: a plaintext record with content type, legacy
 * version and fragment; an inner plaintext that wraps such a record with a count of zero padding
 * bytes; and a ciphertext wrapper around encrypted bytes whose outer type and version are
 * constants. Each type has no setters and compares and hashes by its fields, with byte slices
 * compared through ArraySlice's own Equals.
 */
using Rebex.Utils;
using System;

namespace Rebex.Internals
{
	internal struct TlsCiphertext : IEquatable<TlsCiphertext>
	{
		/// <summary>
		/// Rejects a slice equal to a null byte array; default(TlsCiphertext) bypasses this check.
		/// </summary>
		public TlsCiphertext(ArraySlice<byte> encryptedRecord)
		{
			if (encryptedRecord == (byte[])null)
			{
				throw new ArgumentNullException("encryptedRecord");
			}
			this.encryptedRecord = encryptedRecord;
		}

		/// <summary>
		/// Always application data; the real content type is not held in this struct.
		/// </summary>
		public ContentType OpaqueType
		{
			get
			{
				return ContentType.ApplicationData;
			}
		}

		/// <summary>
		/// Fixed at TLS 1.2; no field affects it.
		/// </summary>
		public RecordVersion LegacyRecordVersion
		{
			get
			{
				return RecordVersion.Tls12;
			}
		}

		public ushort Length
		{
			get
			{
				return (ushort)this.EncryptedRecord.Length;
			}
		}

		public ArraySlice<byte> EncryptedRecord
		{
			get
			{
				return this.encryptedRecord;
			}
		}

		/// <summary>
		/// Only the encrypted bytes matter, since the outer type and version are constants.
		/// </summary>
		public bool Equals(TlsCiphertext other)
		{
			return this.EncryptedRecord.Equals(other.EncryptedRecord);
		}

		public override bool Equals(object obj)
		{
			// The exact-type check means only a boxed TlsCiphertext can compare equal.
			return !(obj == null) && !(obj.GetType() != typeof(TlsCiphertext)) && this.Equals((TlsCiphertext)obj);
		}

		public override int GetHashCode()
		{
			return this.EncryptedRecord.GetHashCode();
		}

		[ReadOnlyField]
		private ArraySlice<byte> encryptedRecord;
	}

	internal struct TlsInnerPlaintext : IEquatable<TlsInnerPlaintext>
	{
		public TlsInnerPlaintext(TlsPlaintext plainText, int zeroesCount)
		{
			this.plainText = plainText;
			this.zeroesCount = zeroesCount;
		}

		public ArraySlice<byte> Content
		{
			get
			{
				return this.plainText.Fragment;
			}
		}

		public ContentType ContentType
		{
			get
			{
				return this.plainText.Type;
			}
		}

		public int ZeroesCount
		{
			get
			{
				return this.zeroesCount;
			}
		}

		/// <summary>
		/// Fragment length plus padding count, e.g. a 5-byte fragment with 3 zeroes gives 8; no
		/// content type byte is added.
		/// </summary>
		public int TotalLength
		{
			get
			{
				return this.Content.Length + this.ZeroesCount;
			}
		}

		public TlsPlaintext PlainText
		{
			get
			{
				return this.plainText;
			}
		}

		public bool Equals(TlsInnerPlaintext other)
		{
			// The wrapped record's LegacyRecordVersion is not compared, so records differing only
			// in version are equal here.
			return this.Content.Equals(other.Content) && this.ContentType == other.ContentType && this.ZeroesCount.Equals(other.ZeroesCount);
		}

		public override bool Equals(object obj)
		{
			return !(obj == null) && !(obj.GetType() != typeof(TlsInnerPlaintext)) && this.Equals((TlsInnerPlaintext)obj);
		}

		public override int GetHashCode()
		{
			int num = this.Content.GetHashCode();
			// Multiply-by-397 and xor folds each field into the hash in turn, with the content
			// type taken as its byte value.
			num = (num * 397 ^ (int)((byte)this.ContentType));
			return num * 397 ^ this.ZeroesCount.GetHashCode();
		}

		[ReadOnlyField]
		private int zeroesCount;

		[ReadOnlyField]
		private TlsPlaintext plainText;
	}

	internal struct TlsPlaintext : IEquatable<TlsPlaintext>
	{
		public TlsPlaintext(ContentType type, ArraySlice<byte> fragment, RecordVersion legacyRecordVersion)
		{
			// Only the content type is validated; fragment and version are stored as given.
			RecordChecks.ValidateContentType(type);
			this.type = type;
			this.fragment = fragment;
			this.legacyRecordVersion = legacyRecordVersion;
		}

		public ContentType Type
		{
			get
			{
				return this.type;
			}
		}

		public RecordVersion LegacyRecordVersion
		{
			get
			{
				return this.legacyRecordVersion;
			}
		}

		public ushort Length
		{
			get
			{
				return (ushort)this.Fragment.Length;
			}
		}

		public ArraySlice<byte> Fragment
		{
			get
			{
				return this.fragment;
			}
		}

		public bool Equals(TlsPlaintext other)
		{
			return this.Type == other.Type && this.LegacyRecordVersion == other.LegacyRecordVersion && this.Fragment.Equals(other.Fragment);
		}

		public override bool Equals(object obj)
		{
			return !(obj == null) && !(obj.GetType() != typeof(TlsPlaintext)) && this.Equals((TlsPlaintext)obj);
		}

		public override int GetHashCode()
		{
			int num = (byte)this.Type;
			// The version is folded in as its 16-bit value before the fragment hash.
			num = (num * 397 ^ (int)((ushort)this.LegacyRecordVersion));
			return num * 397 ^ this.Fragment.GetHashCode();
		}

		[ReadOnlyField]
		private ContentType type;

		[ReadOnlyField]
		private RecordVersion legacyRecordVersion;

		[ReadOnlyField]
		private ArraySlice<byte> fragment;
	}
}
