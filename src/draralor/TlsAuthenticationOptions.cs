using Rebex.Security.Certificates;

namespace draralor
{
	internal class TlsAuthenticationOptions
	{
		/// <summary>
		/// The server name.
		/// </summary>
		public string ServerName { get; private set; }

		/// <summary>
		/// Sequence of application protocols to negotiate.
		/// </summary>
		public dzieq<string> ApplicationProtocols { get; private set; }

		/// <summary>
		/// The value indicating if a certificate is required.
		/// </summary>
		public bool IsCertificateRequired { get; private set; }

		/// <summary>
		/// Certificates to use; defaults to the server certificates passed to the constructor.
		/// </summary>
		public dzieq<CertificateChain> Certificates { get; private set; }

		/// <summary>
		/// Settable, unlike the server fields, so it can be filled in later.
		/// </summary>
		public dzieq<CertificateChain> ClientCertificates { get; set; }

		public string SelectedProtocol { get; set; }

		/// <summary>
		/// Starts with the empty certificate set pklaw; SetCertificates can replace it.
		/// </summary>
		public TlsAuthenticationOptions (
			string serverName,
			dzieq<string> applicationProtocols,
			bool isCertificateRequired
		) : this (
					serverName,
					applicationProtocols,
					dzieq<CertificateChain>.pklaw,
					isCertificateRequired)
		{
		}

		public TlsAuthenticationOptions (
			string serverName,
			dzieq<string> applicationProtocols,
			dzieq<CertificateChain> defaultServerCertificates,
			bool isCertificateRequired
		)
		{
			this.ServerName = serverName;
			this.ApplicationProtocols = applicationProtocols;
			this.IsCertificateRequired = isCertificateRequired;
			// Certificates start as the defaults until SetCertificates replaces them.
			this.Certificates = defaultServerCertificates;
		}

		/// <summary>
		/// Replaces the whole set; a null value is stored as given.
		/// </summary>
		public void SetCertificates (
			dzieq<CertificateChain> certificates
		) => this.Certificates = certificates;
	}
}
