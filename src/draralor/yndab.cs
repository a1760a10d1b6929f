using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// TlsSocket's TLS 1.3 core: it runs engine B under the socket. Negotiating builds the TLS 1.3
	/// channel pfkty over the transport, whose data flow graph comes from the entry-node factory in
	/// shxkd (meoww) through this core (ucmdh), and starts the client or server handshake (TlsParameters.Entity) with the settings taken from TlsParameters (the three TLS 1.3 suites, the
	/// enabled groups and signature schemes, the server name, ALPN); data then goes through the
	/// channel, and Cipher, Session and the chains come from what the handshake
	/// learned (wopvz).
	/// </summary>
	internal class yndab : hrrfj, ucmdh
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

		private readonly shxkd transport;

		private readonly vujbm log;

		private readonly wopvz connectionInfo = new kgvxj();

		private pfkty channel;

		private zhdiz graph;

		public yndab(shxkd transport, vujbm log)
			: base(transport == null ? null : transport.lnpqj)
		{
			this.transport = transport;
			this.log = log;
			Transport = transport == null ? null : transport.iwiuy;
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
			// The ticket of an earlier connection (Parameters.Session) is offered for resumption.
			if (parameters.Session != null && parameters.Session.HasPskSessionTickets)
			{
				handshakeSettings.jtlkg = (dzieq<hfpoe>)new hfpoe[] { parameters.Session.PskSessionTicket.rfcmq() };
			}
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
			dzgdv channelSettings = new dzgdv(role, new jjpoe(augnb, gbepr), new fwocq[] { fwocq.ynsxv }, services);

			channel = new pfkty(transport.iwiuy, this, log, channelSettings);
			log.dzmko(LogLevel.Debug, "TLS", role == exokn.rtjkj ? "TLS 1.3: starting the server handshake." : "TLS 1.3: starting the client handshake.");
			Task handshake = channel.crvre(handshakeSettings);
			// The handshake reads only when asked: each empty receive (waiting, xxrgv) drives the
			// next record in until the handshake has ended.
			while (!handshake.IsCompleted)
			{
				Task<int> receive = graph.mvnil.tvsof(pgztk.xxrgv);
				await Task.WhenAny(handshake, receive).ConfigureAwait(false);
			}
			await handshake.ConfigureAwait(false);
			await channel.qpgwv.ConfigureAwait(false);
			log.zrwmq(LogLevel.Info, "TLS", "TLS 1.3: connection secured with {0}.", kdcsy);
		}

		/// <summary>
		/// pfkty builds its graph through this: the graph comes from TlsSocket's factory and is
		/// kept, so receives can drive the handshake and the shutdown, which pfkty's reads wait for.
		/// </summary>
		zhdiz ucmdh.uouut(eroju lowerLayerChannel, int channelId, vujbm channelLog, dzgdv channelSettings)
		{
			graph = transport.laiql.uouut(lowerLayerChannel, channelId, channelLog, channelSettings);
			return graph;
		}

		public override Task<int> hewyh(ArraySegment<byte> buffer)
		{
			return channel == null ? base.hewyh(buffer) : channel.yvkux(buffer);
		}

		public override Task<int> qupvo(ArraySegment<byte> buffer)
		{
			return channel == null ? base.qupvo(buffer) : channel.cfpiw(buffer);
		}

		/// <summary>
		/// Ends TLS and goes on plain over the same transport: close_notify both ways (none under
		/// SilentUnprotect), then the graph is closed; the transport stays open.
		/// </summary>
		public override void pxohr()
		{
			zhdiz current = graph;
			if (channel == null)
			{
				base.pxohr();
				return;
			}
			// The graph is closed without pfkty, which would shut the transport down.
			if ((cymqm.Options & TlsOptions.SilentUnprotect) == 0)
			{
				ReadWhile(current.tshpe.vuqgd(), null).GetAwaiter().GetResult();
			}
			else
			{
				// Stopped, the channel sends no close_notify when it is closed.
				((honbd)current.tshpe).ubjex.wxrcn();
			}
			channel = null;
			graph = null;
			current.yviyf().GetAwaiter().GetResult();
		}

		/// <summary>
		/// The record protection in use: "ReadStateCipher" the decryptor, "WriteStateCipher" the encryptor.
		/// </summary>
		public override object smgmd(object arg)
		{
			honbd records = graph == null ? null : graph.tshpe as honbd;
			if (records != null && records.msipd.xtkrj)
			{
				tterw keys = records.msipd.rfcmq();
				switch (arg as string)
				{
					case "ReadStateCipher":
						return keys.bqzwd.guwmf(null);
					case "WriteStateCipher":
						return keys.mkbkc.guwmf(null);
				}
			}
			return base.smgmd(arg);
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

		/// <summary>
		/// The decrypted bytes the channel holds unread (phjxe.gzzst).
		/// </summary>
		public override int Available
		{
			get
			{
				phjxe reader = channel;
				return reader == null ? 0 : izmys.rsvfq(reader.gzzst());
			}
		}

		/// <summary>
		/// Decrypted data waiting can be read at once, whatever the socket holds.
		/// </summary>
		public override bool Poll(int microSeconds, SocketSelectMode mode)
		{
			if (mode != SocketSelectMode.SelectRead)
			{
				return base.Poll(microSeconds, mode);
			}
			// A receive the channel keeps waiting takes records off the socket as they come, so the
			// socket is asked in steps of at most 10 ms (not while that receive is in flight), and
			// the channel between them.
			long start = System.Diagnostics.Stopwatch.GetTimestamp();
			while (true)
			{
				honbd records = graph == null ? null : graph.tshpe as honbd;
				if (Available > 0 || records != null && records.HasUnreadTransportBytes)
				{
					return true;
				}
				long left = microSeconds < 0 ? 10000 : microSeconds - (long)System.Diagnostics.Stopwatch.GetElapsedTime(start).TotalMicroseconds;
				if (records != null && records.ReceiveInFlight)
				{
					// Bytes on the socket are that receive's, and may carry no data (a session ticket).
					System.Threading.Thread.Sleep(1);
				}
				else if (base.Poll((int)Math.Min(Math.Max(left, 0), 10000), mode))
				{
					return true;
				}
				if (left <= 10000 && microSeconds >= 0)
				{
					return false;
				}
			}
		}

		public override bool whwil
		{
			get { return channel != null && connectionInfo.wbhqt; }
		}

		public override void Shutdown(SocketShutdown how)
		{
			esdfu().GetAwaiter().GetResult();
		}

		public override async Task esdfu()
		{
			if (channel == null)
			{
				await base.esdfu().ConfigureAwait(false);
				return;
			}
			await ReadWhile(channel.vuqgd(), null).ConfigureAwait(false);
		}

		/// <summary>
		/// Waits for a shutdown, which sends close_notify and then waits for the peer's
		/// close_notify (or the end of the stream): receives read it in, as they drive the handshake.
		/// Closing gives a buffer for the data still coming, which is dropped: an empty receive
		/// ends at once while data waits, and would read no further.
		/// </summary>
		private async Task ReadWhile(Task shutdown, byte[] discard)
		{
			while (!shutdown.IsCompleted)
			{
				Task<int> receive = discard == null ? graph.mvnil.tvsof(pgztk.xxrgv) : channel.cfpiw(new ArraySegment<byte>(discard));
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
			pfkty current = channel;
			if (current != null)
			{
				// Closing shuts down first, reading in the peer's close_notify as Shutdown does, but
				// dropping the data that still comes.
				await ReadWhile(current.vuqgd(), new byte[16384]).ConfigureAwait(false);
				channel = null;
				graph = null;
				await current.yviyf().ConfigureAwait(false);
			}
			await base.yviyf().ConfigureAwait(false);
		}
	}
}
