namespace Rebex.Net
{
	/// <summary>
	/// The result of a certificate verification.
	/// </summary>
	public enum TlsCertificateAcceptance
	{
		/// <summary>The certificate is accepted.</summary>
		Accept = 0,
		/// <summary>The certificate is bad.</summary>
		Bad,
		/// <summary>The certificate type is not supported.</summary>
		Unsupported,
		/// <summary>The certificate has been revoked.</summary>
		Revoked,
		/// <summary>The certificate has expired or is not yet valid.</summary>
		Expired,
		/// <summary>The certificate was issued by an unknown authority.</summary>
		UnknownAuthority,
		/// <summary>The certificate's common name does not match the server name.</summary>
		CommonNameMismatch,
		/// <summary>The server name is not known, so the certificate cannot be matched to it.</summary>
		UnknownServerName,
		/// <summary>The certificate is signed with an algorithm that is not supported.</summary>
		UnsupportedSignatureAlgorithm,
	}
}
