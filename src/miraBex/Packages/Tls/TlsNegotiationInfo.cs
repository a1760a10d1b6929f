/*
 * Bundles cipher suites, protocol, version and two flags for one TLS negotiation into one object;
 * the private setters mean each value is fixed once by the constructor and only read afterwards.
 */
using System;

namespace miraBex.Packages.Tls
{
	internal class TlsNegotiationInfo
	{
		/// <summary>
		/// Copies each argument into its matching property as given, with no checks.
		/// </summary>
		public TlsNegotiationInfo(Rebex.Net.TlsCipherSuite allowedSuites, Rebex.Net.TlsProtocol protocol, Rebex.Net.TlsVersion version, bool secureRenegotiationEnabled, bool tls12ClientHelloExists)
		{
			this.AllowedSuites = allowedSuites;
			this.Protocol = protocol;
			this.Version = version;
			this.SecureRenegotiationEnabled = secureRenegotiationEnabled;
			this.Tls12ClientHelloExists = tls12ClientHelloExists;
		}

		public Rebex.Net.TlsCipherSuite AllowedSuites { get; private set; }

		public Rebex.Net.TlsProtocol Protocol { get; private set; }

		public Rebex.Net.TlsVersion Version { get; private set; }

		public bool SecureRenegotiationEnabled { get; private set; }

		public bool Tls12ClientHelloExists { get; private set; }
	}
}
