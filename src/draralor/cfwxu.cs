using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// The signed part of an X.509 certificate (TBSCertificate, RFC 5280 4.1): version [0], serial number, signature
	/// algorithm, issuer, validity, subject, public key, the unique identifiers [1] and [2] (skipped) and extensions [3].
	/// </summary>
	internal class cfwxu : yxqtu
	{
		private dafis version;
		private dafis serialNumber;
		private AlgorithmIdentifier signature;
		private zpctn issuer;
		private evtcm validity;
		private zpctn subject;
		private PublicKeyInfo publicKey;
		private CertificateExtensionCollection extensions = new CertificateExtensionCollection();

		public cfwxu()
		{
		}

		public cfwxu(DistinguishedName authority, byte[] serialNumber, DistinguishedName subject, PublicKeyInfo publicKey, AlgorithmIdentifier signatureAlgorithm, evtcm validity)
		{
			// v3, as extensions may be added
			version = new dafis(2);
			this.serialNumber = new dafis(serialNumber);
			signature = signatureAlgorithm;
			issuer = new zpctn(authority);
			this.validity = validity;
			this.subject = new zpctn(subject);
			this.publicKey = publicKey;
		}

		public CertificateExtensionCollection wkhmc
		{
			get { return extensions; }
		}

		public byte[] llljc
		{
			get { return serialNumber.Value; }
		}

		public DistinguishedName bmhor
		{
			get { return issuer.cilgl; }
		}

		public DistinguishedName mudkm
		{
			get { return subject.cilgl; }
		}

		public PublicKeyInfo olkih
		{
			get { return publicKey; }
		}

		public evtcm szggz
		{
			get { return validity; }
		}

		public AlgorithmIdentifier idfny
		{
			get { return signature; }
		}

		/// <summary>
		/// Gets the version: 1, 2 or 3.
		/// </summary>
		public int xbhcd()
		{
			return version == null ? 1 : version.ivhoe() + 1;
		}

		void yxqtu.qprjn(qliey tag, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.xhsvy, tag, isConstructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool isConstructed, int index)
		{
			switch (index)
			{
				case 0: return serialNumber = new dafis();
				case 1: return signature = new AlgorithmIdentifier();
				case 2: return issuer = new zpctn();
				case 3: return validity = new evtcm();
				case 4: return subject = new zpctn();
				case 5: return publicKey = new PublicKeyInfo();
				case mmqvf.ContextSpecificIndex: return new yidjr(version = new dafis(), 0);
				case mmqvf.ContextSpecificIndex + 3: return new yidjr(extensions, 3);
			}
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (serialNumber == null || signature == null || issuer == null || validity == null || subject == null || publicKey == null)
				throw new CryptographicException("Invalid TBSCertificate.");
		}

		/// <summary>
		/// Writes the fields without the SEQUENCE around them, which the caller adds.
		/// </summary>
		void yxqtu.tofpd(gxcsx writer)
		{
			if (version != null)
				writer.xywui(0, version);
			foreach (yxqtu field in new yxqtu[] { serialNumber, signature, issuer, validity, subject, publicKey })
				writer.kmhcy(field);
			if (extensions.Count > 0)
				writer.xywui(3, extensions);
		}
	}
}
