/*
 * Wraps a lower transport layer in a channel whose settings must allow TLS 1.3, handing all
 * protocol work to a set of data-flow nodes that a factory builds in the constructor. Reads and
 * writes first await the entry node's egwis task and then forward to the reader or writer node, so
 * no data moves until that task has finished. Shutdown runs the writer's shutdown and then the
 * lower layer's. Disposal runs shutdown, then disposes the node set, then disposes the lower
 * layer, and marks the instance disposed even if a step throws. Most members call qmhke first.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
namespace draralor
{
	internal class pfkty : zrjrh, eroju, eoyir, zytcq, hmevj, unnqi, IDisposable, dsoxq, ryiwk, phjxe
	{
		private const string ChannelName = "Tls13Channel";

		/// <summary>
		/// Shared by all instances and advanced only through Interlocked.Increment in NextId, so
		/// ids are distinct and the first one is 1.
		/// </summary>
		private static int lastId;

		private readonly ucmdh dataFlowEntryNodesFactory;

		private readonly dzgdv channelSettings;

		private readonly int id;

		private readonly vujbm log;

		private readonly eroju lowerLayer;

		/// <summary>
		/// Built once from lowerLayer. ebnps returns it, and both lower-layer shutdown and
		/// lower-layer disposal await it.
		/// </summary>
		private readonly Task<eroju> lowerLayerTask;

		private readonly Func<deqwe<phjxe>> lowerLayerTargetProvider;

		private readonly Func<deqwe<phjxe>> dataLayerTargetProvider;

		/// <summary>
		/// Set in the finally block of yviyf, so a failed disposal still counts as disposed, and
		/// qmhke then goes to ywjvt.uycel.
		/// </summary>
		private bool disposed;

		private pgkqj entryNode;

		private zytcq dataReader;

		private eoyir dataWriter;

		private zhdiz entryNodes;

		/// <summary>
		/// Passes acfnk.qhrug as the log.
		/// </summary>
		public pfkty(eroju lowerLayer, ucmdh dataFlowEntryNodesFactory, dzgdv tls13ChannelSettings) : this(lowerLayer, dataFlowEntryNodesFactory, (vujbm)acfnk.qhrug, tls13ChannelSettings)
		{
		}

		public pfkty(eroju lowerLayer, ucmdh dataFlowEntryNodesFactory, vujbm log, dzgdv channelSettings)
		{
			bool flag = lowerLayer == null;
			if (flag)
			{
				throw new ArgumentNullException("lowerLayer");
			}
			bool flag2 = dataFlowEntryNodesFactory == null;
			if (flag2)
			{
				throw new ArgumentNullException("dataFlowEntryNodesFactory");
			}
			bool flag3 = channelSettings == null;
			if (flag3)
			{
				throw new ArgumentNullException("channelSettings");
			}
			// Rejects settings whose rytnl has no fwocq.ynsxv; the message ties that value to TLS
			// 1.3. For example, a list holding only other values throws ArgumentException.
			bool flag4 = !channelSettings.rytnl.Any((fwocq p) => p == fwocq.ynsxv);
			if (flag4)
			{
				throw new ArgumentException("TLS 1.3 is not allowed.", "channelSettings");
			}
			// The id must be set before InitEntryNodes, because that method reads yoxqh, which
			// returns this field.
			this.id = pfkty.NextId();
			this.lowerLayer = lowerLayer;
			this.dataFlowEntryNodesFactory = dataFlowEntryNodesFactory;
			this.channelSettings = channelSettings;
			this.lowerLayerTask = izmys.tyxkz<eroju>(lowerLayer);
			// A null log falls back to acfnk.qhrug.
			this.log = (log ?? acfnk.qhrug);
			this.lowerLayerTargetProvider = this.GetLowerLayerTarget;
			this.lowerLayerTargetProvider = qsgsb.uuhsg<deqwe<phjxe>>(this.lowerLayerTargetProvider);
			this.dataLayerTargetProvider = this.GetDataLayerTarget;
			this.lowerLayerTargetProvider = qsgsb.uuhsg<deqwe<phjxe>>(this.lowerLayerTargetProvider);
			// Runs last because the factory receives yoxqh, the log and the settings, which must
			// already be assigned.
			this.InitEntryNodes(lowerLayer);
			this.disposed = false;
		}

		/// <summary>
		/// Unlike the read and write methods, this forwards straight to the entry node without
		/// awaiting egwis first.
		/// </summary>
		public virtual Task crvre(njuhw p0)
		{
			this.qmhke();
			return this.entryNode.ogxou(p0);
		}

		public async Task<int> tvsof(pgztk p0)
		{
			this.qmhke();
			// If egwis faults, the exception comes out here and the reader is never called.
			await this.entryNode.egwis.ConfigureAwait(false);
			return await this.dataReader.tvsof(p0).ConfigureAwait(false);
		}

		public async Task<int> nrmxl(pgztk p0, TimeSpan p1)
		{
			this.qmhke();
			await this.entryNode.egwis.ConfigureAwait(false);
			return await this.dataReader.nrmxl(p0, p1).ConfigureAwait(false);
		}

		public virtual async Task<int> cfpiw(ArraySegment<byte> p0)
		{
			this.qmhke();
			await this.entryNode.egwis.ConfigureAwait(false);
			return await this.dataReader.cfpiw(p0).ConfigureAwait(false);
		}

		public virtual async Task<int> yvkux(ArraySegment<byte> p0)
		{
			this.qmhke();
			await this.entryNode.egwis.ConfigureAwait(false);
			return await this.dataWriter.yvkux(p0).ConfigureAwait(false);
		}

		public virtual async Task vuqgd()
		{
			this.qmhke();
			this.log.dzmko(LogLevel.Verbose, "TLS", "Tls13Channel - shutting down.");
			// Each step goes through qsgsb.ngdnh, and the writer is shut down before the lower
			// layer.
			await qsgsb.ngdnh(this.dataWriter.vuqgd).ConfigureAwait(false);
			await qsgsb.ngdnh(this.ShutdownLowerLayerAsync).ConfigureAwait(false);
		}

		private async Task ShutdownLowerLayerAsync()
		{
			this.log.dzmko(LogLevel.Verbose, "TLS", "Tls13Channel - shutting down lower layer.");
			// ebnps calls qmhke, which passes during disposal because disposed only turns true in
			// the finally block.
			eroju layer = await this.ebnps.ConfigureAwait(false);
			await layer.vuqgd().ConfigureAwait(false);
		}

		private async Task DisposeLowerLayerAsync()
		{
			this.log.dzmko(LogLevel.Verbose, "TLS", "Tls13Channel - Disposing LowerLayer.");
			eroju layer = await this.ebnps.ConfigureAwait(false);
			await layer.yviyf().ConfigureAwait(false);
		}

		public virtual void Dispose()
		{
			// Blocks the calling thread until asynchronous disposal ends.
			izmys.enwbe(this.yviyf()).Wait();
		}

		public virtual async Task yviyf()
		{
			try
			{
				try
				{
					// A repeated call returns early, and the finally block leaves the flag true.
					if (this.disposed)
					{
						return;
					}
					await qsgsb.ngdnh(this.vuqgd).ConfigureAwait(false);
					await qsgsb.ngdnh(this.entryNodes.yviyf().enwbe).ConfigureAwait(false);
					await qsgsb.ngdnh(this.DisposeLowerLayerAsync).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					// Any failure in shutdown or disposal is logged at Verbose level and
					// swallowed, so callers of Dispose and yviyf do not see it.
					tjnvt.zrwmq(this.log, LogLevel.Verbose, "TLS", "Tls13Channel - Exception while disposing LowerLayer: {0}", new object[] { ex });
				}
			}
			finally
			{
				this.disposed = true;
			}
		}

		async Task<int> phjxe.gzzst()
		{
			this.qmhke();
			return await this.GetCurrentTarget().gzzst().ConfigureAwait(false);
		}

		public string ryjhp
		{
			get
			{
				return ChannelName;
			}
		}

		public int yoxqh
		{
			get
			{
				this.qmhke();
				return this.id;
			}
		}

		public Task<eroju> ebnps
		{
			get
			{
				this.qmhke();
				return this.lowerLayerTask;
			}
		}

		public Task qpgwv
		{
			get
			{
				this.qmhke();
				return this.entryNode.egwis;
			}
		}

		public Task<bgtxa> pztvf
		{
			get
			{
				this.qmhke();
				return this.entryNode.qyljy();
			}
		}

		deqwe<ISocket> ryiwk.vjkia
		{
			get
			{
				this.qmhke();
				// Resolves to the lower layer's value only when the lower layer implements ryiwk;
				// otherwise GetSocketLayer yields deqwe.pmvke.
				return dnatw.oafdh<ISocket>(dnatw.ymxeh<ryiwk, deqwe<ISocket>>(this.GetSocketLayer(), (ryiwk p) => p.vjkia));
			}
		}

		deqwe<Socket> ryiwk.ldtlf
		{
			get
			{
				this.qmhke();
				return dnatw.oafdh<Socket>(dnatw.ymxeh<ryiwk, deqwe<Socket>>(this.GetSocketLayer(), (ryiwk p) => p.ldtlf));
			}
		}

		protected void qmhke()
		{
			bool flag = this.disposed;
			if (flag)
			{
				ywjvt.uycel(base.GetType());
			}
		}

		private static int NextId()
		{
			return Interlocked.Increment(ref pfkty.lastId);
		}

		private void InitEntryNodes(eroju layer)
		{
			zhdiz nodes = this.dataFlowEntryNodesFactory.uouut(layer, this.yoxqh, this.log, this.channelSettings);
			this.entryNodes = nodes;
			this.dataWriter = this.entryNodes.tshpe;
			this.dataReader = this.entryNodes.mvnil;
			this.entryNode = this.entryNodes.imqta;
		}

		private deqwe<ryiwk> GetSocketLayer()
		{
			ryiwk ryiwk = this.lowerLayer as ryiwk;
			if (ryiwk != null)
			{
				return jjgzg.fxdua<ryiwk>(ryiwk);
			}
			return deqwe<ryiwk>.pmvke;
		}

		private phjxe GetCurrentTarget()
		{
			// The target switches once qpgwv (the entry node's egwis) completes: before that it
			// comes from the lower layer, afterwards from the data reader.
			if (!this.qpgwv.IsCompleted)
			{
				return this.lowerLayerTargetProvider().guwmf(fshwr.uzpef);
			}
			return this.dataLayerTargetProvider().guwmf(fshwr.uzpef);
		}

		private deqwe<phjxe> GetLowerLayerTarget()
		{
			phjxe target = this.lowerLayer as phjxe;
			if (target != null)
			{
				return jjgzg.fxdua<phjxe>(target);
			}
			return deqwe<phjxe>.pmvke;
		}

		private deqwe<phjxe> GetDataLayerTarget()
		{
			phjxe target = this.dataReader as phjxe;
			if (target != null)
			{
				return jjgzg.fxdua<phjxe>(target);
			}
			return deqwe<phjxe>.pmvke;
		}
	}
}
