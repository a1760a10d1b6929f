/*
 * Runs a TLS 1.3 channel between its callers and three data-flow nodes (receive, send, control),
 * and routes each call through an actor node. Public sends and receives fill pooled self-start
 * messages and post them to the actor. When the actor runs one, wvjtm executes its eudbq and then
 * recycles it. Sends become pooled rmlmk requests for the send node. Receives are served from
 * buffered data first; otherwise they queue behind a receive in flight or go to the receive node
 * as reliu requests. Results come back through cvawl and mhvzo, alerts and errors through difet,
 * and adsfw runs the fixed shutdown sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using draralor;

namespace Rebex.Net
{
	internal partial class honbd : pshef, eroju, eoyir, zytcq, hmevj, unnqi, IDisposable, dsoxq, phjxe
	{
		/// <summary>
		/// Used by the state checks ulwsw, novsi and xqtdb, so a refused operation surfaces as an
		/// exception built by vzywm.wfiuw, the same wrapper fzfrr and obwhn use.
		/// </summary>
		private static readonly Func<Exception, Exception> exceptionWrapper = new Func<Exception, Exception>(vzywm.wfiuw);

		/// <summary>
		/// Factory handed to receiveRequestPool along with the size 3; sendRequestFactory below
		/// does the same for sendRequestPool.
		/// </summary>
		private static readonly Func<reliu> receiveRequestFactory = new Func<reliu>(reliu.hxqsw);

		private static readonly Func<rmlmk> sendRequestFactory = new Func<rmlmk>(rmlmk.ezozx);

		public honbd(rkhif tlsDataFlowChannelData)
		{
			// Formatted once here, so psqaf can pass a ready string on every check instead of
			// formatting it each call.
			string arg = licmh.cubxy("TLS 1.3: Cannot access a disposed instance ({0}).", new object[]
			{
				typeof(honbd).FullName
			});
			this.disposedMessage = arg;
			bool flag = tlsDataFlowChannelData == null;
			if (flag)
			{
				throw new ArgumentNullException("tlsDataFlowChannelData");
			}
			this.connectionId = tlsDataFlowChannelData.wrcqy;
			this.state = new asxrp();
			this.receiveNode = tlsDataFlowChannelData.spqmd;
			this.sendNode = tlsDataFlowChannelData.fqgnp;
			this.controlNode = tlsDataFlowChannelData.iysvq;
			this.logger = tlsDataFlowChannelData.tkyae;
			this.contextFactory = tlsDataFlowChannelData.aryrg;
			// errorHandler is reached from fzfrr on a rejected post and from InvalidateAsync.
			this.errorHandler = qsgsb.andqx<hcgfj, eyypu>(tlsDataFlowChannelData.jlhqn);
			this.settings = tlsDataFlowChannelData.zjtap.kryml;
			this.receivedBuffers = new Queue<dzieq<byte>>();
			// Both start as the empty pklaw. HasBufferedData then reports nothing until mkjll
			// queues a buffer, and ReleaseBuffers can pass the owner even if nothing was ever
			// read.
			this.currentBuffer = (this.currentBufferOwner = dzieq<byte>.pklaw);
			this.dataFlowTaskFactory = tlsDataFlowChannelData.pwffk;
			this.actorController = new fvldy();
			this.actorController.gesqn();
			this.messageHandler = new Func<mmylx<ygpyk>, eyypu, Task>(this.ProcessMessageAsync);
			// The actor node runs ProcessMessageAsync for each accepted message.
			// ShouldAcceptMessage filters what it takes, and OnActorFaultedAsync feeds a fault
			// back in as an error message.
			this.actorNode = uuwgp.znqwj<mmylx<ygpyk>>(
				honfi.iayze<mmylx<ygpyk>>(this.messageHandler, pseik.mglxt, new Func<mmylx<ygpyk>, eyypu, bool>(honbd.ShouldAcceptMessage)),
				new Func<Task>(honbd.OnActorCompleted),
				new Func<Exception, Task>(this.OnActorFaultedAsync),
				this.actorController);
			// Starts at -1 so the first yiwod call returns 0 and each request after that gets the
			// next number.
			this.requestId = -1L;
			this.schedule = deqwe<tterw>.pmvke;
			this.pendingReceives = new Queue<rbzal>();
			this.activeRequests = new List<akhtb>();
			this.receivePending = false;
			// Starts with the completed hympc.gsqfc, so vuqgd has a task to await even when no
			// send was ever made.
			this.lastSendTask = new kpurs<Task>(hympc.gsqfc);
			this.receiveFlag = false;
			// Three pools, each created with the size 3 and a factory. Messages come back through
			// lgxti, and requests through the pool reference handed to ofrbe or eaddy.
			this.sendMessagePool = new akpkj<honbd.SelfStartSendMessage>(3, new Func<honbd.SelfStartSendMessage>(honbd.CreateSendMessage));
			this.receiveMessagePool = new akpkj<honbd.SelfStartReceiveMessage>(3, new Func<honbd.SelfStartReceiveMessage>(honbd.CreateReceiveMessage));
			this.sendRequestPool = new akpkj<rmlmk>(3, honbd.sendRequestFactory);
			this.receiveRequestPool = new akpkj<reliu>(3, honbd.receiveRequestFactory);
			// Sends and receives have separate sources: CancelPendingReceives cancels only
			// receiveCancellation, and vuqgd's finally cancels only sendCancellation.
			this.sendCancellation = new CancellationTokenSource();
			this.receiveCancellation = new CancellationTokenSource();
			// Grows through Concat in CancelPendingReceives. adsfw runs tpuce on every entry at
			// the very end of disposal.
			this.abandonedRequests = Enumerable.Empty<alltz>();
		}

		/// <summary>
		/// Each getter below runs the disposal check psqaf before returning its field.
		/// </summary>
		public int uaxtj
		{
			get
			{
				this.psqaf();
				return this.connectionId;
			}
		}

		public string qacbk
		{
			get
			{
				this.psqaf();
				return kfqyy;
			}
		}

		protected internal asxrp ubjex
		{
			get
			{
				this.psqaf();
				return this.state;
			}
		}

		protected vbnbz<mmylx<ygpyk>> bcykp
		{
			get
			{
				this.psqaf();
				return this.actorNode;
			}
		}

		protected vbnbz<object> nsnya
		{
			get
			{
				this.psqaf();
				return this.controlNode;
			}
		}

		protected Func<alltz, eyypu> zkrwu
		{
			get
			{
				this.psqaf();
				return this.contextFactory;
			}
		}

		protected Queue<dzieq<byte>> zecit
		{
			get
			{
				this.psqaf();
				return this.receivedBuffers;
			}
		}

		protected vbnbz<mmylx<reliu>> hgdgy
		{
			get
			{
				this.psqaf();
				return this.receiveNode;
			}
		}

		protected vbnbz<mmylx<rmlmk>> hyrds
		{
			get
			{
				this.psqaf();
				return this.sendNode;
			}
		}

		protected Func<Task> mltbg
		{
			get
			{
				this.psqaf();
				return this.dataFlowTaskFactory;
			}
		}

		protected internal deqwe<tterw> msipd
		{
			get
			{
				this.psqaf();
				return this.schedule;
			}
		}

		/// <summary>
		/// Sends p0 as wjbac.ucqsb data, the kind cvawl treats as application data. It leaves both
		/// schedules empty (pmvke) and gives the send its own completion.
		/// </summary>
		public virtual Task<int> yvkux(ArraySegment<byte> p0)
		{
			return this.uftcg(new eurab(p0, wjbac.ucqsb), deqwe<tterw>.pmvke, deqwe<tterw>.pmvke, false);
		}

		public virtual async Task vuqgd()
		{
			this.psqaf();
			// When vwxkw refuses, no second close-notify is sent; the call only waits for the
			// state's nqaqf task.
			bool flag = !this.state.vwxkw();
			if (flag)
			{
				await this.state.nqaqf.ConfigureAwait(false);
				return;
			}
			try
			{
				try
				{
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - awaiting last send task.");
					// The last send recorded by uftcg or difet is awaited first, so the
					// close-notify follows the data already handed over.
					await qsgsb.ngdnh(new Func<Task>(this.GetLastSendTask)).ConfigureAwait(false);
					izqwi<int> completion = new izqwi<int>();
					// The close-notify is built and sent as an actor work item. With xxrgv, the
					// await ends only when qzbkq's completion is set, either by the send or with
					// -1 when sending is not allowed.
					await this.qpfzd(async () =>
					{
						await this.qzbkq(completion).ConfigureAwait(false);
					}, completion, pgztk.xxrgv).ConfigureAwait(false);
					// Waits for the state's nqaqf task with settings.asdgw passed as the limit.
					await izmys.xtrde(this.state.nqaqf, this.settings.asdgw).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					// Shutdown failures are only logged, so Dispose still carries on with the rest
					// of adsfw.
					tjnvt.zrwmq(this.logger, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while shutdown: {0}", new object[] { ex });
				}
			}
			finally
			{
				// Runs whether or not the shutdown worked: the state's vvpcu, then cancelling
				// sendCancellation, which every send request's token is linked to through kkpes.
				this.state.vvpcu();
				this.sendCancellation.Cancel();
			}
		}

		/// <summary>
		/// An empty buffer returns hympc.ypsgs at once without posting anything. A non-empty one
		/// becomes a receive with settings.vmgua as its timeout.
		/// </summary>
		public virtual Task<int> cfpiw(ArraySegment<byte> p0)
		{
			this.psqaf();
			bool flag = p0.Count == 0;
			Task<int> result;
			if (flag)
			{
				result = hympc.ypsgs;
			}
			else
			{
				result = this.EnqueueReceive((dzieq<byte>)p0, pgztk.xxrgv, CancellationToken.None, this.settings.vmgua);
			}
			return result;
		}

		public void Dispose()
		{
			// Blocks the caller until yviyf ends; its two waits are each bounded by
			// settings.asdgw.
			izmys.enwbe(this.yviyf()).Wait();
		}

		public async Task yviyf()
		{
			// adsfw yields a task (the state's rxlxh). The first await gets that task and the
			// second waits for it, each with settings.asdgw passed as the limit.
			Task task = await izmys.kazno<Task>(this.adsfw(), this.settings.asdgw).ConfigureAwait(false);
			await izmys.xtrde(task, this.settings.asdgw).ConfigureAwait(false);
		}

		/// <summary>
		/// Handles a receive request coming back from the receive node. It serves data from the
		/// returned record, or re-issues the read, and then drains receives queued behind it.
		/// </summary>
		public virtual async Task cvawl(pswyz p0)
		{
			this.psqaf();
			this.ulwsw();
			bool flag = p0 == null;
			if (flag)
			{
				throw new ArgumentNullException("receivedMessage");
			}
			// A message whose request kind is ciaux.pgxnk only gets -1 on that request; no data is
			// looked at and no queued receive is started.
			bool flag2 = p0.vzbva.sfgrk == ciaux.pgxnk;
			if (flag2)
			{
				p0.vzbva.ltyat(-1);
				return;
			}
			reliu request = p0.xsqlm;
			// Stored for HasUnreadTransportBytes and passed into the next request built by vghua.
			this.receiveFlag = request.amzzk;
			Exception error = null;
			try
			{
				this.state.jtbhs = true;
				dzieq<byte> data = p0.makac;
				int result = 0;
				bool flag3 = p0.faqpi == wjbac.ucqsb;
				if (flag3)
				{
					// An empty record satisfies no one, so the same read is issued again through
					// obwhn with the request's buffer, completion, token and timeout. The caller's
					// task keeps waiting.
					bool flag4 = data.hgfpu;
					if (flag4)
					{
						this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Received empty application data.");
						await this.obwhn(request.grhrx, this.schedule, request.cmstb, request.ywlmr, request.nhnyd).ConfigureAwait(false);
						return;
					}
					// The record is queued before copying so ugfaf can take from it like any other
					// buffered data.
					this.mkjll(data);
					// result is still 0 here, so IsPendingRead reduces to request.ecneg with data
					// now buffered; then the result is 1 and nothing is copied. Otherwise ugfaf
					// copies into the target: a 100-byte target and a 30-byte record give 30 and
					// leave nothing buffered.
					result = this.IsPendingRead(request, result) ? 1 : this.ugfaf(p0.vzbva.grhrx);
					request.aclor();
				}
				else
				{
					// Any other kind yields 1 when ibuqr is set and -1 otherwise. A request
					// without ecneg is issued again instead of completed.
					result = honbd.GetReceiveStatus(request);
					bool flag5 = honbd.IsIncomplete(request);
					if (flag5)
					{
						await this.obwhn(request.grhrx, this.schedule, request.cmstb, request.ywlmr, request.nhnyd).ConfigureAwait(false);
						return;
					}
				}
				request.ltyat(result);
				// After the result is passed on, the next queued receives may run. obwhn cleared
				// receivePending's cause, and ProcessPendingReceivesAsync resets the flag itself.
				await this.ProcessPendingReceivesAsync().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			bool flag6 = error != null;
			if (flag6)
			{
				// Any failure here fails the request's completion and invalidates the channel
				// through HandleErrorAsync.
				await this.HandleErrorAsync(error, request.cmstb, null).ConfigureAwait(false);
			}
		}

		public virtual async Task mhvzo(pmxws p0)
		{
			this.psqaf();
			this.ulwsw();
			bool flag = p0 == null;
			if (flag)
			{
				throw new ArgumentNullException("sendMessage");
			}
			rmlmk request = p0.upasq;
			Exception error = null;
			try
			{
				this.state.jtbhs = true;
				// The send's result, cwswt, is passed to the request it belongs to.
				request.ltyat(p0.cwswt);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			bool flag2 = error != null;
			if (flag2)
			{
				await this.HandleErrorAsync(error, request.cmstb, null).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Runs a self-start message inside the actor. A failure of its eudbq invalidates the
		/// channel with the message's own context (bkuip) and fails its completion. In every case
		/// lgxti then clears the message and may return it to its pool.
		/// </summary>
		public virtual async Task wvjtm(ounlc p0)
		{
			this.psqaf();
			this.ulwsw();
			Exception error = null;
			bool flag = p0 == null;
			if (flag)
			{
				throw new ArgumentNullException("message");
			}
			try
			{
				await p0.eudbq().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			bool flag2 = error != null;
			if (flag2)
			{
				await this.HandleErrorAsync(error, p0.irzai, p0.bkuip()).ConfigureAwait(false);
				p0.irzai.hfrtz(error);
			}
			try
			{
				// Recycling errors are dropped so they cannot hide the outcome already given to
				// the caller.
				p0.lgxti();
			}
			catch (Exception)
			{
			}
		}

		public virtual Task<int> uftcg(eurab p0, deqwe<tterw> p1, deqwe<tterw> p2, bool p3)
		{
			this.psqaf();
			this.novsi();
			bool flag = false;
			Task<int> result;
			try
			{
				// With p3 the send shares the state's gxzmf completion, as qzbkq does; otherwise
				// it gets a fresh one.
				izqwi<int> p4 = (p3 ? this.state.gxzmf : new izqwi<int>());
				// Recorded before posting so a later vuqgd waits for this send before sending the
				// close-notify.
				this.lastSendTask.kcytw(p4.mcwdm);
				honbd.SelfStartSendMessage p5 = this.sendMessagePool.aochv();
				p5.zceyz(this, p0, p1, p2, p4, p3, this.sendMessagePool);
				result = this.fzfrr(p5, p4, pgztk.xxrgv);
			}
			catch (Exception)
			{
				// flag marks a throw so the finally skips vvpcu and the exception goes out
				// unchanged.
				flag = true;
				throw;
			}
			finally
			{
				bool flag2 = !flag;
				if (flag2)
				{
					// vvpcu runs only after a successful post of a send with its own completion.
					bool flag3 = !p3;
					if (flag3)
					{
						this.state.vvpcu();
					}
				}
			}
			return result;
		}

		public Task<int> hjdft(eurab p0, deqwe<tterw> p1, deqwe<tterw> p2)
		{
			return this.uftcg(p0, p1, p2, false);
		}

		public virtual Task<int> tvsof(pgztk p0)
		{
			return this.nrmxl(p0, this.settings.vmgua);
		}

		/// <summary>
		/// The empty pklaw target makes this a wait for data: obwhn answers 1 as soon as anything
		/// is buffered, without copying.
		/// </summary>
		public Task<int> nrmxl(pgztk p0, TimeSpan p1)
		{
			this.psqaf();
			return this.EnqueueReceive(dzieq<byte>.pklaw, p0, CancellationToken.None, p1);
		}

		public virtual async Task<eyypu> mzkuv()
		{
			this.psqaf();
			this.ulwsw();
			eyypu context = null;
			// Runs in the actor. It creates a request with the next id and receiveCancellation,
			// builds its context, and registers it as active. The context is returned once the
			// work item has finished, because fcjli waits with xxrgv.
			await this.fcjli(async () =>
			{
				egobj request = this.yskrc();
				context = this.contextFactory(request);
				await this.gwnfs(request).ConfigureAwait(false);
			}, pgztk.xxrgv).ConfigureAwait(false);
			return context;
		}

		public virtual Task qfbiv(deqwe<tterw> p0)
		{
			// Passed with cyjxm, so the returned task does not wait for the schedule to change:
			// fzfrr hands back hympc.ypsgs right after posting.
			return this.fcjli(() =>
			{
				bool xtkrj = this.schedule.xtkrj;
				if (xtkrj)
				{
					// When the old schedule holds an item and there is no active request or no
					// last send, the item is finished and disposed here. Otherwise the in-flight
					// last send is told through veqfm.
					bool flag = this.activeRequests.Count == 0 || this.lastSendRequest == null;
					if (flag)
					{
						this.schedule.rfcmq().gjlgb().Dispose();
					}
					else
					{
						this.lastSendRequest.veqfm();
					}
				}
				this.schedule = p0;
				return hympc.gsqfc;
			}, pgztk.cyjxm);
		}

		Task<int> phjxe.gzzst()
		{
			this.psqaf();
			izqwi<int> result = new izqwi<int>();
			return this.qpfzd(() =>
			{
				this.psqaf();
				bool flag = this.HasBufferedData();
				if (flag)
				{
					// Counts unread bytes: queued buffers of 10 and 20 plus 5 left in
					// currentBuffer give 35. It runs as an actor work item, as receives do when
					// they touch the buffers.
					int num = this.receivedBuffers.Sum(buffer => buffer.pgxxk) + this.currentBuffer.pgxxk;
					result.jylhc(num);
				}
				else
				{
					result.jylhc(0);
				}
				return hympc.gsqfc;
			}, result, pgztk.xxrgv);
		}

		public string ryjhp
		{
			get
			{
				return ChannelName;
			}
		}

		public vbnbz<mmylx<ygpyk>> mhgpn
		{
			get
			{
				this.psqaf();
				return this.actorNode;
			}
		}

		public virtual void gighl()
		{
			this.psqaf();
			// Start is allowed only once ppjog agrees. Then all three nodes get ajzxd and the
			// state is marked with kkkop. adsfw calls this itself when Start was skipped.
			bool flag = !this.state.ppjog();
			if (flag)
			{
				throw new InvalidOperationException("Could not start node. ");
			}
			this.receiveNode.ajzxd();
			this.sendNode.ajzxd();
			this.controlNode.ajzxd();
			this.state.kkkop();
		}

		public override string ToString()
		{
			this.psqaf();
			return licmh.cubxy("Name: {0} - ReceiveNode name: {1} - SendNode name: {2} - ConnectionId: {3} - RequestId {4}", new object[]
			{
				this.qacbk,
				yokls.arvcx(this.receiveNode),
				yokls.arvcx(this.sendNode),
				this.connectionId,
				this.requestId
			});
		}

		/// <summary>
		/// Sends close-notify only while the state allows sending. Otherwise both completions get
		/// -1 and the shutdown ends (no close_notify will be answered), so waiters return instead
		/// of hanging.
		/// </summary>
		protected async Task qzbkq(izqwi<int> p0)
		{
			// Read before anything else so both completions get the same outcome: both -1, or both
			// the same exception.
			izqwi<int> stateCompletion = this.state.gxzmf;
			try
			{
				bool flag = !this.state.ojgwp || !this.state.zjmrt.akfzm;
				if (flag)
				{
					p0.bqavg(-1);
					stateCompletion.bqavg(-1);
					this.state.vvpcu();
					return;
				}
				mmylx<rmlmk> message = this.vyrlh();
				// The record comes from zgnyt: the close-notify alert built in vyrlh, level byte
				// then description byte. p0 is set when the send finishes.
				rmlmk request = this.kkpes(zgnyt(message.iausw.rllrq), this.schedule, p0, CancellationToken.None);
				await this.zfeyq(rlphg.trabs<rmlmk>(request), request).ConfigureAwait(false);
			}
			catch (Exception arg)
			{
				p0.hfrtz(arg);
				stateCompletion.hfrtz(arg);
			}
		}

		/// <summary>
		/// Wraps a warning-level close_notify alert (CreateCloseNotifyAlert) in an alert message,
		/// for qzbkq to turn into a send.
		/// </summary>
		protected mmylx<rmlmk> vyrlh()
		{
			return rlphg.jhbhy<rmlmk>(new hcgfj(honbd.CreateCloseNotifyAlert()));
		}

		protected virtual void pakfo()
		{
			this.psqaf();
			this.ulwsw();
			// Nodes are completed only when zlhes agrees. Each completion goes through
			// CompleteNode and qsgsb.ainvu separately.
			bool flag = !this.state.zlhes();
			if (!flag)
			{
				honbd.CompleteNode(this.sendNode);
				honbd.CompleteNode(this.receiveNode);
				honbd.CompleteNode(this.controlNode);
			}
		}

		protected virtual void nrqph(Exception p0)
		{
			this.psqaf();
			this.ulwsw();
			// Same gate as pakfo, but each node is faulted with p0, the receive node first.
			bool flag = !this.state.zlhes();
			if (!flag)
			{
				honbd.FaultNode(this.receiveNode, p0);
				honbd.FaultNode(this.sendNode, p0);
				honbd.FaultNode(this.controlNode, p0);
			}
		}

		protected virtual Task gwnfs(akhtb p0)
		{
			// Requests are added here just before they are posted to a node. CancelPendingReceives
			// moves the whole list to abandonedRequests.
			this.activeRequests.Add(p0);
			return hympc.gsqfc;
		}

		protected virtual Task thkws(akhtb p0)
		{
			this.activeRequests.Remove(p0);
			return hympc.gsqfc;
		}

		protected virtual egobj yskrc()
		{
			// A request with a default buffer, the next id and receiveCancellation, used only by
			// mzkuv.
			return new egobj(default(dzieq<byte>), this.connectionId, this.yiwod(), this.receiveCancellation);
		}

		protected virtual void mkjll(dzieq<byte> p0)
		{
			this.receivedBuffers.Enqueue(p0);
		}

		/// <summary>
		/// Buffered data is served first. A request reaches the receive node only when nothing
		/// could be copied and nothing is buffered: an empty target (a wait for data) finds
		/// buffered data with 1, as in cvawl, so it never waits for a record that may not come.
		/// </summary>
		protected virtual async Task obwhn(dzieq<byte> p0, deqwe<tterw> p1, izqwi<int> p2, CancellationToken p3, TimeSpan p4)
		{
			this.psqaf();
			// The state is checked only when nothing is buffered, so data already received can
			// still be read after the state forbids new reads.
			this.xqtdb();
			// An empty target with data buffered gets 1. A 50-byte target with 20 bytes buffered
			// gets 20 at once, and only a result of 0 goes further.
			int count = p0.hgfpu && this.HasBufferedData() ? 1 : this.ugfaf(p0);
			bool flag = count != 0;
			if (flag)
			{
				p2.bqavg(count);
				return;
			}
			// With no buffered data, reading is valid only while the state allows it: mjfrq throws
			// for a stopped or failed channel, and once the peer has closed the receive ends with 0.
			bool flag3 = !this.ubjex.twkzl;
			if (flag3)
			{
				this.state.mjfrq(honbd.exceptionWrapper);
				p2.bqavg(0);
				return;
			}
			// A new request with the next id, and a linked cancellation source when p3 can be
			// cancelled.
			reliu request = this.vghua(p0, p1, p2, p3, p4);
			mmylx<reliu> message = rlphg.trabs<reliu>(request);
			eyypu context = this.contextFactory(request);
			// The receive node must accept the request before anything is registered; a refusal
			// throws the wrapped ReceiveRejectedMessage.
			bool flag4 = !this.receiveNode.hmswv(message, context);
			if (flag4)
			{
				InvalidOperationException p = new InvalidOperationException(ReceiveRejectedMessage);
				throw vzywm.wfiuw(p);
			}
			await honbd.AcknowledgeAsync(message, context).ConfigureAwait(false);
			await this.gwnfs(request).ConfigureAwait(false);
			await this.receiveNode.ttter(message, context).ConfigureAwait(false);
			// Set only after the post, so receives that arrive meanwhile are queued in
			// pendingReceives by SelfStartReceiveMessage.eudbq.
			this.receivePending = true;
		}

		protected async Task<Task> adsfw()
		{
			try
			{
				try
				{
					// When jlcjk refuses, the rxlxh task of the disposal already under way is
					// returned, and nothing is repeated.
					bool flag = !this.state.jlcjk();
					if (flag)
					{
						return this.state.rxlxh;
					}
					bool flag2 = !this.state.zzxph;
					if (flag2)
					{
						this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Start was not called.");
						this.gighl();
					}
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Shutting down.");
					await qsgsb.ngdnh(new Func<Task>(this.vuqgd)).ConfigureAwait(false);
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Stopping communication.");
					// Communication stops (wxrcn) only after the close-notify attempt, and before
					// receives are cancelled and the nodes are ended.
					this.state.wxrcn();
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Scheduling cancel.");
					await qsgsb.ngdnh(new Func<Task>(this.ScheduleCancelAsync)).ConfigureAwait(false);
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Completing DataFlow.");
					deqwe<Exception> failure = this.state.gqhfs;
					// A failure recorded in gqhfs, for example by InvalidateAsync or a peer's
					// fatal alert, faults the three nodes with it; otherwise they are completed.
					failure.mgrpv(new Action<Exception>(this.FaultNodes), new Action(this.CompleteNodes));
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Awaiting DataFlow main task.");
					await qsgsb.ngdnh(this.dataFlowTaskFactory).ConfigureAwait(false);
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Completing actor node.");
					// The actor is finished only after the data-flow task, so results still coming
					// back from the nodes can be processed.
					this.actorController.ofmzz();
					await qsgsb.ngdnh(new Func<Task>(this.actorNode.mkhxx)).ConfigureAwait(false);
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Awaiting actor node.");
					await qsgsb.ngdnh(new Func<Task>(this.GetActorCompletion)).ConfigureAwait(false);
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Releasing buffers.");
					// Buffers are released after the actor has ended, so no receive copies from
					// them afterwards.
					this.ReleaseBuffers();
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Destroying schedule.");
					this.schedule.mgrpv(new Action<tterw>(honbd.DestroyScheduleItem), new Action(honbd.NoOp));
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Destroying SelfStartReceiveMessage pool.");
					qsgsb.ainvu(new Action(this.DisposeReceiveMessagePool));
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Destroying SelfStartSendMessage pool.");
					qsgsb.ainvu(new Action(this.DisposeSendMessagePool));
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Destroying ReceiveDataRequest pool.");
					qsgsb.ainvu(new Action(this.DisposeReceiveRequestPool));
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Destroying SendDataRequest pool.");
					qsgsb.ainvu(new Action(this.DisposeSendRequestPool));
					this.logger.dzmko(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Canceling remaining requests.");
					// Requests moved aside by CancelPendingReceives each get tpuce, each call run
					// through qsgsb.ainvu.
					foreach (alltz current in this.abandonedRequests)
					{
						qsgsb.ainvu(new Action(current.tpuce));
					}
				}
				catch (Exception ex)
				{
					tjnvt.zrwmq(this.logger, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while disposing: {0}", new object[] { ex });
					try
					{
						// A failed disposal faults the nodes with its exception; a failure while
						// faulting is only logged.
						this.nrqph(ex);
					}
					catch (Exception ex2)
					{
						tjnvt.zrwmq(this.logger, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while setting faulted: {0}", new object[] { ex2 });
					}
				}
			}
			finally
			{
				// Whatever happened above, pyydv runs when rxlxh is not yet complete, before rxlxh
				// is returned to yviyf, which waits on it.
				bool flag3 = !this.state.rxlxh.IsCompleted;
				if (flag3)
				{
					this.state.pyydv();
				}
			}
			return this.state.rxlxh;
		}

		protected void psqaf()
		{
			// Checked through the state with the disposed-instance message built in the
			// constructor.
			this.state.jkqym<honbd>(this.disposedMessage);
		}

		protected void ulwsw()
		{
			this.state.isrxl(honbd.exceptionWrapper);
		}

		protected void novsi()
		{
			this.state.rpwih(honbd.exceptionWrapper);
		}

		protected void xqtdb()
		{
			// The reading-state check is skipped while data is buffered, matching obwhn.
			bool flag = this.HasBufferedData();
			if (!flag)
			{
				this.state.mjfrq(honbd.exceptionWrapper);
			}
		}

		/// <summary>
		/// Handles an alert or error message for request p1. An ignored request gets -1; a fatal
		/// alert may be sent to the peer or end the channel; end of stream gives 0; a close-notify
		/// is answered. Every path that does not return early passes alertError to p1 through
		/// pekzt.
		/// </summary>
		protected virtual async Task difet(hcgfj p0, akhtb p1, eyypu p2)
		{
			Exception error = null;
			try
			{
				tjnvt.zrwmq(this.logger, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", new object[] { p0 });
				Exception alertError = thpkd.ppdzr(p0, p1);
				bool closing = thpkd.biqbk(p0);
				// A closing alert for a request of kind grlvk only gets -1 after the state's
				// mggji.
				bool flag = honbd.IsIgnoredRequest(p1, closing);
				if (flag)
				{
					this.state.mggji();
					p1.ltyat(-1);
					return;
				}
				bool flag2 = thpkd.kbwfo(p0);
				if (flag2)
				{
					// Our own fatal alert goes to the peer before sending stops (RFC 8446 6.2), unless
					// the peer asked for an older version (fngsc): TlsSocket goes on with that.
					if (p0.rllrq.xtkrj && p0.rllrq.rfcmq().IsLocal() && this.state.ojgwp && this.state.zjmrt.akfzm && !p0.yjdpv.odmne(e => e is fngsc, () => false))
					{
						// Recorded as the last send, as uftcg records each send: a shutdown (Close after
						// the failed handshake) waits until the alert is written instead of cancelling it.
						izqwi<int> sent = new izqwi<int>();
						this.lastSendTask.kcytw(sent.mcwdm);
						rmlmk alert = this.kkpes(zgnyt(p0.rllrq), this.schedule, sent, CancellationToken.None);
						await this.zfeyq(rlphg.trabs<rmlmk>(alert), alert).ConfigureAwait(false);
					}
					// The peer's fatal alert ends the channel: the receives queued behind this
					// request, and later sends and receives, fail with it.
					if (p0.rllrq.xtkrj && p0.rllrq.rfcmq().lrnbh())
					{
						this.state.gqhfs = alertError;
						while (this.pendingReceives.Count > 0)
						{
							this.pendingReceives.Dequeue().hmvaq.hfrtz(alertError);
						}
					}
					// zjmrt.ofmzz runs for every fatal alert, after the optional send and the
					// peer-alert handling above.
					this.state.zjmrt.ofmzz();
				}
				bool flag3 = thpkd.altcv(p0);
				if (flag3)
				{
					// The end of the stream ends reading, and a shutdown waiting for the peer; the
					// receives queued behind this one end too (obwhn).
					this.state.fimgj();
					p1.ltyat(0);
					await this.ProcessPendingReceivesAsync().ConfigureAwait(false);
					return;
				}
				// An alert that svzej does not accept and that is not closing invalidates the
				// channel through HandleErrorAsync.
				bool flag4 = !thpkd.svzej(p0, p1) && !closing;
				if (flag4)
				{
					await this.HandleErrorAsync(alertError, p1.cmstb, p2).ConfigureAwait(false);
				}
				else if (p1.sfgrk == ciaux.uhhjb)
				{
					if (closing)
					{
						this.state.fimgj();
						izqwi<int> completion = new izqwi<int>();
						bool flag5 = this.state.vwxkw();
						if (flag5)
						{
							// With cyjxm, qpfzd returns once the answer is posted to the actor
							// node; the reply is not awaited here.
							await this.qpfzd(() => this.qzbkq(completion), completion, pgztk.cyjxm).ConfigureAwait(false);
							// Both close-notifys are out: the shutdown this answer started is over.
							this.state.vvpcu();
						}
						// A received close-notify ends this read with 0, as end of stream does.
						p1.ltyat(0);
					}
					await this.ProcessPendingReceivesAsync().ConfigureAwait(false);
				}
				p1.pekzt(alertError);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			bool flag6 = error != null;
			if (flag6)
			{
				await this.HandleErrorAsync(error, p1.cmstb, null).ConfigureAwait(false);
				p1.pekzt(error);
			}
		}

		protected virtual async Task<int> fzfrr(ygpyk p0, izqwi<int> p1, pgztk p2)
		{
			mmylx<ygpyk> message = rlphg.trabs<ygpyk>(p0);
			// The message goes to the actor only when it is accepted. On refusal the actor's
			// fault, or else an InvalidOperationException, is wrapped, passed to errorHandler and
			// thrown.
			bool flag = !this.actorNode.hmswv(message, lpcsp.azzqe);
			if (flag)
			{
				Exception ex = this.actorNode.fsady.IsFaulted ? this.actorNode.fsady.Exception : (Exception)new InvalidOperationException();
				vzywm error = vzywm.wfiuw(ex);
				await this.errorHandler(error, lpcsp.azzqe).ConfigureAwait(false);
				throw error;
			}
			this.actorNode.ndgbq(message, lpcsp.azzqe);
			// xxrgv waits for the completion's result; any other mode returns hympc.ypsgs right
			// after posting.
			return await (p2 == pgztk.xxrgv ? p1.mcwdm : hympc.ypsgs).ConfigureAwait(false);
		}

		protected virtual Task<int> qpfzd(Func<Task> p0, izqwi<int> p1, pgztk p2)
		{
			// The caller picks the completion, so qzbkq can set it from inside the work.
			ymber p3 = new ymber(p0);
			return this.fzfrr(p3, p1, p2);
		}

		protected virtual Task<int> fcjli(Func<Task> p0, pgztk p1)
		{
			ymber ymber = new ymber(p0);
			// The ymber's own completion is used, so the work's result decides when the caller
			// resumes.
			return this.fzfrr(ymber, ymber.irzai, p1);
		}

		protected virtual async Task anqox(eurab p0, deqwe<tterw> p1, izqwi<int> p2, CancellationToken p3)
		{
			this.psqaf();
			this.novsi();
			bool flag = p0 == null;
			if (flag)
			{
				throw new ArgumentNullException("sendDataInfo");
			}
			dzieq<byte> data = p0.qctwr;
			bool flag2 = data.hgfpu;
			if (flag2)
			{
				// Empty data is refused only for the kinds feeei (used for alerts by zgnyt) and
				// kppcl; empty application data may be sent.
				bool flag3 = p0.kshfs == wjbac.feeei || p0.kshfs == wjbac.kppcl;
				if (flag3)
				{
					throw new vzywm(EmptyHandshakeDataMessage);
				}
			}
			rmlmk request = this.kkpes(p0, p1, p2, p3);
			// Cleared again by ProcessMessageAsync when a message for a request with the same
			// rhkam has been handled.
			this.lastSendRequest = request;
			mmylx<rmlmk> message = rlphg.trabs<rmlmk>(request);
			await this.zfeyq(message, request).ConfigureAwait(false);
		}

		protected async Task zfeyq(mmylx<rmlmk> p0, rmlmk p1)
		{
			// Same order as the receive path in obwhn: accept, acknowledge, register as active,
			// then post to the send node.
			eyypu context = this.contextFactory(p1);
			bool flag = !this.sendNode.hmswv(p0, context);
			if (flag)
			{
				InvalidOperationException p = new InvalidOperationException(SendRejectedMessage);
				throw vzywm.wfiuw(p);
			}
			await honbd.AcknowledgeAsync(p0, context).ConfigureAwait(false);
			await this.gwnfs(p1).ConfigureAwait(false);
			await this.sendNode.ttter(p0, context).ConfigureAwait(false);
		}

		protected virtual rmlmk kkpes(eurab p0, deqwe<tterw> p1, izqwi<int> p2, CancellationToken p3)
		{
			long num = this.yiwod();
			// The token given to the request cancels when the caller's token or sendCancellation
			// does. The channel's own source travels with it as qhqow.
			honbd.CancellationPair pair = honbd.CreateCancellationPair(p3, this.sendCancellation);
			rmlmk rmlmk = this.sendRequestPool.aochv();
			long num2 = num;
			rmlmk.ofrbe(p0, this.connectionId, num2, p1, p2, pair.tlfqr.Token, pair.qhqow, this.settings.gsfaa, this.sendRequestPool);
			return rmlmk;
		}

		protected virtual async Task hnlha(ygpyk p0, eyypu p1)
		{
			Exception error = null;
			try
			{
				await p0.njeuh(this).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				// The context's ivobu runs whether the message succeeded or not.
				p1.ivobu();
			}
			bool flag = error != null;
			if (flag)
			{
				// A failure invalidates the channel with no completion and no context, and is then
				// thrown again, wrapped, to the actor.
				await this.HandleErrorAsync(error, null, null).ConfigureAwait(false);
				throw vzywm.wfiuw(error);
			}
		}

		/// <summary>
		/// Copies buffered data into p0 and returns the byte count. Example: an 8-byte target with
		/// queued buffers of 5 and 10 takes all 5, releases that buffer, then takes 3 of the 10; it
		/// returns 8 and leaves 7 in currentBuffer.
		/// </summary>
		protected virtual int ugfaf(dzieq<byte> p0)
		{
			int num = 0;
			while (!p0.hgfpu && this.HasBufferedData())
			{
				bool hgfpu = this.currentBuffer.hgfpu;
				if (hgfpu)
				{
					// currentBuffer is narrowed as it is read, while currentBufferOwner keeps the
					// whole dequeued buffer so kbqgk gets what was queued.
					this.currentBuffer = (this.currentBufferOwner = this.receivedBuffers.Dequeue());
				}
				int num2 = Math.Min(p0.pgxxk, this.currentBuffer.pgxxk);
				dzieq<byte> source = this.currentBuffer.vwwze(0, num2);
				source.nfxdp(p0);
				num += num2;
				p0 = p0.dxmwr(num2);
				this.currentBuffer = this.currentBuffer.dxmwr(num2);
				bool hgfpu2 = this.currentBuffer.hgfpu;
				if (hgfpu2)
				{
					itnrq.kbqgk(this.currentBufferOwner);
					this.currentBufferOwner = dzieq<byte>.pklaw;
				}
			}
			return num;
		}

		/// <summary>
		/// Each request, send or receive, takes the next number from one counter.
		/// </summary>
		protected virtual long yiwod()
		{
			this.requestId = this.requestId + 1L;
			return this.requestId;
		}

		protected virtual reliu vghua(dzieq<byte> p0, deqwe<tterw> p1, izqwi<int> p2, CancellationToken p3, TimeSpan p4)
		{
			long num = this.yiwod();
			honbd.CancellationPair pair = honbd.CreateCancellationPair(p3, this.receiveCancellation);
			reliu reliu = this.receiveRequestPool.aochv();
			long num2 = num;
			// The timeout is cut to whole milliseconds: 1.5 ms becomes 1.
			reliu.eaddy(p0, this.connectionId, num2, p1, p2, pair.tlfqr.Token, pair.qhqow, (int)p4.TotalMilliseconds, this.receiveFlag, this.receiveRequestPool);
			return reliu;
		}

		private bool IsPendingRead(alltz p0, int p1)
		{
			// True only for an ecneg request that has copied nothing while data is buffered.
			return p0.ecneg && p1 == 0 && this.HasBufferedData();
		}

		private static int GetReceiveStatus(reliu p0)
		{
			bool ibuqr = p0.ibuqr;
			int result;
			if (ibuqr)
			{
				result = 1;
			}
			else
			{
				result = -1;
			}
			return result;
		}

		private async Task OnActorFaultedAsync(Exception p0)
		{
			// Feeds the fault back to the actor node as an error message built by hcgfj.nizwm,
			// with context lpcsp.azzqe.
			await this.actorNode.ttter(hcgfj.nizwm(p0), lpcsp.azzqe).ConfigureAwait(false);
		}

		private async Task ProcessMessageAsync(mmylx<ygpyk> p0, eyypu p1)
		{
			akhtb request = p1.flsyr as akhtb;
			Exception error = null;
			try
			{
				// When the context is not ipbim and the request's perih task is already complete,
				// the message is dropped.
				bool flag = !p1.ipbim && request.perih.IsCompleted;
				if (flag)
				{
					return;
				}
				// nzijp marks an alert or error message, which goes to difet; anything else is a
				// work item run by hnlha.
				bool nzijp = p0.nzijp;
				if (nzijp)
				{
					await this.difet(p0.iausw, request, p1).ConfigureAwait(false);
				}
				else
				{
					await this.hnlha(p0.otyfh, p1).ConfigureAwait(false);
				}
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				bool flag2 = this.lastSendRequest != null && this.lastSendRequest.rhkam == request.rhkam;
				if (flag2)
				{
					this.lastSendRequest = null;
				}
			}
			try
			{
				bool flag3 = error != null;
				if (flag3)
				{
					await this.HandleErrorAsync(error, request.cmstb, null).ConfigureAwait(false);
					request.pekzt(error);
				}
			}
			finally
			{
				// Only a linked source made by CreateCancellationPair is disposed; the channel's
				// own two sources are kept.
				bool flag4 = this.IsForeignSource(request.xakul);
				if (flag4)
				{
					request.xakul.Dispose();
				}
			}
		}

		private static bool IsIgnoredRequest(alltz p0, bool p1)
		{
			// Used by difet only for closing alerts.
			return p1 && p0.sfgrk == ciaux.grlvk;
		}

		private static Task AcknowledgeAsync(object p0, eyypu p1)
		{
			try
			{
				return hympc.gsqfc;
			}
			catch (Exception)
			{
			}
			return hympc.gsqfc;
		}

		private static honbd.CancellationPair CreateCancellationPair(CancellationToken p0, CancellationTokenSource p1)
		{
			CancellationTokenSource cancellationTokenSource = p1;
			// With a cancellable p0 a linked source is made; otherwise the channel's source itself
			// is the combined one.
			bool canBeCanceled = p0.CanBeCanceled;
			if (canBeCanceled)
			{
				cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(p0, p1.Token);
			}
			return new honbd.CancellationPair(p1, cancellationTokenSource);
		}

		private async Task ScheduleCancelAsync()
		{
			// Cancelling receives runs as an actor work item and is awaited.
			await this.fcjli(new Func<Task>(this.CancelPendingReceivesAsync), pgztk.xxrgv).ConfigureAwait(false);
		}

		private async Task InvalidateAsync(Exception p0, eyypu p1)
		{
			try
			{
				try
				{
					this.state.wxrcn();
					this.CancelPendingReceives();
				}
				catch (Exception ex)
				{
					tjnvt.zrwmq(this.logger, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while invalidating channel: {0}", new object[] { ex });
				}
			}
			finally
			{
				// Set in finally so a failure of stopping or cancelling still records p0 in gqhfs,
				// which adsfw later uses to fault the nodes.
				this.state.gqhfs = p0;
				this.state.vvpcu();
			}
			// An fngsc error (the peer asked for an older version) is not passed to errorHandler.
			bool flag = !(p0 is fngsc);
			if (flag)
			{
				Func<hcgfj, eyypu, Task> func = this.errorHandler;
				hcgfj arg = (hcgfj)p0;
				eyypu context = p1;
				bool flag2 = context == null;
				if (flag2)
				{
					// With no context given, lpcsp.azzqe is used, as in fzfrr.
					context = lpcsp.azzqe;
				}
				await func(arg, context).ConfigureAwait(false);
			}
		}

		private static void FaultNode(blssm p0, Exception p1)
		{
			qsgsb.ainvu(() => p0.hriyw(p1));
		}

		private static void CompleteNode(blssm p0)
		{
			qsgsb.ainvu(new Action(p0.qkuhi));
		}

		private async Task HandleErrorAsync(Exception p0, izqwi<int> p1, eyypu p2 = null)
		{
			Exception error = p0;
			try
			{
				tjnvt.zrwmq(this.logger, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", new object[] { p0 });
				// If conversion or invalidation throws, p1 still fails in finally, with whatever
				// error holds by then.
				error = vzywm.mfvzj(p0);
				await this.InvalidateAsync(p0, p2).ConfigureAwait(false);
			}
			finally
			{
				bool flag = p1 != null;
				if (flag)
				{
					p1.hfrtz(error);
				}
			}
		}

		private void CancelPendingReceives()
		{
			// Each queued receive's completion gets ftult before the queue is cleared.
			ssrqg.jfciu<rbzal>(this.pendingReceives, new Action<rbzal>(honbd.FailPendingReceive));
			this.receiveCancellation.Cancel();
			this.pendingReceives.Clear();
			bool flag = this.activeRequests.Count > 0;
			if (flag)
			{
				// ToArray copies the list because Concat is deferred and the list is cleared on
				// the next line.
				this.abandonedRequests = this.abandonedRequests.Concat<alltz>(this.activeRequests.ToArray());
			}
			this.activeRequests.Clear();
		}

		private async Task ProcessPendingReceivesAsync()
		{
			izqwi<int> completion = null;
			Exception error = null;
			try
			{
				// Reset first; obwhn sets it again once it posts to the receive node, and that
				// ends the loop. Example: with three queued reads and data for two, the third is
				// posted and stays in flight.
				this.receivePending = false;
				while (!this.receivePending && this.pendingReceives.Count > 0)
				{
					rbzal pending = this.pendingReceives.Dequeue();
					completion = pending.hmvaq;
					// Completions already ended, for example by ftult or a peer's fatal alert, are
					// skipped.
					bool flag = !completion.mcwdm.IsCompleted;
					if (flag)
					{
						await this.obwhn(pending.wzskf, this.schedule, pending.hmvaq, pending.bjflc, pending.hrrog).ConfigureAwait(false);
					}
				}
			}
			catch (Exception ex)
			{
				error = ex;
			}
			bool flag2 = error != null;
			if (flag2)
			{
				// The failure goes to the last dequeued receive's completion.
				await this.HandleErrorAsync(error, completion, null).ConfigureAwait(false);
			}
		}

		private static bool IsIncomplete(alltz p0)
		{
			return !p0.ecneg;
		}

		private Task<int> EnqueueReceive(dzieq<byte> p0, pgztk p1, CancellationToken p2, TimeSpan p3)
		{
			izqwi<int> p4 = new izqwi<int>();
			// The pooled message carries the target, token, timeout and completion to the actor,
			// and eudbq decides there whether to queue or read.
			honbd.SelfStartReceiveMessage p5 = this.receiveMessagePool.aochv();
			p5.naajg(this, p0, p2, p3, p4, this.receiveMessagePool);
			return this.fzfrr(p5, p4, p1);
		}

		/// <summary>
		/// Bytes read from the transport after the last record handed on wait for the next receive.
		/// </summary>
		internal bool HasUnreadTransportBytes
		{
			get { return this.receiveFlag; }
		}

		/// <summary>
		/// A receive is in the data-flow: what comes on the socket goes to it.
		/// </summary>
		internal bool ReceiveInFlight
		{
			get { return this.receivePending; }
		}

		private bool HasBufferedData()
		{
			// Data is buffered when currentBuffer has bytes left or a whole buffer is queued.
			return !this.currentBuffer.hgfpu || this.receivedBuffers.Count > 0;
		}

		private void ReleaseBuffers()
		{
			// The owner, not the narrowed currentBuffer, is released, along with every queued
			// buffer.
			itnrq.kbqgk(this.currentBufferOwner);
			while (this.receivedBuffers.Count > 0)
			{
				dzieq<byte> dzieq = this.receivedBuffers.Dequeue();
				itnrq.kbqgk(dzieq);
			}
		}

		private static khlec CreateCloseNotifyAlert()
		{
			return new khlec(tdwbk.Warning, jlldc.CloseNotify);
		}

		/// <summary>
		/// The record data for an alert: level and description (RFC 8446 6), with the alert kept as
		/// the content so the log can show it. No alert gives an empty alert record.
		/// </summary>
		protected static eurab zgnyt(deqwe<khlec> p0)
		{
			return p0.odmne<eurab>(
				alert => new eurab(new dzieq<byte>(new byte[] { (byte)alert.gjtxx, (byte)alert.xlloi }), wjbac.feeei, new deqwe<object>(alert)),
				() => new eurab(dzieq<byte>.pklaw, wjbac.feeei, deqwe<object>.pmvke));
		}

		private bool IsForeignSource(CancellationTokenSource p0)
		{
			// True only for a source other than the channel's two, in practice a linked one from
			// CreateCancellationPair.
			return !object.ReferenceEquals(p0, this.receiveCancellation) && !object.ReferenceEquals(p0, this.sendCancellation);
		}

		private static bool ShouldAcceptMessage(mmylx<ygpyk> p0, eyypu p1)
		{
			// qmtpb messages are always accepted; alert or error messages are accepted when mkzrw
			// is set or thpkd.zefof agrees.
			bool qmtpb = p0.qmtpb;
			bool result;
			if (qmtpb)
			{
				result = true;
			}
			else if (p0.iausw.mkzrw)
			{
				result = true;
			}
			else
			{
				result = thpkd.zefof(p0.iausw);
			}
			return result;
		}

		private static Task OnActorCompleted()
		{
			return hympc.gsqfc;
		}

		private static honbd.SelfStartSendMessage CreateSendMessage()
		{
			return new honbd.SelfStartSendMessage();
		}

		private static honbd.SelfStartReceiveMessage CreateReceiveMessage()
		{
			return new honbd.SelfStartReceiveMessage();
		}

		private Task GetLastSendTask()
		{
			// Read each time it is called, so vuqgd waits for the send recorded last, not one
			// recorded at an earlier point.
			return this.lastSendTask.gxujb;
		}

		private void FaultNodes(Exception p0)
		{
			qsgsb.ainvu(() => this.nrqph(p0));
		}

		private void CompleteNodes()
		{
			qsgsb.ainvu(new Action(this.pakfo));
		}

		private Task GetActorCompletion()
		{
			return this.actorNode.fsady;
		}

		private static void DestroyScheduleItem(tterw p0)
		{
			// gjlgb runs before Dispose, in the same order qfbiv uses.
			p0.gjlgb();
			p0.Dispose();
		}

		private static void NoOp()
		{
		}

		private void DisposeReceiveMessagePool()
		{
			this.receiveMessagePool.Dispose();
		}

		private void DisposeSendMessagePool()
		{
			this.sendMessagePool.Dispose();
		}

		private void DisposeReceiveRequestPool()
		{
			this.receiveRequestPool.Dispose();
		}

		private void DisposeSendRequestPool()
		{
			this.sendRequestPool.Dispose();
		}

		private Task CancelPendingReceivesAsync()
		{
			this.CancelPendingReceives();
			return hympc.gsqfc;
		}

		private static void FailPendingReceive(rbzal p0)
		{
			// Gives a queued receive's completion ftult when receives are cancelled.
			p0.hmvaq.ftult();
		}

		private const string ChannelName = "TlsDataFlowChannel";

		private const string SendRejectedMessage = "SendAsync - could not accept input.";

		private const string ReceiveRejectedMessage = "ReceiveAsync - could not accept input.";

		public const string kfqyy = "TlsDataFlowChannel (1.3): ";

		private const int NoResult = -1;

		private const int ZeroResult = 0;

		private const int SingleResult = 1;

		private const int FailedResult = -1;

		private const string EmptyHandshakeDataMessage = "Send operation failed. Data for handshake message/alert should not be empty.";

		private const int PoolSize = 3;

		private readonly yvnhc<mmylx<ygpyk>> actorNode;

		private readonly Func<Task> dataFlowTaskFactory;

		private readonly fvldy actorController;

		private readonly asxrp state;

		private readonly vujbm logger;

		private readonly vbnbz<object> controlNode;

		private readonly Func<alltz, eyypu> contextFactory;

		private readonly Func<hcgfj, eyypu, Task> errorHandler;

		private readonly Func<mmylx<ygpyk>, eyypu, Task> messageHandler;

		/// <summary>
		/// Received record data not yet copied out, in arrival order.
		/// </summary>
		private readonly Queue<dzieq<byte>> receivedBuffers;

		private readonly vbnbz<mmylx<reliu>> receiveNode;

		/// <summary>
		/// Receives that arrived while another was in flight; ProcessPendingReceivesAsync starts
		/// them one by one.
		/// </summary>
		private readonly Queue<rbzal> pendingReceives;

		private readonly List<akhtb> activeRequests;

		private readonly vbnbz<mmylx<rmlmk>> sendNode;

		private readonly jjpoe settings;

		private readonly int connectionId;

		private readonly CancellationTokenSource receiveCancellation;

		private readonly CancellationTokenSource sendCancellation;

		private readonly string disposedMessage;

		private readonly kpurs<Task> lastSendTask;

		/// <summary>
		/// True from when obwhn posts to the receive node until ProcessPendingReceivesAsync resets
		/// it.
		/// </summary>
		private bool receivePending;

		/// <summary>
		/// The schedule new sends use unless the message brings its own; replaced by qfbiv and
		/// after each send.
		/// </summary>
		private deqwe<tterw> schedule;

		private dzieq<byte> currentBuffer;

		private dzieq<byte> currentBufferOwner;

		private long requestId;

		private bool receiveFlag;

		private readonly mtwck<honbd.SelfStartSendMessage> sendMessagePool;

		private readonly mtwck<honbd.SelfStartReceiveMessage> receiveMessagePool;

		private readonly mtwck<reliu> receiveRequestPool;

		private readonly mtwck<rmlmk> sendRequestPool;

		/// <summary>
		/// The send posted most recently by anqox; qfbiv calls veqfm on it.
		/// </summary>
		private rmlmk lastSendRequest;

		private IEnumerable<alltz> abandonedRequests;

		private struct CancellationPair
		{
			/// <summary>
			/// dataFlowCts is the channel's source and must be set; combinedCts is either a linked
			/// source or the same object.
			/// </summary>
			public CancellationPair(CancellationTokenSource dataFlowCts, CancellationTokenSource combinedCts)
				: this()
			{
				bool flag = dataFlowCts == null;
				if (flag)
				{
					throw new ArgumentNullException("dataFlowCts");
				}
				this.tlfqr = combinedCts;
				this.qhqow = dataFlowCts;
			}

			public CancellationTokenSource qhqow
			{
				get
				{
					return this.dataFlowSource;
				}
				private set
				{
					this.dataFlowSource = value;
				}
			}

			public CancellationTokenSource tlfqr
			{
				get
				{
					return this.combinedSource;
				}
				private set
				{
					this.combinedSource = value;
				}
			}

			private CancellationTokenSource dataFlowSource;

			private CancellationTokenSource combinedSource;
		}

		/// <summary>
		/// A pooled send: zceyz fills it, the actor runs eudbq through njeuh and wvjtm, and lgxti
		/// clears it and returns it to its pool when mruul.fhvvn is set.
		/// </summary>
		private class SelfStartSendMessage : ounlc, ygpyk
		{
			private honbd owner;

			private eurab sendInfo;

			private deqwe<tterw> sendSchedule;

			private deqwe<tterw> nextSchedule;

			private bool sharedCompletion;

			private mtwck<honbd.SelfStartSendMessage> pool;

			private izqwi<int> completion;

			public Task njeuh(pshef p0)
			{
				return p0.wvjtm(this);
			}

			public moqzy eabra
			{
				get
				{
					return moqzy.rzclh;
				}
			}

			public izqwi<int> irzai
			{
				get
				{
					return this.completion;
				}
				private set
				{
					this.completion = value;
				}
			}

			public async Task eudbq()
			{
				try
				{
					try
					{
						this.owner.psqaf();
						this.owner.novsi();
						// The schedule comes from sendSchedule and the channel's current one
						// through fdnal.
						deqwe<tterw> effectiveSchedule = this.sendSchedule.fdnal(this.owner.msipd);
						await this.owner.anqox(this.sendInfo, effectiveSchedule, this.irzai, CancellationToken.None).ConfigureAwait(false);
						// Runs only when anqox did not throw, so a failed send leaves the
						// channel's schedule as it was.
						this.owner.schedule = this.nextSchedule.fdnal(this.owner.schedule);
					}
					catch (Exception p0)
					{
						// Send failures fail only the completion and are not thrown, so wvjtm does
						// not invalidate the channel for them.
						this.irzai.hfrtz(p0);
					}
				}
				finally
				{
					// mggji runs only for sends with their own completion, in step with the vvpcu
					// rule in uftcg.
					bool flag = !this.sharedCompletion;
					if (flag)
					{
						this.owner.state.mggji();
					}
				}
			}

			public void zceyz(honbd p0, eurab p1, deqwe<tterw> p2, deqwe<tterw> p3, izqwi<int> p4, bool p5, mtwck<honbd.SelfStartSendMessage> p6)
			{
				this.owner = p0;
				this.sendInfo = p1;
				this.sendSchedule = p2;
				this.nextSchedule = p3;
				this.irzai = p4;
				this.sharedCompletion = p5;
				this.pool = p6;
			}

			public void lgxti()
			{
				this.owner = null;
				this.sendInfo = null;
				this.sendSchedule = null;
				this.nextSchedule = null;
				this.sharedCompletion = false;
				bool flag = !mruul.fhvvn;
				if (!flag)
				{
					bool flag2 = this.pool == null;
					if (!flag2)
					{
						this.pool.gnfdd(this);
					}
				}
				this.pool = null;
			}

			public eyypu bkuip()
			{
				return lpcsp.sugej;
			}
		}

		/// <summary>
		/// A pooled receive: it queues behind a receive in flight or reads at once through obwhn,
		/// and is recycled like the send message.
		/// </summary>
		private class SelfStartReceiveMessage : ounlc, ygpyk
		{
			private honbd owner;

			private dzieq<byte> buffer;

			private CancellationToken cancellationToken;

			private TimeSpan timeout;

			private mtwck<honbd.SelfStartReceiveMessage> pool;

			private izqwi<int> completion;

			public Task njeuh(pshef p0)
			{
				return p0.wvjtm(this);
			}

			public moqzy eabra
			{
				get
				{
					return moqzy.dxxmv;
				}
			}

			public izqwi<int> irzai
			{
				get
				{
					return this.completion;
				}
				private set
				{
					this.completion = value;
				}
			}

			public Task eudbq()
			{
				Task result;
				try
				{
					this.owner.psqaf();
					this.owner.xqtdb();
					// While a receive is in flight, the request is only queued and its completion
					// stays open until ProcessPendingReceivesAsync reaches it.
					bool flag = this.owner.receivePending;
					if (flag)
					{
						rbzal item = new rbzal(this.buffer, this.irzai, this.cancellationToken, this.timeout);
						this.owner.pendingReceives.Enqueue(item);
						result = hympc.gsqfc;
					}
					else
					{
						deqwe<tterw> currentSchedule = this.owner.schedule;
						result = this.owner.obwhn(this.buffer, currentSchedule, this.irzai, this.cancellationToken, this.timeout);
					}
				}
				catch (Exception p)
				{
					// Unlike a send, the failure is thrown again, so wvjtm also invalidates the
					// channel.
					this.irzai.hfrtz(p);
					throw;
				}
				return result;
			}

			public void naajg(honbd p0, dzieq<byte> p1, CancellationToken p2, TimeSpan p3, izqwi<int> p4, mtwck<honbd.SelfStartReceiveMessage> p5)
			{
				this.owner = p0;
				this.buffer = p1;
				this.cancellationToken = p2;
				this.timeout = p3;
				this.irzai = p4;
				this.pool = p5;
			}

			public void lgxti()
			{
				this.owner = null;
				// Reset so a pooled message keeps no caller buffer, token or timeout.
				this.buffer = dzieq<byte>.pklaw;
				this.cancellationToken = CancellationToken.None;
				this.timeout = TimeSpan.Zero;
				bool flag = !mruul.fhvvn;
				if (!flag)
				{
					bool flag2 = this.pool == null;
					if (!flag2)
					{
						this.pool.gnfdd(this);
					}
				}
				this.pool = null;
			}

			public eyypu bkuip()
			{
				return lpcsp.sfcln;
			}
		}
	}
}
