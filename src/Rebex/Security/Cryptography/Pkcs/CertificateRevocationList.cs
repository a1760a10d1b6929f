using System;
using System.Security.Cryptography;
using draralor;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// A certificate revocation list (X.509 CertificateList): the signed list body, the signature algorithm and the signature.
	/// </summary>
	public class CertificateRevocationList : yxqtu
	{
		private xihtn list;
		private AlgorithmIdentifier signatureAlgorithm;
		private lumge signature;

		internal CertificateRevocationList()
		{
		}

		public DistinguishedName Issuer
		{
			get { return list.ugxac; }
		}

		public DateTime ThisUpdate
		{
			get { return list.pwzxu; }
		}

		public DateTime NextUpdate
		{
			get { return list.gfwbu; }
		}

		public RevokedCertificateCollection RevokedCertificates
		{
			get { return list.cyjee; }
		}

		/// <summary>
		/// Checks, once the list has been read, that it holds its three parts.
		/// </summary>
		internal void jwmzw()
		{
			if (list == null)
				throw new CryptographicException("TBSCertList not found in certificate revocation list.");
			if (signatureAlgorithm == null)
				throw new CryptographicException("Signature algorithm not found in certificate revocation list.");
			if (signature == null)
				throw new CryptographicException("Signature not found in certificate revocation list.");
		}

		void yxqtu.qprjn(qliey tag, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.xhsvy, tag, isConstructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool isConstructed, int index)
		{
			switch (index)
			{
				case 0:
					return list = new xihtn();
				case 1:
					return signatureAlgorithm = new AlgorithmIdentifier();
				case 2:
					return signature = new lumge();
			}
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.gftyv(qliey.xhsvy, new yxqtu[] { list, signatureAlgorithm, signature });
		}
	}
}
