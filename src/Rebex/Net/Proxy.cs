using System;
using System.Net;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Rebex.Net
{
	/// <summary>
	/// Proxy settings: the kind of proxy (none, SOCKS4, SOCKS4a, SOCKS5 or HTTP CONNECT), where it is and how to
	/// log in to it. As a socket factory it makes <see cref="ProxySocket"/>s that connect through it.
	/// </summary>
	[Serializable]
	public class Proxy : IWebProxy, ISocketFactory
	{
		private ProxyType proxyType;
		private ProxyAuthentication authenticationMethod;
		private string host;
		private int port = 1080;
		private string userName;
		private string password;
		private bool bypassOnLocal;
		private string[] bypassList;
		private PortRange localPortRange = PortRange.Any;
		private SerializationContext serializationContext;

		[NonSerialized]
		private ILogWriter logWriter;

		/// <summary>
		/// Initializes a new instance that connects directly.
		/// </summary>
		public Proxy()
		{
		}

		/// <summary>
		/// Initializes a new instance with the specified type, host and port.
		/// </summary>
		public Proxy(ProxyType proxyType, string host, int port)
		{
			ProxyType = proxyType;
			Host = host;
			Port = port;
		}

		/// <summary>
		/// Initializes a new instance with the specified type, host, port and user name.
		/// </summary>
		public Proxy(ProxyType proxyType, string host, int port, string userName)
			: this(proxyType, host, port)
		{
			UserName = userName;
		}

		/// <summary>
		/// Initializes a new instance with the specified type, authentication, host, port and credentials.
		/// </summary>
		public Proxy(ProxyType proxyType, ProxyAuthentication authenticationMethod, string host, int port, NetworkCredential credentials)
			: this(proxyType, authenticationMethod, host, port, false, null, credentials)
		{
		}

		/// <summary>
		/// Initializes a new instance that also bypasses local addresses when asked.
		/// </summary>
		public Proxy(ProxyType proxyType, ProxyAuthentication authenticationMethod, string host, int port, bool bypassOnLocal, NetworkCredential credentials)
			: this(proxyType, authenticationMethod, host, port, bypassOnLocal, null, credentials)
		{
		}

		/// <summary>
		/// Initializes a new instance with a list of bypassed hosts (regular expressions).
		/// </summary>
		public Proxy(ProxyType proxyType, ProxyAuthentication authenticationMethod, string host, int port, bool bypassOnLocal, string[] bypassList, NetworkCredential credentials)
			: this(proxyType, host, port)
		{
			AuthenticationMethod = authenticationMethod;
			BypassProxyOnLocal = bypassOnLocal;
			BypassList = bypassList;
			Credentials = credentials;
		}

		/// <summary>Gets or sets the type of the proxy.</summary>
		public ProxyType ProxyType
		{
			get { return proxyType; }
			set { proxyType = value; }
		}

		/// <summary>Gets or sets the authentication method used with an HTTP proxy.</summary>
		public ProxyAuthentication AuthenticationMethod
		{
			get { return authenticationMethod; }
			set { authenticationMethod = value; }
		}

		/// <summary>Gets or sets the host name or address of the proxy.</summary>
		public string Host
		{
			get { return host; }
			set { host = value; }
		}

		/// <summary>Gets or sets the port of the proxy.</summary>
		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		/// <summary>Gets or sets the user name for the proxy (the SOCKS4 user id).</summary>
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>Gets or sets the password for the proxy.</summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary>Gets or sets the user name and password as credentials.</summary>
		public ICredentials Credentials
		{
			get { return new NetworkCredential(userName, password); }
			set
			{
				NetworkCredential credential = value as NetworkCredential;
				userName = credential != null ? credential.UserName : null;
				password = credential != null ? credential.Password : null;
			}
		}

		/// <summary>Gets or sets whether local addresses are reached directly.</summary>
		public bool BypassProxyOnLocal
		{
			get { return bypassOnLocal; }
			set { bypassOnLocal = value; }
		}

		/// <summary>Gets or sets the regular expressions of the hosts reached directly.</summary>
		public string[] BypassList
		{
			get { return bypassList; }
			set { bypassList = value; }
		}

		/// <summary>Gets or sets the local ports a listening socket may bind to.</summary>
		public PortRange LocalPortRange
		{
			get { return localPortRange; }
			set { localPortRange = value ?? PortRange.Any; }
		}

		/// <summary>Gets or sets the log writer.</summary>
		public ILogWriter LogWriter
		{
			get { return logWriter; }
			set { logWriter = value; }
		}

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		public virtual Proxy Clone()
		{
			Proxy clone = CreateClone();
			clone.proxyType = proxyType;
			clone.authenticationMethod = authenticationMethod;
			clone.host = host;
			clone.port = port;
			clone.userName = userName;
			clone.password = password;
			clone.bypassOnLocal = bypassOnLocal;
			clone.bypassList = bypassList;
			clone.localPortRange = localPortRange;
			clone.logWriter = logWriter;
			return clone;
		}

		/// <summary>
		/// Creates an empty instance of this class to be used when cloning the object.
		/// </summary>
		protected virtual Proxy CreateClone()
		{
			return new Proxy();
		}

		/// <summary>
		/// Gets the address of the proxy, or null when no proxy is used.
		/// </summary>
		protected virtual Uri GetProxyAddress()
		{
			switch (proxyType)
			{
				case ProxyType.Socks4: return GetProxyAddress(host, port, "socks4");
				case ProxyType.Socks4a: return GetProxyAddress(host, port, "socks4a");
				case ProxyType.Socks5: return GetProxyAddress(host, port, "socks5");
				case ProxyType.HttpConnect: return GetProxyAddress(host, port, "http");
				default: return null;
			}
		}

		/// <summary>
		/// Builds the address of a host with the given scheme.
		/// </summary>
		protected Uri GetProxyAddress(string host, int port, string scheme)
		{
			return new UriBuilder(scheme, host, port).Uri;
		}

		/// <summary>
		/// Gets the proxy to use for the destination; the destination itself when it is reached directly.
		/// </summary>
		public Uri GetProxy(Uri destination)
		{
			return IsBypassed(destination) ? destination : GetProxyAddress();
		}

		/// <summary>
		/// Determines whether the host is reached directly.
		/// </summary>
		public virtual bool IsBypassed(string hostName, int port)
		{
			return IsBypassed(GetProxyAddress(hostName, port, "http"));
		}

		/// <summary>
		/// Determines whether the address is reached directly.
		/// </summary>
		public bool IsBypassed(Uri host)
		{
			if (proxyType == ProxyType.None)
				return true;
			if (bypassOnLocal && (host.IsLoopback || host.Host.IndexOf('.') < 0))
				return true;
			if (bypassList != null)
			{
				foreach (string pattern in bypassList)
				{
					if (Regex.IsMatch(host.Host, pattern, RegexOptions.IgnoreCase))
						return true;
				}
			}
			return false;
		}

		ISocket ISocketFactory.CreateSocket()
		{
			return new ProxySocket(this);
		}

		/// <summary>
		/// Gets the proxy info.
		/// </summary>
		public override string ToString()
		{
			Uri address = GetProxyAddress();
			return address == null ? "none" : address.ToString();
		}

		/// <summary>
		/// Called before the object is serialized; subclasses save what their non-serialized fields hold.
		/// </summary>
		internal virtual void OnBeforeSerialize(SerializationContext s)
		{
		}

		/// <summary>
		/// Called after the object is deserialized; subclasses restore what they saved.
		/// </summary>
		internal virtual void OnAfterDeserialize(SerializationContext s)
		{
		}

		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			serializationContext = new SerializationContext();
			OnBeforeSerialize(serializationContext);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			if (serializationContext != null)
				OnAfterDeserialize(serializationContext);
		}
	}
}
