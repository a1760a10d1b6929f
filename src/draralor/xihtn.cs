/*
 * Holds the body of a certificate revocation list: optional version, signature algorithm, issuer,
 * this and next update times, revoked entries and extensions. A reader calls qprjn for the
 * enclosing element, then rxaer for each child by position, and fills the empty object it gets
 * back; bzrvn then checks that the required parts arrived. Optional children move later positions
 * along, and indexOffset counts that shift. tofpd writes the present parts back in the same order
 * and leaves out absent or empty optional ones.
 */
using System;
using System.Collections;
using Rebex.IO;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	internal class xihtn : yxqtu
	{
		public AlgorithmIdentifier gubhx
		{
			get
			{
				return this.signatureAlgorithm;
			}
		}

		public DistinguishedName ugxac
		{
			get
			{
				return this.issuer.cilgl;
			}
		}

		public DateTime pwzxu
		{
			get
			{
				return this.thisUpdate.xgphn();
			}
		}

		public DateTime gfwbu
		{
			get
			{
				if (this.nextUpdate != null)
				{
					return this.nextUpdate.xgphn();
				}
				// Without a next update time, the value reported is one day after this update,
				// e.g. a thisUpdate at noon yields noon of the following day.
				return this.thisUpdate.xgphn().AddDays(1.0);
			}
		}

		public RevokedCertificateCollection cyjee
		{
			get
			{
				return this.revokedCertificates;
			}
		}

		public CertificateExtensionCollection honjk
		{
			get
			{
				return this.extensions;
			}
		}

		/// <summary>
		/// Version 1 and a next update time are always set here, so tofpd writes both.
		/// </summary>
		internal xihtn(Certificate authority, AlgorithmIdentifier signatureAlgorithm, DateTime thisUpdate, DateTime nextUpdate)
		{
			this.version = new dafis(1);
			this.signatureAlgorithm = signatureAlgorithm;
			this.issuer = new zpctn(authority.GetSubject());
			this.thisUpdate = new zeyew(thisUpdate);
			this.nextUpdate = new zeyew(nextUpdate);
		}

		internal xihtn()
		{
		}

		void yxqtu.qprjn(qliey p0, bool p1, int p2)
		{
			mmqvf.sbzcg(qliey.xhsvy, p0, p1);
			this.indexOffset = 0;
		}

		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			// A child reported as 65536 goes to the extension collection through a yidjr wrapper,
			// whatever its position.
			if (p2 == 65536)
			{
				return new yidjr(this.extensions, 0);
			}
			// Each position is mapped after subtracting the shift: with version and next update
			// present, position 4 minus 1 fills next update, and position 5 minus 2 reaches case 3
			// again, which then takes the revoked entries.
			switch (p2 - this.indexOffset)
			{
			case 0:
				if (this.indexOffset == 0 && p0 == qliey.ynxqy)
				{
					this.version = new dafis();
					this.indexOffset = 1;
					return this.version;
				}
				this.signatureAlgorithm = new AlgorithmIdentifier();
				return this.signatureAlgorithm;
			case 1:
				this.issuer = new zpctn();
				return this.issuer;
			case 2:
				this.thisUpdate = new zeyew();
				return this.thisUpdate;
			case 3:
				// Next update is optional, so it is recognised by its kind and taken only once;
				// raising the shift moves the revoked list one position later.
				if ((p0 == qliey.ahghh || p0 == qliey.zibhn) && this.nextUpdate == null)
				{
					this.nextUpdate = new zeyew();
					this.indexOffset++;
					return this.nextUpdate;
				}
				if (p0 == qliey.xhsvy)
				{
					this.revokedCertificates = new RevokedCertificateCollection();
					return this.revokedCertificates;
				}
				break;
			}
			return null;
		}

		void yxqtu.dgiwg(byte[] p0, int p1, int p2)
		{
		}

		void yxqtu.bzrvn()
		{
			if (this.signatureAlgorithm == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Signature not found in certificate.");
			}
			if (this.issuer == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Issuer algorithm not found in certificate.");
			}
			if (this.thisUpdate == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Update time not found in certificate.");
			}
		}

		void yxqtu.tofpd(gxcsx p0)
		{
			ArrayList arrayList = new ArrayList();
			if (this.version != null)
			{
				arrayList.Add(this.version);
			}
			arrayList.Add(this.signatureAlgorithm);
			arrayList.Add(this.issuer);
			arrayList.Add(this.thisUpdate);
			if (this.nextUpdate != null)
			{
				arrayList.Add(this.nextUpdate);
			}
			if (this.revokedCertificates.Count > 0)
			{
				arrayList.Add(this.revokedCertificates);
			}
			if (this.extensions.Count > 0)
			{
				arrayList.Add(new yidjr(this.extensions, 0));
			}
			p0.gftyv(qliey.xhsvy, arrayList);
		}

		private dafis version;

		private AlgorithmIdentifier signatureAlgorithm;

		private zpctn issuer;

		private zeyew thisUpdate;

		private zeyew nextUpdate;

		private int indexOffset;

		private RevokedCertificateCollection revokedCertificates = new RevokedCertificateCollection();

		private CertificateExtensionCollection extensions = new CertificateExtensionCollection();
	}
}
