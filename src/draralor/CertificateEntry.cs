using System;

namespace draralor
{
	internal struct CertificateEntry : IEquatable<CertificateEntry>, dnbcv
	{
		public const string PropertyCertEntryName = nameof(CertificateEntry);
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

		public CertificateEntry(exmrs type, dzieq<byte> asn1SubjectPublicKeyInfo, dzieq<byte> certData, dzieq<vdxbb> extensions)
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
					throw new ArgumentException(nameof(type));
			}

			this.certificateType = type;
			this.subjectPublicKeyInfo = asn1SubjectPublicKeyInfo;
			this.certData = certData;
			this.extensions = extensions;

			this.extensionsLookup = ywdow.mwuzf(this.extensions);
		}

		public exmrs CertificateType => this.certificateType;
		public dzieq<byte> SubjectPublicKeyInfo => this.subjectPublicKeyInfo;
		public dzieq<byte> CertData => this.certData;

		public dzieq<byte> GetData()
		{
			return CertificateType == exmrs.faqqw ? SubjectPublicKeyInfo : CertData;
		}

		public dzieq<vdxbb> Extensions => this.extensions;

		public dnbcv ExtensionsLookup => this.extensionsLookup;

		#region GetHashCode, Equals

		public bool Equals(CertificateEntry other)
		{
			return (((exmrs?)this.CertificateType) ?? default).Equals(other.CertificateType)
			       && (((dzieq<byte>?)this.SubjectPublicKeyInfo) ?? default).Equals(other.SubjectPublicKeyInfo)
			       && (((dzieq<byte>?)this.CertData) ?? default).Equals(other.CertData)
			       && (((dzieq<vdxbb>?)this.Extensions) ?? default).Equals(other.Extensions);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(null, obj) == false && obj is CertificateEntry && this.Equals((CertificateEntry)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (((exmrs?)this.CertificateType) ?? default).GetHashCode();
				hashCode = (hashCode * 397) ^ (((dzieq<byte>?)this.SubjectPublicKeyInfo) ?? default).GetHashCode();
				hashCode = (hashCode * 397) ^ (((dzieq<byte>?)this.CertData) ?? default).GetHashCode();
				hashCode = (hashCode * 397) ^ (((dzieq<vdxbb>?)this.Extensions) ?? default).GetHashCode();
				return hashCode;
			}
		}

		public override string ToString()
		{
			return qdbpj.szvdz(this, new yddbw()).ToString();
		}
		#endregion

		public System.Collections.Generic.IEnumerable<vdxbb> rixbd(hvxvq p0) => this.ExtensionsLookup.rixbd(p0);

		public int pzont() => this.ExtensionsLookup.pzont();

		public bool lhcvv(hvxvq p0) => this.ExtensionsLookup.lhcvv(p0);
	}

}
