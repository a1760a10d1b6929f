using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// A SOCKS5 proxy server: listens on an endpoint and runs a <see cref="SocksServerSession"/> for each client.
	/// </summary>
	public class SocksServer : IDisposable
	{
		private static int lastId;

		private readonly Socket listener;
		private readonly vujbm logger;
		private readonly ConcurrentDictionary<SocksServerSession, bool> sessions = new ConcurrentDictionary<SocksServerSession, bool>();

		/// <summary>
		/// Initializes a server for the endpoint (port 0 takes a free port) with the configuration.
		/// </summary>
		public SocksServer(IPEndPoint localEndPoint, SocksServerConfiguration configuration)
		{
			if (localEndPoint == null)
				throw new ArgumentNullException("localEndPoint");
			if (configuration == null)
				throw new ArgumentNullException("configuration");

			this.Configuration = configuration;
			this.Id = Interlocked.Increment(ref lastId);
			this.logger = new xzccw(typeof(SocksServer), this.Id, configuration.Logger);
			this.listener = new Socket(localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			this.listener.Bind(localEndPoint);
		}

		/// <summary>Gets the configuration the sessions read.</summary>
		public SocksServerConfiguration Configuration { get; private set; }

		/// <summary>Gets the server's id, shown in the log.</summary>
		public int Id { get; private set; }

		/// <summary>Gets the endpoint the server listens on.</summary>
		public EndPoint LocalEndPoint
		{
			get { return this.listener.LocalEndPoint; }
		}

		/// <summary>
		/// Starts listening and accepting clients.
		/// </summary>
		public void Start()
		{
			this.listener.Listen(100);
			this.logger.zrwmq(LogLevel.Info, LogMessageTypes.LogTypeSocksServer, "SOCKS server #{0} listening on {1}.", this.Id, this.LocalEndPoint);
			Task.Run(AcceptClients);
		}

		/// <summary>
		/// Stops listening and ends the sessions.
		/// </summary>
		public void Dispose()
		{
			this.listener.Dispose();
			foreach (SocksServerSession session in this.sessions.Keys)
				session.Dispose();
		}

		private async Task AcceptClients()
		{
			while (true)
			{
				Socket client;
				try
				{
					client = await this.listener.AcceptAsync().ConfigureAwait(false);
				}
				catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
				{
					// Dispose closed the listener
					return;
				}
				Task session = RunSession(new SocksServerSession(client, this));
			}
		}

		private async Task RunSession(SocksServerSession session)
		{
			this.sessions[session] = true;
			try
			{
				await session.ProtocolDataLoop().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				this.logger.zrwmq(LogLevel.Info, LogMessageTypes.LogTypeSocksServer, "SOCKS5 session #{0} failed: {1}", session.SessionId, ex.Message);
			}
			finally
			{
				this.sessions.TryRemove(session, out bool removed);
				session.Dispose();
			}
		}
	}
}
