using System;
using System.ComponentModel;
using System.Net;

namespace Rebex.Net
{
	/// <summary>
	/// FTP proxy settings. Can be used to connect to FTP servers from behind a firewall.
	/// </summary>
	[Serializable]
	public partial class FtpProxy : Proxy
	{
		#region Private Fields

		/// <remarks/>
		[NonSerialized]
		FtpProxyType type;

		/// <remarks/>
		[NonSerialized]
		FtpProxyAuthentication authenticationMethod;

		#endregion

		#region ToString

		/// <summary>
		/// Get the proxy info.
		/// </summary>
		public override string ToString()
		{
			// Switches on the FTP-level type because the four FTP-command types all share the base
			// type None, so only this field tells them apart.
			switch (type)
			{
				case FtpProxyType.FtpDoubleLogin: return string.Format("FTP DOUBLE LOGIN {0}:{1}", this.Host, this.Port);
				case FtpProxyType.FtpOpen: return string.Format("FTP OPEN {0}:{1}", this.Host, this.Port);
				case FtpProxyType.FtpSite: return string.Format("FTP SITE {0}:{1}", this.Host, this.Port);
				case FtpProxyType.FtpUser: return string.Format("FTP USER {0}:{1}", this.Host, this.Port);
				case FtpProxyType.HttpConnect: return string.Format("HTTP CONNECT {0}:{1}", this.Host, this.Port);
				case FtpProxyType.Socks4: return string.Format("SOCKS4 {0}:{1}", this.Host, this.Port);
				case FtpProxyType.Socks4a: return string.Format("SOCKS4A {0}:{1}", this.Host, this.Port);
				case FtpProxyType.Socks5: return string.Format("SOCKS5 {0}:{1}", this.Host, this.Port);
				case FtpProxyType.None: return "none";
			}

			// Reached for any value the switch does not list, such as one restored by
			// OnAfterDeserialize, which skips the setter's range check.
			return string.Format("UNKNOWN {0}:{1}", this.Host, this.Port);
		}

		#endregion

		#region Clone

		/// <summary>
		/// Creates new object that is a copy of the current instance.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override Proxy Clone()
		{
			FtpProxy clone = (FtpProxy)base.Clone();
			// Copied through the setters rather than the fields, so the clone's base type and
			// authentication are recomputed from the FTP-level values.
			clone.ProxyType = this.ProxyType;
			clone.AuthenticationMethod = this.AuthenticationMethod;
			return clone;
		}

		/// <summary>
		/// Creates an empty instance of this class to be used when cloning the object.
		/// </summary>
		/// <returns>An empty instance of this class.</returns>
		protected override Proxy CreateClone()
		{
			return new FtpProxy();
		}

		#endregion

		#region ProxyType

		/// <summary>
		/// Gets or sets the type of the proxy used to connect to the FTP server.
		/// </summary>
		public FtpProxyType ProxyType
		{
			get { return this.type; }
			set
			{
				// Undefined numeric values are rejected before anything is stored, so a failed set
				// leaves both this field and the base type unchanged.
				if (!Enum.IsDefined(typeof(FtpProxyType), value))
					throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Argument is out of range of valid values.");

				type = value;
				// The base only knows the tunnelling types; FtpDoubleLogin, FtpOpen, FtpSite and
				// FtpUser become None there.
				base.ProxyType = ConvertProxyType(type);
			}
		}

		/// <summary>
		/// Gets or sets the authentication method used to connect to the proxy server.
		/// </summary>
		public FtpProxyAuthentication AuthenticationMethod
		{
			get { return authenticationMethod; }
			set
			{
				if (!Enum.IsDefined(typeof(FtpProxyAuthentication), value))
					throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Argument is out of range of valid values.");

				authenticationMethod = value;
				// A plain enum cast keeps the number, so each FtpProxyAuthentication member must
				// have the same value as its ProxyAuthentication counterpart.
				base.AuthenticationMethod = (ProxyAuthentication)authenticationMethod;
			}
		}
		#endregion

		#region ConvertProxyType

