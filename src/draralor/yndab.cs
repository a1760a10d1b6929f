using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// TlsSocket's TLS 1.3 core: it runs engine B under the socket. Negotiating builds the data
	/// flow graph (the entry-node factory in shxkd, meoww) over the transport and starts the
	/// client or server handshake (TlsParameters.Entity) with the settings taken from TlsParameters (the three TLS 1.3 suites, the
	/// enabled groups and signature schemes, the server name, ALPN); data then goes through the
	/// graph's writer and reader, and Cipher, Session and the chains come from what the handshake
	/// learned (wopvz).
	/// </summary>
	internal class yndab : hrrfj
	{
		private static readonly mnahm[] Suites = new mnahm[]
		{
			mnahm.TLS_AES_128_GCM_SHA256,
			mnahm.TLS_AES_256_GCM_SHA384,
			mnahm.TLS_CHACHA20_POLY1305_SHA256,
		};

		/// <summary>
		/// The elliptic-curve groups the key pair generator (qokde) makes key shares for: P-256,
		/// P-384, P-521, X25519. The finite-field groups with key material (qgaid) are offered
		/// too, without a first key share: a server that picks one asks for it (HelloRetryRequest).
		/// </summary>
		private static readonly hyeyu[] KeyShareGroups = new hyeyu[] { hyeyu.owcaa, hyeyu.dhpqj, hyeyu.lkeoh, hyeyu.ceivw };

		private static int lastChannelId;

		private readonly shxkd transport;

		private readonly vujbm log;

		private readonly wopvz connectionInfo = new kgvxj();

		private zhdiz graph;

		public yndab(shxkd transport, vujbm log)
			: base(transport == null ? null : transport.lnpqj)
		{
			this.transport = transport;
			this.log = log;
		}

		public override void wefdm()
		{
			knnvp().GetAwaiter().GetResult();
		}

		public override async Task knnvp()
		{
			TlsParameters parameters = cymqm ?? new TlsParameters();
			hyeyu[] groups = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(parameters.mnvrv(), group => System.Array.IndexOf(KeyShareGroups, group) >= 0 || qgaid.ptqnl(group)));
			njuhw handshakeSettings = new njuhw((dzieq<mnahm>)Suites, (dzieq<hyeyu>)groups, (dzieq<allxv>)parameters.naiee());
			handshakeSettings.tjqvr = (dzieq<fwocq>)parameters.lcanc();
			handshakeSettings.hpani = jjgzg.fxdua(parameters);
			// Key shares for the elliptic-curve groups go in the first ClientHello (jdclm.vhtzz).
			handshakeSettings.jsqnm = false;
			string serverName = zckgt ?? parameters.CommonName;
			if (!string.IsNullOrEmpty(serverName))
			{
				handshakeSettings.lommf = new rieji(serverName);
			}

			mskqc services = handshakeSettings.hgfja;
			services.btavt = jjgzg.fxdua(connectionInfo);
			// The peer's chain is checked by the verifier of the parameters, our own chain comes
			// from their request handler (a client) or from hsgnh (a server).
			TlsSocketCertificateHandler certificates = new TlsSocketCertificateHandler(transport.fxdaz, parameters);
			services.fjfig = jjgzg.fxdua<amrjj>(certificates);
			exokn role = parameters.Entity.frqst();
			if (role == exokn.rtjkj)
			{
				services.jpyxe = jjgzg.fxdua<dxcxy>(certificates);
				services.yubkr = jjgzg.fxdua<ygjac>(new ParametersCertificateProvider(parameters));
			}
			// The states read their services from the handshake settings (hgfja), the graph from the channel settings: the same set.
			dzgdv channelSettings = new dzgdv(role, services, new fwocq[] { fwocq.ynsxv }, new jjpoe(augnb, gbepr));

			int channelId = System.Threading.Interlocked.Increment(ref lastChannelId);
			graph = transport.laiql.uouut(transport.iwiuy, channelId, log, channelSettings);
			log.dzmko(LogLevel.Debug, "TLS", role == exokn.rtjkj ? "TLS 1.3: starting the server handshake." : "TLS 1.3: starting the client handshake.");
			Task handshake = graph.imqta.ogxou(handshakeSettings);
			// The handshake reads only when asked: each empty receive (waiting, xxrgv) drives the
			// next record in until the handshake has ended.
			while (!handshake.IsCompleted)
			{
				Task<int> receive = graph.mvnil.tvsof(pgztk.xxrgv);
				await Task.WhenAny(handshake, receive).ConfigureAwait(false);
			}
			await handshake.ConfigureAwait(false);
			await graph.imqta.egwis.ConfigureAwait(false);
			log.zrwmq(LogLevel.Info, "TLS", "TLS 1.3: connection secured with {0}.", kdcsy);
		}

		public override Task<int> hewyh(ArraySegment<byte> buffer)
		{
			return graph == null ? base.hewyh(buffer) : graph.tshpe.yvkux(buffer);
		}

		public override Task<int> qupvo(ArraySegment<byte> buffer)
		{
			return graph == null ? base.qupvo(buffer) : graph.mvnil.cfpiw(buffer);
		}

		public override TlsCipher kdcsy
		{
			get { return connectionInfo.cpwbp.guwmf(null); }
		}

		public override string ecshf
		{
			get { return connectionInfo.xcggw; }
		}

		public override CertificateChain aoymt
		{
			get { return connectionInfo.hhtlh.odmne(chains => chains.wvlrq.guwmf(null), () => null); }
		}

		public override CertificateChain sxnxn
		{
			get { return connectionInfo.hhtlh.odmne(chains => chains.jgcvp.guwmf(null), () => null); }
		}

		public override TlsSession mgtvg
		{
			get
			{
				hfpoe[] tickets = connectionInfo.ecjck.ifqbu();
				return tickets.Length == 0 ? null : new TlsSession(tickets[tickets.Length - 1]);
			}
		}

		public override bool whwil
		{
			get { return graph != null && connectionInfo.wbhqt; }
		}

		public override void Shutdown(SocketShutdown how)
		{
			esdfu().GetAwaiter().GetResult();
		}

		public override async Task esdfu()
		{
			if (graph == null)
			{
				await base.esdfu().ConfigureAwait(false);
				return;
			}
			// The shutdown sends close_notify and then waits for the peer's close_notify (or the end
			// of the stream): receives read it in, as they drive the handshake.
			Task shutdown = graph.tshpe.vuqgd();
			while (!shutdown.IsCompleted)
			{
				Task<int> receive = graph.mvnil.tvsof(pgztk.xxrgv);
				await Task.WhenAny(shutdown, receive).ConfigureAwait(false);
				if (receive.IsCompleted && (receive.Status != TaskStatus.RanToCompletion || receive.Result <= 0))
				{
					break;
				}
			}
			await shutdown.ConfigureAwait(false);
		}

		public override void Close()
		{
			yviyf().GetAwaiter().GetResult();
		}

		public override async Task yviyf()
		{
			zhdiz current = graph;
			graph = null;
			if (current != null)
			{
				await current.yviyf().ConfigureAwait(false);
			}
			await base.yviyf().ConfigureAwait(false);
		}
	}
}
