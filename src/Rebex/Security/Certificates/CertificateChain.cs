using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// A certificate chain: the leaf certificate first, then the certificates that issued it.
	/// </summary>
	public class CertificateChain : IEnumerable<Certificate>, IDisposable
	{
		private readonly List<Certificate> certificates = new List<Certificate>();

		public CertificateChain()
		{
		}

		public CertificateChain(params Certificate[] certificates)
		{
			this.certificates.AddRange(certificates);
		}

		public int Count
		{
			get { return certificates.Count; }
		}

		public Certificate this[int index]
		{
			get { return certificates[index]; }
		}

		public Certificate LeafCertificate
		{
			get { return certificates.Count > 0 ? certificates[0] : null; }
		}

		/// <summary>
		/// Gets the last certificate of the chain if it is self-signed, else null.
		/// </summary>
		public Certificate RootCertificate
		{
			get
			{
				if (certificates.Count == 0)
					return null;
				Certificate last = certificates[certificates.Count - 1];
				return last.aypfb ? last : null;
			}
		}

		public void Add(Certificate certificate)
		{
			if (certificate == null)
				throw new ArgumentNullException("certificate");
			certificates.Add(certificate);
		}

		internal CertificateChain cauwj()
		{
			return new CertificateChain(certificates.ToArray());
		}

		/// <summary>
		/// Releases the chain's list; the certificates may be shared with copies of the chain and stay usable.
		/// </summary>
		public void Dispose()
		{
			certificates.Clear();
		}

		/// <summary>
		/// Builds the chain of a certificate from the certificates the system knows.
		/// </summary>
		public static CertificateChain BuildFrom(Certificate certificate)
		{
			var chain = new CertificateChain(certificate);
			using (var x509 = new X509Chain())
			{
				x509.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				x509.Build(certificate.X509);
				for (int i = 1; i < x509.ChainElements.Count; i++)
					chain.Add(new Certificate(x509.ChainElements[i].Certificate));
			}
			return chain;
		}

		/// <summary>
		/// Validates the chain for use by the named server (null for no name check).
		/// </summary>
		public ValidationResult Validate(string serverName, ValidationOptions options)
		{
			if (certificates.Count == 0)
				throw new InvalidOperationException("The chain is empty.");

			using (var chain = new X509Chain())
			{
				X509ChainPolicy policy = chain.ChainPolicy;
				for (int i = 1; i < certificates.Count; i++)
					policy.ExtraStore.Add(certificates[i].X509);
				policy.RevocationMode = (options & ValidationOptions.SkipRevocationCheck) != 0 ? X509RevocationMode.NoCheck : X509RevocationMode.Online;
				policy.RevocationFlag = X509RevocationFlag.ExcludeRoot;

				chain.Build(certificates[0].X509);

				ValidationStatus status = ValidationStatus.Ok;
				int nativeError = 0;
				foreach (X509ChainStatus element in chain.ChainStatus)
				{
					status |= ToStatus(element.Status);
					if (nativeError == 0)
						nativeError = (int)element.Status;
				}

				if (serverName != null && !certificates[0].X509.MatchesHostname(serverName))
					status |= ValidationStatus.NameMismatch;

				if ((options & ValidationOptions.IgnoreTimeNotValid) != 0)
					status &= ~ValidationStatus.TimeNotValid;
				if ((options & ValidationOptions.AllowUnknownCa) != 0)
					status &= ~(ValidationStatus.UnknownCa | ValidationStatus.RootNotTrusted);
				if ((options & (ValidationOptions.IgnoreRevocationStatusUnknown | ValidationOptions.SkipRevocationCheck)) != 0)
					status &= ~ValidationStatus.RevocationStatusUnknown;
				if ((options & ValidationOptions.IgnoreWrongUsage) != 0)
					status &= ~ValidationStatus.UsageNotValid;
				if ((options & ValidationOptions.IgnoreCnNotMatch) != 0)
					status &= ~ValidationStatus.NameMismatch;

				return new ValidationResult(status == ValidationStatus.Ok, (long)status, status == ValidationStatus.Ok ? 0 : nativeError);
			}
		}

		private static ValidationStatus ToStatus(X509ChainStatusFlags flags)
		{
			ValidationStatus status = ValidationStatus.Ok;
			if ((flags & (X509ChainStatusFlags.NotTimeValid | X509ChainStatusFlags.NotTimeNested)) != 0)
				status |= ValidationStatus.TimeNotValid;
			if ((flags & X509ChainStatusFlags.Revoked) != 0)
				status |= ValidationStatus.Revoked;
			if ((flags & X509ChainStatusFlags.NotSignatureValid) != 0)
				status |= ValidationStatus.SignatureNotValid;
			if ((flags & (X509ChainStatusFlags.NotValidForUsage | X509ChainStatusFlags.InvalidExtension)) != 0)
				status |= ValidationStatus.UsageNotValid;
			if ((flags & X509ChainStatusFlags.UntrustedRoot) != 0)
				status |= ValidationStatus.RootNotTrusted;
			if ((flags & (X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation)) != 0)
				status |= ValidationStatus.RevocationStatusUnknown;
			if ((flags & X509ChainStatusFlags.PartialChain) != 0)
				status |= ValidationStatus.UnknownCa;
			if ((flags & (X509ChainStatusFlags.InvalidBasicConstraints | X509ChainStatusFlags.InvalidNameConstraints | X509ChainStatusFlags.InvalidPolicyConstraints | X509ChainStatusFlags.Cyclic)) != 0)
				status |= ValidationStatus.ChainNotValid;
			return status;
		}

		public IEnumerator<Certificate> GetEnumerator()
		{
			return certificates.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return certificates.GetEnumerator();
		}
	}
}
