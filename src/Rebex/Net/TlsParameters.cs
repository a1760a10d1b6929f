using System;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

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
		private TlsCertificatePolicy _certificatePolicy = TlsCertificatePolicy.NoClientCertificate;

		/// <summary>
		/// True when the task-based cores (with the TLS 1.3 engine) are preferred to the classic one.
		/// </summary>
		internal bool hutfm = true;

		/// <summary>
		/// Set by TlsSocket when the peer asks for an older version: what the older-version core replays.
		/// </summary>
		internal draralor.szllv rtdjf;

		/// <summary>
		/// The key exchange groups that may be used (all by default).
		/// </summary>
		internal draralor.umqmw xkxmh = (draralor.umqmw)(-1L);

		/// <summary>
		/// The signature schemes that may be used (all by default).
		/// </summary>
		internal draralor.betkn qqhjk = (draralor.betkn)(-1L);

		/// <summary>
		/// Which part of the local certificate chain is sent.
		/// </summary>
		internal draralor.gbdld qqffq = draralor.gbdld.fjajx;

		/// <summary>
		/// The certificate chains (with private keys) a server chooses its certificate from.
		/// </summary>
		internal draralor.dzieq<CertificateChain> hsgnh = draralor.dzieq<CertificateChain>.pklaw;

		/// <summary>
		/// Told about each ClientHello a server receives, after the chains of hsgnh are offered.
		/// </summary>
		internal draralor.ygjac cdojg = new draralor.wpeuk();

		private DistinguishedName[] _acceptableAuthorities;
		private TlsSession _session;
		private ICertificateVerifier _certificateVerifier = Rebex.Net.CertificateVerifier.Default;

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
		/// Gets or sets the session to resume.
		/// </summary>
		public TlsSession Session
		{
			get { return _session; }
			set { _session = value; }
		}

		/// <summary>
		/// Gets or sets the certificate authorities a server tells the client it accepts.
		/// </summary>
		public DistinguishedName[] AcceptableAuthorities
		{
			get { return _acceptableAuthorities; }
			set { _acceptableAuthorities = value; }
		}

		/// <summary>
		/// Gets or sets the verifier that decides whether the peer's certificate chain is accepted.
		/// </summary>
		public ICertificateVerifier CertificateVerifier
		{
			get { return _certificateVerifier; }
			set { _certificateVerifier = value; }
		}

		public ICertificateRequestHandler CertificateRequestHandler { get; set; } = Rebex.Net.CertificateRequestHandler.NoCertificate;

		/// <summary>
		/// Gets or sets whether a server asks the client for a certificate.
		/// </summary>
		public TlsCertificatePolicy CertificatePolicy
		{
			get { return _certificatePolicy; }
			set { _certificatePolicy = value; }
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
		/// True when the elliptic curve can be used with the protocol on this platform (all the
		/// curves TLS 1.3 offers are available here).
		/// </summary>
		internal bool fyfrs(draralor.fbxws curve, TlsProtocol protocol)
		{
			switch (curve)
			{
				case draralor.fbxws.vljue:
				case draralor.fbxws.tgoke:
				case draralor.fbxws.mnxop:
				case draralor.fbxws.vyngf:
					return protocol >= TlsProtocol.TLS10;
				default:
					return false;
			}
		}

		/// <summary>
		/// True when signatures of the key algorithm (on the given curve) can be made and checked.
		/// </summary>
		internal bool hwrbp(AsymmetricKeyAlgorithmId algorithm, string curveOid)
		{
			switch (algorithm)
			{
				case AsymmetricKeyAlgorithmId.ECDsa:
					return curveOid == "1.2.840.10045.3.1.7" || curveOid == "1.3.132.0.34" || curveOid == "1.3.132.0.35";
				case AsymmetricKeyAlgorithmId.EdDsa:
					return curveOid == "1.3.101.112";
				default:
					return true;
			}
		}

		/// <summary>
		/// Receives the local certificate chains considered for the peer: they are the chains
		/// offered (hsgnh).
		/// </summary>
		internal void tgqyu(CertificateChain[] chains)
		{
			hsgnh = chains;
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
		/// The TLS 1.2-and-older suites in the order they are offered.
		/// </summary>
		internal TlsCipherSuite[] GetPreferredSuites()
		{
			return TlsCipher.GetSuites();
		}

		/// <summary>
		/// True when the version is enabled.
		/// </summary>
		internal bool IsEnabled(draralor.fwocq version, TlsProtocol connectionProtocol)
		{
			switch ((TlsProtocol)(int)version)
			{
				case TlsProtocol.TLS10: return (_version & TlsVersion.TLS10) != 0;
				case TlsProtocol.TLS11: return (_version & TlsVersion.TLS11) != 0;
				case TlsProtocol.TLS12: return (_version & TlsVersion.TLS12) != 0;
				case TlsProtocol.TLS13: return (_version & TlsVersion.TLS13) != 0;
				default: return false;
			}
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
