namespace Rebex.Net
{
	/// <summary>
	/// A session that lets its users validate the server certificate of a TLS/SSL connection.
	/// </summary>
	internal interface ICertificateEventSource
	{
		void RaiseCertificateReceived(SslCertificateValidationEventArgs e);
	}
}
