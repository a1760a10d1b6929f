using System;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// The base of the settings of sessions that can use TLS/SSL: how the server's certificate is
	/// checked.
	/// </summary>
	[Serializable]
	public class SslSettings
	{
		/// <summary>
		/// Gets or sets the options used to validate the server's certificate.
		/// </summary>
		public ValidationOptions SslServerCertificateValidationOptions { get; set; }

		/// <summary>
		/// Gets or sets whether any server certificate is accepted without validation.
		/// </summary>
		public bool SslAcceptAllCertificates { get; set; }

		/// <summary>
		/// Gets or sets the verifier of the server's certificate.
		/// </summary>
		public ICertificateVerifier SslServerCertificateVerifier { get; set; } = CertificateVerifier.Default;

		/// <summary>
		/// Gets or sets whether the server certificate's key usage must allow its use in TLS.
		/// </summary>
		public bool SslStrictKeyUsageValidation { get; set; }
	}
}
