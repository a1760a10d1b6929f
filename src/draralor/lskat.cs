/*
 * Holds one certificate entry: a type tag, either a public-key blob or certificate bytes, and its
 * list of extensions. The constructor checks the blob that the type requires and builds a lookup
 * from the extensions once. The three dnbcv members at the end forward to that lookup. Equality
 * and hashing use the type, both blobs and the extension list, but not the lookup.
 */
using System;

namespace draralor
{
	internal struct lskat : IEquatable<lskat>, dnbcv
	{
		public const string PropertyCertEntryName = "CertificateEntry";
		[Rebex.Utils.ReadOnlyField]
		private readonly exmrs certificateType;
		[Rebex.Utils.ReadOnlyField]
		private readonly dzieq<byte> subjectPublicKeyInfo;
		[Rebex.Utils.ReadOnlyField]
		private readonly dzieq<byte> certData;
		[Rebex.Utils.ReadOnlyField]
		private readonly dzieq<vdxbb> extensions;
		[Rebex.Utils.ReadOnlyField]
		private readonly dnbcv extensionsLookup;

		public lskat(exmrs type, dzieq<byte> asn1SubjectPublicKeyInfo, dzieq<byte> certData, dzieq<vdxbb> extensions)
		{
			// check parameters:
			switch (type)
			{
				case exmrs.faqqw:
					if (asn1SubjectPublicKeyInfo.hgfpu) { throw new ArgumentNullException(nameof(asn1SubjectPublicKeyInfo)); }

					break;
				case exmrs.zarvh:
					if (certData.hgfpu) { throw new ArgumentNullException(nameof(certData)); }

					break;
				case exmrs.ivcvh:
				default:
					// Any type other than exmrs.faqqw or exmrs.zarvh, including exmrs.ivcvh, is
					// rejected, so a constructed entry always carries one of those two kinds.
					throw new ArgumentException(nameof(type));
			}

			this.certificateType = type;
			this.subjectPublicKeyInfo = asn1SubjectPublicKeyInfo;
			this.certData = certData;
			this.extensions = extensions;

			// The lookup is derived from the list here and kept beside it, so the forwarding
			// members query this stored value instead of rebuilding it.
			this.extensionsLookup = ywdow.mwuzf(this.extensions);
		}

		public exmrs ddjzu => this.certificateType;
		public dzieq<byte> eguxh => this.subjectPublicKeyInfo;
		public dzieq<byte> aelgi => this.certData;

		public dzieq<byte> fwwqq()
		{
			// Returns the blob that matches the type: the public-key info for exmrs.faqqw,
			// otherwise the certificate data.
			return ddjzu == exmrs.faqqw ? eguxh : aelgi;
		}

		public dzieq<vdxbb> pypko => this.extensions;

		public dnbcv medsd => this.extensionsLookup;

		#region GetHashCode, Equals

		public bool Equals(lskat other)
		{
			return (((exmrs?)this.ddjzu) ?? default).Equals(other.ddjzu)
			       && (((dzieq<byte>?)this.eguxh) ?? default).Equals(other.eguxh)
			       && (((dzieq<byte>?)this.aelgi) ?? default).Equals(other.aelgi)
			       && (((dzieq<vdxbb>?)this.pypko) ?? default).Equals(other.pypko);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(null, obj) == false && obj is lskat && this.Equals((lskat)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines the same four values as Equals, in the same order, multiplying by 397
				// before each XOR so that equal entries hash alike.
				int hashCode = (((exmrs?)this.ddjzu) ?? default).GetHashCode();
				hashCode = (hashCode * 397) ^ (((dzieq<byte>?)this.eguxh) ?? default).GetHashCode();
				hashCode = (hashCode * 397) ^ (((dzieq<byte>?)this.aelgi) ?? default).GetHashCode();
				hashCode = (hashCode * 397) ^ (((dzieq<vdxbb>?)this.pypko) ?? default).GetHashCode();
				return hashCode;
			}
		}

		public override string ToString()
		{
			return qdbpj.szvdz(this, new yddbw()).ToString();
		}
		#endregion

		public System.Collections.Generic.IEnumerable<vdxbb> rixbd(hvxvq p0) => this.medsd.rixbd(p0);

		public int pzont() => this.medsd.pzont();

		public bool lhcvv(hvxvq p0) => this.medsd.lhcvv(p0);
	}

}
