using System;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// The data of the event that lets an application validate a server certificate.
	/// </summary>
	public class SslCertificateValidationEventArgs : EventArgs
	{
		private readonly TlsSocket _socket;
		private readonly string _serverName;
		private readonly CertificateChain _certificateChain;
		private TlsCertificateAcceptance? _result;

		internal SslCertificateValidationEventArgs(TlsSocket socket, string serverName, CertificateChain certificateChain)
		{
			_socket = socket;
			_serverName = serverName;
			_certificateChain = certificateChain;
		}

		/// <summary>
		/// Gets the server name the certificate should match.
		/// </summary>
		public string ServerName
		{
			get { return _serverName; }
		}

		/// <summary>
		/// Gets the certificate chain received from the server.
		/// </summary>
		public CertificateChain CertificateChain
		{
			get { return _certificateChain; }
		}

		/// <summary>
		/// Gets the options for the validation.
		/// </summary>
		public ValidationOptions Options { get; protected set; }

		/// <summary>
		/// Gets the decision, or null when no decision was made.
		/// </summary>
		protected TlsCertificateAcceptance? Result
		{
			get { return _result; }
		}

		/// <summary>
		/// Accepts the certificate.
		/// </summary>
		public void Accept()
		{
			_result = TlsCertificateAcceptance.Accept;
		}

		/// <summary>
		/// Rejects the certificate for the given reason.
		/// </summary>
		public void Reject(TlsCertificateAcceptance reason)
		{
			_result = reason;
		}
	}
}
