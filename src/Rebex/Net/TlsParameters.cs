using System;

namespace Rebex.Net
{
	/// <summary>
	/// The parameters of a TLS/SSL negotiation: enabled versions and cipher suites, the side, the
	/// server name and the options.
	/// </summary>
	public class TlsParameters : ICloneable
	{
		private TlsVersion _version = TlsVersion.TLS12 | TlsVersion.TLS13;
		private TlsCipherSuite _allowedSuites = TlsCipherSuite.Secure;
		private TlsConnectionEnd _entity = TlsConnectionEnd.Client;
		private TlsOptions _options = TlsOptions.None;
		private string _commonName;
		private string[] _applicationLayerProtocols;

		/// <summary>
		/// True when the task-based cores (with the TLS 1.3 engine) are preferred to the classic one.
		/// </summary>
		internal bool hutfm = true;

		/// <summary>
		/// Creates parameters with the default settings.
		/// </summary>
		public TlsParameters()
		{
		}

		/// <summary>
		/// Gets or sets the enabled protocol versions.
		/// </summary>
		public TlsVersion Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// Gets or sets the allowed TLS 1.2 and older cipher suites.
		/// </summary>
		public TlsCipherSuite AllowedSuites
		{
			get { return _allowedSuites; }
			set { _allowedSuites = value; }
		}

		/// <summary>
		/// Gets or sets the side of the connection.
		/// </summary>
		public TlsConnectionEnd Entity
		{
			get { return _entity; }
			set { _entity = value; }
		}

		/// <summary>
		/// Gets or sets the options.
		/// </summary>
		public TlsOptions Options
		{
			get { return _options; }
			set { _options = value; }
		}

		/// <summary>
		/// Gets or sets the server name, which is sent to the server and checked against its certificate.
		/// </summary>
		public string CommonName
		{
			get { return _commonName; }
			set { _commonName = value; }
		}

		/// <summary>
		/// Sets the application layer protocols (ALPN) offered to the peer.
		/// </summary>
		public void SetApplicationLayerProtocols(params string[] protocols)
		{
			_applicationLayerProtocols = protocols;
		}

		/// <summary>
		/// Gets the application layer protocols (ALPN) offered to the peer, or null.
		/// </summary>
		public string[] GetApplicationLayerProtocols()
		{
			return _applicationLayerProtocols;
		}

		/// <summary>
		/// The enabled versions.
		/// </summary>
		internal TlsVersion jyvig()
		{
			return _version;
		}

		/// <summary>
		/// A short description of the enabled versions, for logs.
		/// </summary>
		internal string iejim()
		{
			string text = _version == TlsVersion.None ? "TLS/SSL" : _version.ToString().Replace("TLS1", "TLS 1.").Replace("SSL30", "SSL 3.0");
			return text;
		}

		/// <summary>
		/// Creates a copy of these parameters.
		/// </summary>
		public TlsParameters Clone()
		{
			return (TlsParameters)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
