/*
 * Holds the key-schedule helpers and value types for a TLS-style handshake. TlsKeySchedule expands
 * a secret into keying material by HMAC over a length-prefixed label and context, and hands the
 * result back as a vidak. The small structs wrap byte buffers as secrets, keys, labels and
 * transcript hashes. Each records whether it was built through its checking constructor, so a
 * default instance fails EnsureValid and the implicit conversions that call it. The hash-sized
 * secret structs tie a secret's byte length to a given hash size; RecordHeaderWriter lays out a
 * five-byte record header, and hutcq carries one parsed or partial record with its header, content
 * and protection flag.
 */
using System;
using System.Text;
using Rebex;
using Rebex.Utils;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	internal static class TlsKeySchedule
	{
		/// <summary>
		/// Adapts a HashingAlgorithm into the HMAC callback that aqpix.yoort calls during
		/// expansion, keying the algorithm only once per expansion.
		/// </summary>
		private sealed class HmacState
		{
			/// <summary>
			/// Set to true by ExpandLabel just before expansion and cleared by the first callback.
			/// </summary>
			public bool KeyPending;

			public HashingAlgorithm Algorithm;

			public dzieq<byte> ComputeHmac(dzieq<byte> key, dzieq<byte> data)
			{
				// The key is set only on the first call after KeyPending is raised. Later calls
				// reuse it and ignore their key argument, so every block of one expansion is keyed
				// with the same secret.
				if (KeyPending)
				{
					// This changes the HashingAlgorithm object the caller passed in, which stays
					// in HMAC mode and keyed after ExpandLabel returns.
					Algorithm.KeyMode = HashingAlgorithmKeyMode.HMAC;
					Algorithm.SetKey(key.dxivr());
					KeyPending = false;
				}
				return (dzieq<byte>)Algorithm.ComputeHash(data.dxivr());
			}
		}

		/// <summary>
		/// Derives a secret whose length equals ofjvg.ofcnk for the algorithm, using the transcript
		/// hash as context. The kgypu-to-nkjey conversion runs EnsureValid, so a default hash
		/// throws before any hashing.
		/// </summary>
		public static vidak DeriveSecret(vidak secret, ogvxn label, kgypu messagesHash, HashingAlgorithm algorithm)
		{
			return ExpandLabel(secret, label, (nkjey)messagesHash, (int)ofjvg.ofcnk(algorithm), algorithm);
		}

		/// <summary>
		/// Builds the label block, then passes the secret as a mstdn, the block, the hash length
		/// from ofjvg.ofcnk and the requested length to aqpix.yoort, which calls back into
		/// ComputeHmac. The resulting unkdp becomes a vidak through its implicit conversion, which
		/// throws if the output is empty.
		/// </summary>
		public static vidak ExpandLabel(vidak secret, ogvxn label, nkjey context, int length, HashingAlgorithm algorithm)
		{
			HmacState state = new HmacState();
			state.Algorithm = algorithm;
			dzieq<byte> hkdfLabel = BuildHkdfLabel(label, context, length);
			// Raised after the state is built and just before expansion, so the first callback
			// keys the algorithm.
			state.KeyPending = true;
			unkdp output = aqpix.yoort((mstdn)secret, hkdfLabel, (int)ofjvg.ofcnk(state.Algorithm), length, state.ComputeHmac);
			// The label buffer goes to itnrq.kbqgk only after expansion has finished using it.
			itnrq.kbqgk(hkdfLabel);
			return output;
		}

		/// <summary>
		/// Lays out the ogvxn structure as a two-byte output length, a one-byte label length,
		/// the label, a one-byte context length, then the context. For example, a 10-byte label
		/// with a 32-byte context gives 4 + 10 + 32 = 46 bytes.
		/// </summary>
		private static dzieq<byte> BuildHkdfLabel(ogvxn label, nkjey context, int length)
		{
			dzieq<byte> contextBytes = context.iaies;
			int contextLength = contextBytes.pgxxk;
			dzieq<byte> labelBytes = label.Value;
			int labelLength = labelBytes.pgxxk;
			// Four fixed bytes: two for the output length and one for each length prefix. The
			// casts below keep only the low bits, so a label or context longer than 255 bytes, or
			// a length above 65535, is not written in full.
			int size = 4 + labelLength + contextLength;
			dzieq<byte> result = supcr.wckdr(asurg<byte>.otxvx.iqays(size), 0, size);
			estfw writer = new estfw(result);
			writer.wmfah((ushort)length);
			writer.inwhm((byte)labelLength);
			fmuzo.nuitk(writer, label);
			writer.inwhm((byte)contextLength);
			fmuzo.nuitk(writer, context);
			return result;
		}
	}

	/// <summary>
	/// Label wrapper holding the original string and its encoded bytes. A default instance has no
	/// string and fails EnsureValid.
	/// </summary>
	internal struct ogvxn : IEquatable<ogvxn>
	{
		private static readonly Func<string, dzieq<byte>> labelEncoder = EncodeAscii;

		[ReadOnlyField]
		private string rawLabel;

		[ReadOnlyField]
		private dzieq<byte> value;

		[ReadOnlyField]
		private bool isValid;

		public bool IsValid => isValid;

		public dzieq<byte> Value => value;

		public string RawLabel
		{
			get
			{
				string text = rawLabel;
				if (text == null)
				{
					// Only a default instance can have a null rawLabel, because the constructor
					// rejects null. The placeholder keeps Equals and ToString from failing.
					text = "<Null>";
				}
				return text;
			}
		}

		static ogvxn()
		{
			// The encoder delegate is passed through qsgsb.dfnof once, and every label constructed
			// afterwards uses the delegate it returns.
			labelEncoder = qsgsb.dfnof(labelEncoder);
		}

		public ogvxn(string rawLabel)
		{
			if (rawLabel == null)
			{
				throw new ArgumentNullException("rawLabel");
			}
			this.rawLabel = rawLabel;
			value = labelEncoder(rawLabel);
			isValid = true;
		}

		public static implicit operator dzieq<byte>(ogvxn label)
		{
			label.EnsureValid();
			return label.Value;
		}

		/// <summary>
		/// Equality compares the strings, while GetHashCode uses the byte value. Two default
		/// instances are equal because both report the placeholder.
		/// </summary>
		public bool Equals(ogvxn other)
		{
			return RawLabel.Equals(other.RawLabel);
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is ogvxn))
			{
				return false;
			}
			return Equals((ogvxn)obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public void EnsureValid()
		{
			if (!IsValid)
			{
				ywjvt.yavjm<ogvxn>();
			}
		}

		private static dzieq<byte> EncodeAscii(string text)
		{
			return Encoding.ASCII.GetBytes(text);
		}

		public override string ToString()
		{
			return licmh.cubxy("IsValid: {0}, RawLabel: {1}, Value: {2}", IsValid, RawLabel, Value);
		}
	}

	/// <summary>
	/// Transcript hash paired with its algorithm id. The constructor requires the byte length to
	/// match npjjf.zlbsm for that id; for example, if that call returns 32, a 20-byte hash throws
	/// ArgumentException.
	/// </summary>
	internal struct kgypu : IEquatable<kgypu>
	{
		[ReadOnlyField]
		private dzieq<byte> hash;

		[ReadOnlyField]
		private HashingAlgorithmId algorithmId;

		[ReadOnlyField]
		private bool isValid;

		public dzieq<byte> qnuwc => hash;

		public int HashSize => qnuwc.pgxxk;

		public bool IsValid => isValid;

		public HashingAlgorithmId AlgorithmId => algorithmId;

		public kgypu(dzieq<byte> hash, HashingAlgorithmId hashingAlgorithmId)
		{
			if (hash.pgxxk != (int)npjjf.zlbsm(hashingAlgorithmId))
			{
				throw new ArgumentException("hash");
			}
			this.hash = hash;
			algorithmId = hashingAlgorithmId;
			isValid = true;
		}

		/// <summary>
		/// Raises through ywjvt.yavjm when the instance was not built by the constructor. Both
		/// implicit conversions call this first.
		/// </summary>
		public void EnsureValid()
		{
			if (!IsValid)
			{
				ywjvt.yavjm<nkjey>();
			}
		}

		public bool Equals(kgypu other)
		{
			return qnuwc.Equals(other.qnuwc);
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is kgypu))
			{
				return false;
			}
			return Equals((kgypu)obj);
		}

		public override int GetHashCode()
		{
			return qnuwc.GetHashCode();
		}

		public static implicit operator dzieq<byte>(kgypu messagesHash)
		{
			messagesHash.EnsureValid();
			return messagesHash.qnuwc;
		}

		public static implicit operator nkjey(kgypu messagesHash)
		{
			messagesHash.EnsureValid();
			return new nkjey(messagesHash.qnuwc);
		}
	}

	/// <summary>
	/// Output keying material. The constructor refuses any buffer whose hgfpu is true, and the
	/// conversion to dzieq returns the key without a validity check.
	/// </summary>
	internal struct unkdp : IEquatable<unkdp>
	{
		[ReadOnlyField]
		private dzieq<byte> key;

		public dzieq<byte> Key => key;

		public unkdp(dzieq<byte> key)
		{
			if (key.hgfpu)
			{
				throw new ArgumentNullException("key");
			}
			this.key = key;
		}

		public bool Equals(unkdp other)
		{
			return Key.Equals(other.Key);
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is unkdp))
			{
				return false;
			}
			return Equals((unkdp)obj);
		}

		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		public static implicit operator dzieq<byte>(unkdp ikm)
		{
			return ikm.Key;
		}
	}

	/// <summary>
	/// A secret whose byte length is pinned to the hash size. The same rule applies to
	/// zigah and tvrum.
	/// </summary>
	internal struct dmopn : IEquatable<dmopn>
	{
		[ReadOnlyField]
		private vidak secret;

		[ReadOnlyField]
		private ykcia hashSize;

		[ReadOnlyField]
		private bool isValid;

		public bool IsValid => isValid;

		public dzieq<byte> xrwmf => secret.aeiyr;

		public ykcia HashSize => hashSize;

		/// <summary>
		/// The secret is checked with aculq and the size with wxgvn first, then the lengths are
		/// compared. For example, a 48-byte secret with a hash size of 32 throws ArgumentException,
		/// and no instance is returned.
		/// </summary>
		public dmopn(vidak secret, ykcia hashSizeInBytes)
		{
			secret.aculq();
			hashSizeInBytes.wxgvn();
			this.secret = secret;
			hashSize = hashSizeInBytes;
			if (secret.aeiyr.pgxxk != (int)hashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}
			isValid = true;
		}

		public void EnsureValid()
		{
			if (!IsValid)
			{
				ywjvt.yavjm<dmopn>();
			}
		}

		public bool Equals(dmopn other)
		{
			if (secret.Equals(other.secret) && hashSize.Equals(other.hashSize))
			{
				return true;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is dmopn))
			{
				return false;
			}
			return Equals((dmopn)obj);
		}

		public override int GetHashCode()
		{
			// The multiplication binds before the XOR, so the secret's hash is scaled by 397 and
			// then combined with the size's hash.
			return secret.GetHashCode() * 397 ^ hashSize.GetHashCode();
		}

		public override string ToString()
		{
			return licmh.cubxy("dmopn: HashHashSizeInBytes: {0}, vidak: {1}", hashSize, secret);
		}

		public static implicit operator vidak(dmopn preBaseSecret)
		{
			preBaseSecret.EnsureValid();
			return preBaseSecret.secret;
		}

		public static implicit operator dzieq<byte>(dmopn preBaseSecret)
		{
			preBaseSecret.EnsureValid();
			return preBaseSecret.xrwmf;
		}

		/// <summary>
		/// Builds a zero-filled secret exactly one hash long, for example 32 zero bytes for a size
		/// of 32, so it passes the constructor's length check by construction.
		/// </summary>
		public static dmopn bibbr(ykcia hashSizeInBytes)
		{
			vidak secret = new vidak(new byte[(int)hashSizeInBytes]);
			return new dmopn(secret, hashSizeInBytes);
		}
	}

	/// <summary>
	/// Pseudo-random key wrapper. Its conversion to dzieq skips fkktm and returns the stored buffer
	/// as is.
	/// </summary>
	internal struct mstdn : IEquatable<mstdn>
	{
		[ReadOnlyField]
		private dzieq<byte> key;

		[ReadOnlyField]
		private bool isValid;

		public dzieq<byte> nhlds => key;

		public bool IsValid => isValid;

		/// <summary>
		/// Refuses any buffer whose hgfpu is true; vidak's conversion to mstdn passes through this
		/// check.
		/// </summary>
		public mstdn(dzieq<byte> key)
		{
			if (key.hgfpu)
			{
				throw new ArgumentException("key");
			}
			this.key = key;
			isValid = true;
		}

		public void fkktm()
		{
			if (!IsValid)
			{
				ywjvt.yavjm<mstdn>();
			}
		}

		public bool Equals(mstdn other)
		{
			return nhlds.Equals(other.nhlds);
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is mstdn))
			{
				return false;
			}
			return Equals((mstdn)obj);
		}

		public override int GetHashCode()
		{
			return nhlds.GetHashCode();
		}

		public static implicit operator dzieq<byte>(mstdn prk)
		{
			return prk.nhlds;
		}
	}

	internal struct zigah : IEquatable<zigah>
	{
		[ReadOnlyField]
		private vidak secret;

		[ReadOnlyField]
		private ykcia hashSize;

		[ReadOnlyField]
		private bool isValid;

		public bool IsValid => isValid;

		public dzieq<byte> Value => secret.aeiyr;

		public ykcia HashSize => hashSize;

		/// <summary>
		/// Same checks, in the same order, as dmopn's constructor: the value must be exactly
		/// hasSizeInBytes long.
		/// </summary>
		public zigah(vidak secret, ykcia hasSizeInBytes)
		{
			secret.aculq();
			hasSizeInBytes.wxgvn();
			this.secret = secret;
			hashSize = hasSizeInBytes;
			if (secret.aeiyr.pgxxk != (int)hasSizeInBytes)
			{
				throw new ArgumentException("secret");
			}
			isValid = true;
		}

		public void EnsureValid()
		{
			if (!IsValid)
			{
				ywjvt.yavjm<zigah>();
			}
		}

		public bool Equals(zigah other)
		{
			if (secret.Equals(other.secret) && hashSize.Equals(other.hashSize))
			{
				return true;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is zigah))
			{
				return false;
			}
			return Equals((zigah)obj);
		}

		public override int GetHashCode()
		{
			return secret.GetHashCode() * 397 ^ hashSize.GetHashCode();
		}

		public override string ToString()
		{
			return licmh.cubxy("zigah: HashHashSizeInBytes: {0}, vidak: {1}", hashSize, secret);
		}

		public static implicit operator vidak(zigah resumptionSecret)
		{
			resumptionSecret.EnsureValid();
			return resumptionSecret.secret;
		}

		public static implicit operator dzieq<byte>(zigah resumptionSecret)
		{
			resumptionSecret.EnsureValid();
			return resumptionSecret.Value;
		}
	}

	/// <summary>
	/// Base secret wrapper that the other secret and key types convert to and from. Its conversions
	/// to dzieq and mstdn call aculq first.
	/// </summary>
	internal struct vidak : IEquatable<vidak>
	{
		[ReadOnlyField]
		private dzieq<byte> value;

		[ReadOnlyField]
		private bool isValid;

		public bool uznir => isValid;

		public dzieq<byte> aeiyr => value;

		public vidak(dzieq<byte> secret)
		{
			// An empty value is rejected, so a valid vidak always holds bytes.
			if (secret.hgfpu)
			{
				throw new ArgumentNullException("secret");
			}
			value = secret;
			isValid = true;
		}

		public void aculq()
		{
			if (!uznir)
			{
				ywjvt.yavjm<vidak>();
			}
		}

		public bool Equals(vidak other)
		{
			return aeiyr.Equals(other.aeiyr);
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is vidak))
			{
				return false;
			}
			return Equals((vidak)obj);
		}

		public override int GetHashCode()
		{
			return aeiyr.GetHashCode();
		}

		public static implicit operator dzieq<byte>(vidak secret)
		{
			secret.aculq();
			return secret.aeiyr;
		}

		public static implicit operator mstdn(vidak secret)
		{
			// Validity is checked here, and the mstdn constructor then checks for emptiness again.
			secret.aculq();
			return new mstdn(secret.aeiyr);
		}

		/// <summary>
		/// Converting a PRK or OKM back into a vidak re-runs the empty check in the vidak
		/// constructor.
		/// </summary>
		public static implicit operator vidak(mstdn pseudoRandomKey)
		{
			return new vidak(pseudoRandomKey.nhlds);
		}

		public static implicit operator vidak(unkdp outputKeyingMaterial)
		{
			return new vidak(outputKeyingMaterial.Key);
		}

		public override string ToString()
		{
			return licmh.cubxy("Value: {0}", value);
		}
	}

	internal struct tvrum : IEquatable<tvrum>
	{
		[ReadOnlyField]
		private vidak secret;

		[ReadOnlyField]
		private ykcia hashSize;

		[ReadOnlyField]
		private bool isValid;

		public bool IsValid => isValid;

		public dzieq<byte> Value => secret.aeiyr;

		public ykcia HashSize => hashSize;

		/// <summary>
		/// Same checks and length rule as dmopn and zigah.
		/// </summary>
		public tvrum(vidak secret, ykcia hasSizeInBytes)
		{
			secret.aculq();
			hasSizeInBytes.wxgvn();
			this.secret = secret;
			hashSize = hasSizeInBytes;
			if (secret.aeiyr.pgxxk != (int)hasSizeInBytes)
			{
				throw new ArgumentException("secret");
			}
			isValid = true;
		}

		public void EnsureValid()
		{
			if (!IsValid)
			{
				ywjvt.yavjm<tvrum>();
			}
		}

		public bool Equals(tvrum other)
		{
			if (secret.Equals(other.secret) && hashSize.Equals(other.hashSize))
			{
				return true;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if ((object)null == obj)
			{
				return false;
			}
			if (!(obj is tvrum))
			{
				return false;
			}
			return Equals((tvrum)obj);
		}

		public override int GetHashCode()
		{
			return secret.GetHashCode() * 397 ^ hashSize.GetHashCode();
		}

		public override string ToString()
		{
			return licmh.cubxy("tvrum: HashHashSizeInBytes: {0}, vidak: {1}", hashSize, secret);
		}

		public static implicit operator vidak(tvrum serverSecret)
		{
			serverSecret.EnsureValid();
			return serverSecret.secret;
		}

		public static implicit operator dzieq<byte>(tvrum serverSecret)
		{
			serverSecret.EnsureValid();
			return serverSecret.Value;
		}
	}

	/// <summary>
	/// Writes a five-byte record header: one content-type byte, the fixed value 771 as two bytes,
	/// then the two-byte length.
	/// </summary>
	internal static class RecordHeaderWriter
	{
		public static irmfi CreateHeader(int length, wjbac contentType)
		{
			// A fresh five-byte buffer fits the header exactly.
			return WriteHeader(length, contentType, new estfw(new byte[5]));
		}

		public static irmfi WriteHeader(int length, wjbac contentType, estfw writer)
		{
			writer.wkqoh = 0;
			writer.inwhm((byte)contentType);
			writer.wmfah(771);
			// The length is cast to ushort, so a value above 65535 keeps only its low 16 bits.
			writer.wmfah((ushort)length);
			return new irmfi(writer.rlhtf());
		}
	}

	/// <summary>
	/// One record as seen by the reader: its type, raw bytes, content, fragment start bytes and
	/// header, a protection flag that may be null, and how many bytes are still missing for the
	/// full record.
	/// </summary>
	internal class hutcq
	{
		private deqwe<emmst> header;

		private int missingBytes;

		private System.Nullable<bool> isProtected;

		private bool isKnownFragmentedHandshake;

		private drsad recordType;

		private dzieq<byte> rawRecordBytes;

		private wjbac recordContentType;

		private dzieq<byte> content;

		private dzieq<byte> fragmentStartBytes;

		private static hutcq empty;

		public deqwe<emmst> zkxws
		{
			get
			{
				return header;
			}
			private set
			{
				header = value;
			}
		}

		public int MissingBytesForFullRecord
		{
			get
			{
				return missingBytes;
			}
			private set
			{
				missingBytes = value;
			}
		}

		public System.Nullable<bool> hhkkt
		{
			get
			{
				return isProtected;
			}
			private set
			{
				isProtected = value;
			}
		}

		public bool nswps
		{
			get
			{
				return isKnownFragmentedHandshake;
			}
			private set
			{
				isKnownFragmentedHandshake = value;
			}
		}

		public drsad jtlyg
		{
			get
			{
				return recordType;
			}
			private set
			{
				recordType = value;
			}
		}

		public dzieq<byte> ikklv
		{
			get
			{
				return rawRecordBytes;
			}
			private set
			{
				rawRecordBytes = value;
			}
		}

		public wjbac dtqqu
		{
			get
			{
				return recordContentType;
			}
			private set
			{
				recordContentType = value;
			}
		}

		public dzieq<byte> fyazq
		{
			get
			{
				return content;
			}
			private set
			{
				content = value;
			}
		}

		public dzieq<byte> oelkm
		{
			get
			{
				return fragmentStartBytes;
			}
			private set
			{
				fragmentStartBytes = value;
			}
		}

		public static hutcq niaff
		{
			get
			{
				return empty;
			}
			private set
			{
				empty = value;
			}
		}

		public hutcq(drsad type, dzieq<byte> rawRecord, dzieq<byte> recordContent, dzieq<byte> fragmentStart, wjbac contentType, System.Nullable<bool> isProtectedRecord, deqwe<emmst> recordHeader, int missingBytesForFullRecord = 0)
		{
			// Only the default drsad value is refused, and it is reported as
			// ArgumentNullException.
			if (type == default(drsad))
			{
				throw new ArgumentNullException("type");
			}
			jtlyg = type;
			ikklv = rawRecord;
			fyazq = recordContent;
			oelkm = fragmentStart;
			dtqqu = contentType;
			hhkkt = isProtectedRecord;
			MissingBytesForFullRecord = missingBytesForFullRecord;
			deqwe<emmst> recordHeader2 = recordHeader;
			// A null header is replaced with deqwe<emmst>.pmvke, so zkxws is never null after
			// construction.
			if (recordHeader == null)
			{
				recordHeader2 = deqwe<emmst>.pmvke;
			}
			zkxws = recordHeader2;
		}

		/// <summary>
		/// Allowed only for records whose content type is kppcl. It sets nswps on this instance and
		/// returns the same object, so every holder of the reference sees the change.
		/// </summary>
		public hutcq bloov()
		{
			if (dtqqu != wjbac.kppcl)
			{
				throw new InvalidOperationException();
			}
			nswps = true;
			return this;
		}

		public override string ToString()
		{
			return licmh.cubxy("hutcq - dtqqu: {0}, oelkm: {1}, nswps: {2}, jtlyg: {3}", dtqqu, oelkm, nswps, jtlyg);
		}

		/// <summary>
		/// Creates a qhiti record that carries only the fragment start bytes. The raw record and
		/// content are pklaw, the content type is 0, protection is null and no bytes are missing.
		/// </summary>
		public static hutcq fzzqk(dzieq<byte> fragmentStart)
		{
			return new hutcq(drsad.qhiti, dzieq<byte>.pklaw, dzieq<byte>.pklaw, fragmentStart, (wjbac)0, null, deqwe<emmst>.pmvke, 0);
		}

		/// <summary>
		/// niaff is built once here, with type qhiti, content type 23 and every buffer set to
		/// pklaw. It is a single instance shared by all callers.
		/// </summary>
		static hutcq()
		{
			niaff = new hutcq(drsad.qhiti, dzieq<byte>.pklaw, dzieq<byte>.pklaw, dzieq<byte>.pklaw, (wjbac)23, null, deqwe<emmst>.pmvke, 0);
		}
	}
}
