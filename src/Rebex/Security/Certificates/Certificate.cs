using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// An X.509 certificate, on .NET's <see cref="X509Certificate2"/>.
	/// </summary>
	public class Certificate : IDisposable
	{
		private readonly X509Certificate2 certificate;

		public Certificate(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			try
			{
				certificate = X509CertificateLoader.LoadCertificate(data);
			}
			catch (CryptographicException error)
			{
				throw new CertificateException("Invalid certificate data.", error);
			}
		}

		internal Certificate(X509Certificate2 certificate)
		{
			this.certificate = certificate;
		}

		internal X509Certificate2 X509
		{
			get { return certificate; }
		}

		public string Thumbprint
		{
			get { return certificate.Thumbprint; }
		}

		public DateTime GetEffectiveDate()
		{
			return certificate.NotBefore;
		}

		public DateTime GetExpirationDate()
		{
			return certificate.NotAfter;
		}

		public byte[] GetRawCertData()
		{
			return certificate.GetRawCertData();
		}

		public string GetSubjectName()
		{
			return GetSubject().ToString();
		}

		public DistinguishedName GetSubject()
		{
			return new DistinguishedName(certificate.SubjectName.RawData);
		}

		public DistinguishedName GetIssuer()
		{
			return new DistinguishedName(certificate.IssuerName.RawData);
		}

		/// <summary>
		/// Tells whether the certificate is self-signed (its own issuer), as a trust anchor is.
		/// </summary>
		internal bool aypfb
		{
			get { return certificate.SubjectName.RawData.AsSpan().SequenceEqual(certificate.IssuerName.RawData); }
		}

		public bool HasPrivateKey()
		{
			return certificate.HasPrivateKey;
		}

		internal PublicKeyInfo GetPublicKeyInfo()
		{
			var info = new PublicKeyInfo();
			draralor.mmqvf.dqtyf(info, certificate.PublicKey.ExportSubjectPublicKeyInfo());
			return info;
		}

		public KeyAlgorithm KeyAlgorithm
		{
			get { return KeyOids.GetKeyAlgorithm(certificate.PublicKey.Oid.Value); }
		}

		/// <summary>
		/// Gets the identifier of the public key algorithm.
		/// </summary>
		internal AlgorithmIdentifier zkcyf()
		{
			return GetPublicKeyInfo().Algorithm;
		}

		/// <summary>
		/// Gets the identifier of the signature algorithm.
		/// </summary>
		internal AlgorithmIdentifier ybdxm()
		{
			return new AlgorithmIdentifier((ObjectIdentifier)certificate.SignatureAlgorithm.Value);
		}

		public SignatureHashAlgorithm GetSignatureHashAlgorithm()
		{
			switch (certificate.SignatureAlgorithm.Value)
			{
				case "1.2.840.113549.1.1.4": return SignatureHashAlgorithm.MD5;
				case "1.2.840.113549.1.1.5":
				case "1.2.840.10045.4.1":
				case "1.2.840.10040.4.3": return SignatureHashAlgorithm.SHA1;
				case "1.2.840.113549.1.1.14":
				case "1.2.840.10045.4.3.1": return SignatureHashAlgorithm.SHA224;
				case "1.2.840.113549.1.1.11":
				case "1.2.840.10045.4.3.2":
				case "2.16.840.1.101.3.4.3.2": return SignatureHashAlgorithm.SHA256;
				case "1.2.840.113549.1.1.12":
				case "1.2.840.10045.4.3.3": return SignatureHashAlgorithm.SHA384;
				case "1.2.840.113549.1.1.13":
				case "1.2.840.10045.4.3.4": return SignatureHashAlgorithm.SHA512;
				default: return SignatureHashAlgorithm.Unsupported;
			}
		}

		public byte[] SignMessage(byte[] message, SignatureParameters parameters)
		{
			AsymmetricAlgorithm key = (AsymmetricAlgorithm)certificate.GetRSAPrivateKey() ?? (AsymmetricAlgorithm)certificate.GetECDsaPrivateKey() ?? certificate.GetDSAPrivateKey();
			if (key == null)
				throw new CryptographicException("The certificate has no private key.");
			using (var algorithm = new AsymmetricKeyAlgorithm())
			{
				algorithm.ImportKey(key);
				return algorithm.SignMessage(message, parameters);
			}
		}

		public bool VerifyMessage(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			using (var algorithm = new AsymmetricKeyAlgorithm())
			{
				algorithm.ImportKey(GetPublicKeyInfo());
				return algorithm.VerifyMessage(message, signature, parameters);
			}
		}

		public override string ToString()
		{
			return certificate.Subject;
		}

		public void Dispose()
		{
			certificate.Dispose();
		}
	}
}