		/// <summary>
		/// Any type without a base counterpart, including the four FTP-command types, yields None.
		/// </summary>
		private static ProxyType ConvertProxyType(FtpProxyType proxyType)
		{
			switch (proxyType)
			{
				case FtpProxyType.None:
					return Rebex.Net.ProxyType.None;
				case FtpProxyType.Socks4:
					return Rebex.Net.ProxyType.Socks4;
				case FtpProxyType.Socks4a:
					return Rebex.Net.ProxyType.Socks4a;
				case FtpProxyType.Socks5:
					return Rebex.Net.ProxyType.Socks5;
				case FtpProxyType.HttpConnect:
					return Rebex.Net.ProxyType.HttpConnect;
				default:
					return Rebex.Net.ProxyType.None;
			}
		}
		#endregion

		#region GetProxyAddress

		/// <summary>
		/// Gets the address of the proxy server.
		/// </summary>
		/// <returns>The proxy address or <c>null</c> if no proxy is used.</returns>
		protected override Uri GetProxyAddress()
		{
			switch (this.type)
			{
				case FtpProxyType.None:
					return null;
				case FtpProxyType.Socks4:
					return base.GetProxyAddress(this.Host, this.Port, "socks4");
				case FtpProxyType.Socks4a:
					return base.GetProxyAddress(this.Host, this.Port, "socks4a");
				case FtpProxyType.Socks5:
					return base.GetProxyAddress(this.Host, this.Port, "socks5");
				case FtpProxyType.HttpConnect:
					return base.GetProxyAddress(this.Host, this.Port, "http");
				// FTP-command proxy types are addressed with the ftp scheme.
				default:
					return base.GetProxyAddress(this.Host, this.Port, "ftp");
			}
		}

		#endregion

		#region IsBypassed

		/// <summary>
		/// Determines whether the host is bypassed by the proxy server.
		/// </summary>
		/// <param name="hostName">The host names.</param>
		/// <param name="port">The port of the host.</param>
		/// <returns><c>True</c> if the host is not using the proxy; otherwise, <c>false</c>.</returns>
		public override bool IsBypassed(string hostName, int port)
		{
			// Builds the address with the ftp scheme whatever the proxy type, so bypass rules are
			// matched against an ftp address of the target host and port.
			Uri address = this.GetProxyAddress(hostName, port, "ftp");
			return this.IsBypassed(address);
		}
		#endregion


		#region internal members

		internal bool RequiresPassive { get { return ProxyType == FtpProxyType.HttpConnect; } }

		internal bool RequiresOpeningCommand
		{
			// True only for HTTP CONNECT proxies.
			get { return this.type == FtpProxyType.HttpConnect; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		public FtpProxy() :
			base()
		{
			// The default port is the FTP control port, 21, whatever type is chosen later.
			this.Port = 21;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		/// <param name="proxyType">Type of the proxy.</param>
		/// <param name="host">Host address.</param>
		/// <param name="port">Port.</param>
		public FtpProxy(FtpProxyType proxyType, string host, int port) : base(ConvertProxyType(proxyType), host, port)
		{
			// The base constructor only received the converted type; this stores the FTP-level
			// type and validates it, throwing for an undefined value after the base has already
			// run.
			this.ProxyType = proxyType;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		/// <param name="proxyType">Type of the proxy.</param>
		/// <param name="host">Host address.</param>
		/// <param name="port">Port.</param>
		/// <param name="username">Username.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This constructor has been deprecated. Please use FtpProxy() constructor and set the properties instead.", false)]
		public FtpProxy(FtpProxyType proxyType, string host, int port, string username) : base(ConvertProxyType(proxyType), host, port, username)
		{
			this.ProxyType = proxyType;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		/// <param name="proxyType">Type of the proxy.</param>
		/// <param name="host">Host address.</param>
		/// <param name="port">Port.</param>
		/// <param name="credentials">Credentials.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This constructor has been deprecated. Please use FtpProxy() constructor and set the properties instead.", false)]
		public FtpProxy(FtpProxyType proxyType, string host, int port, NetworkCredential credentials) : base(ConvertProxyType(proxyType), ProxyAuthentication.Basic, host, port, credentials)
		{
			this.ProxyType = proxyType;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		/// <param name="proxyType">Type of the proxy.</param>
		/// <param name="host">Host address.</param>
		/// <param name="port">Port.</param>
		/// <param name="bypassOnLocal">Bypass list containing all local host addresses.</param>
		/// <param name="credentials">Credentials.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This constructor has been deprecated. Please use FtpProxy() constructor and set the properties instead.", false)]
		public FtpProxy(FtpProxyType proxyType, string host, int port, bool bypassOnLocal, NetworkCredential credentials) : base(ConvertProxyType(proxyType), ProxyAuthentication.Basic, host, port, bypassOnLocal, credentials)
		{
			this.ProxyType = proxyType;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		/// <param name="proxyType">Type of the proxy.</param>
		/// <param name="host">Host address.</param>
		/// <param name="port">Port.</param>
		/// <param name="authenticationMethod">Type of authentication used by the proxy.</param>
		/// <param name="bypassOnLocal">Bypass list containing all local host addresses.</param>
		/// <param name="credentials">Credentials.</param>
		[Obsolete("This constructor has been deprecated. Please use FtpProxy() constructor and set the properties instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public
		FtpProxy(FtpProxyType proxyType, FtpProxyAuthentication authenticationMethod, string host, int port, bool bypassOnLocal, NetworkCredential credentials)
			: base(ConvertProxyType(proxyType), (ProxyAuthentication)authenticationMethod, host, port, bypassOnLocal, credentials)
		{
			this.ProxyType = proxyType;
			// Set after ProxyType; both setters refresh the values already passed to the base
			// constructor.
			this.AuthenticationMethod = authenticationMethod;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpProxy"/> class.
		/// </summary>
		/// <param name="proxyType">Type of the proxy.</param>
		/// <param name="host">Host address.</param>
		/// <param name="port">Port.</param>
		/// <param name="bypassOnLocal">Bypass list containing all local host addresses.</param>
		/// <param name="bypassList">Bypass list containing all domains that will not use the proxy.</param>
		/// <param name="credentials">Credentials.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This constructor has been deprecated. Please use FtpProxy() constructor and set the properties instead.", false)]
		public FtpProxy(FtpProxyType proxyType, string host, int port, bool bypassOnLocal, string[] bypassList, NetworkCredential credentials) : base(ConvertProxyType(proxyType), ProxyAuthentication.Basic, host, port, bypassOnLocal, bypassList, credentials)
		{
			this.ProxyType = proxyType;
		}

		#endregion

		#region CreateSocket

		internal ISocket CreateSocket(PortRange portRange, ILogWriter log)
		{
			// Works on a clone so the port range and log writer given here never change this
			// instance.
			Proxy clone = this.Clone();
			clone.LocalPortRange = portRange;
			clone.LogWriter = log;
			return ((ISocketFactory)clone).CreateSocket();
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Called by the runtime serializer before serialization begins.
		/// </summary>
		/// <param name="s">The serialization settings.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		internal override void OnBeforeSerialize(SerializationContext s)
		{
			base.OnBeforeSerialize(s);
			// The two FTP-level fields are NonSerialized and travel only under these keys;
			// renaming a key stops saved settings from loading them.
			s.SetValue("ftpType", type);
			s.SetValue("ftpAuthentication", authenticationMethod);
		}

		/// <summary>
		/// Called by the runtime serializer after deserialization is finished.
		/// </summary>
		/// <param name="s">The serialization settings.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void OnAfterDeserialize(SerializationContext s)
		{
			base.OnAfterDeserialize(s);
			// Assigns the fields directly, skipping the setters' range check and their update of
			// the base values.
			this.type = s.GetValue<FtpProxyType>("ftpType");
			this.authenticationMethod = s.GetValue<FtpProxyAuthentication>("ftpAuthentication");
		}

		#endregion
	}
}
