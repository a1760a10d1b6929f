/*
 * Drives a TLS handshake through a dataflow pipeline. RunHandshakeAsync sends an opening message
 * to the handshake message node. It then waits on the shared completion object in
 * handshakeCompletion, which only CompleteHandshake passes a result to. Incoming messages reach
 * ProcessMessageAsync through the action node built in the constructor, and are routed to
 * ProcessStateMessageAsync or ProcessFailureAsync. Most public members check disposal and then
 * forward to that action node. Once the handshake has finished, state messages only refresh
 * handshakeState and may schedule a key update; ogxou must run before egwis is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
    internal class gmmlt : pgkqj, dsoxq, System.IDisposable, aykff<mmylx<mptrx>, zhqce>, vbnbz<mmylx<mptrx>>, blssm
    {
        public const string lldmu = "Could not start handshake. Handshake dataflow node rejected initial message.";
        public const string vmcyn = "Handshake task is not available. Use method StartHandshakeAsync first!";
        public const string kokqt = "Handshake failed for unknown reason.";
        public const string lqqtr = "Handshake failed due to: ";
        public const string quklx = "The handshake has timed out.";
        private const string NodeName = "DataflowHandshakeController";
        /// <summary>
        /// Stays null until ogxou installs a completion object, so several methods treat null as
        /// "handshake not started" and do nothing.
        /// </summary>
        private readonly kpurs<izqwi<object>> handshakeCompletion;
        private readonly fvldy activeFlag;
        private readonly fvldy completionRequestedFlag;
        private readonly vbnbz<mmylx<sbnsj>> handshakeMessageNode;
        private readonly yvnhc<mmylx<mptrx>> actionNode;
        private readonly pshef dataFlowChannel;
        private volatile bool disposed;
        private volatile bgtxa handshakeState;
        /// <summary>
        /// Countdown seeded from the context on first use and reset to null each time it reaches
        /// zero, so every round reseeds it.
        /// </summary>
        private int? remainingMessages;
        private readonly exokn endPointRole;
        private readonly wopvz connectionInfo;
        /// <summary>
        /// The first failure held back while in state gcivp or muknk with sfgrk equal to grlvk; a
        /// later failure is wrapped together with it.
        /// </summary>
        private hcgfj deferredFailure;
        /// <summary>
        /// The last trigger source a key update was scheduled for; it is compared by reference so
        /// the same source is never scheduled twice in a row.
        /// </summary>
        private euqhz keyUpdateSource;
        /// <summary>
        /// Cancels the pending wait on the current trigger, both when a new source replaces it and
        /// during teardown in wxcyb.
        /// </summary>
        private CancellationTokenSource keyUpdateCancellation;

        public gmmlt(pshef tlsDataFlowChannel, vbnbz<mmylx<sbnsj>> handshakeMessageNode, exokn endPointRole, wopvz tlsConnectionInfo)
        {
            if (tlsDataFlowChannel == null)
            {
                throw new System.ArgumentNullException("tlsDataFlowChannel");
            }
            if (handshakeMessageNode == null)
            {
                throw new System.ArgumentNullException("handshakeMessageNode");
            }
            if (tlsConnectionInfo == null)
            {
                throw new System.ArgumentNullException("tlsConnectionInfo");
            }
            // The default enum value is rejected, so the role always names a real side and
            // RunHandshakeAsync can choose its opening message.
            if (endPointRole == default(exokn))
            {
                throw new System.ArgumentException("endPointRole");
            }
            this.dataFlowChannel = tlsDataFlowChannel;
            this.handshakeMessageNode = handshakeMessageNode;
            this.endPointRole = endPointRole;
            this.connectionInfo = tlsConnectionInfo;
            this.activeFlag = new fvldy();
            this.activeFlag.gesqn();
            // Input completion and input faults both post one final message back through this
            // node, so end-of-input also reaches ProcessMessageAsync in order after earlier
            // messages.
            this.actionNode = uuwgp.znqwj<mmylx<mptrx>>(new pheiu<mmylx<mptrx>>(new System.Func<mmylx<mptrx>, eyypu, System.Threading.Tasks.Task>(this.ProcessMessageAsync), pseik.vljnz)
            {
                wgtfx = NodeName
            }, new System.Func<System.Threading.Tasks.Task>(this.OnInputCompletedAsync), new System.Func<System.Exception, System.Threading.Tasks.Task>(this.OnInputFaultedAsync), this.activeFlag);
            this.handshakeState = bgtxa.qjpho;
            this.handshakeCompletion = new kpurs<izqwi<object>>();
            this.disposed = false;
            this.completionRequestedFlag = new fvldy();
            this.remainingMessages = null;
            this.deferredFailure = null;
            this.keyUpdateSource = null;
            this.keyUpdateCancellation = null;
        }

        public virtual System.Threading.Tasks.Task<bgtxa> qyljy()
        {
            this.jgbop();
            return izmys.tyxkz<bgtxa>(this.handshakeState);
        }

        public virtual System.Threading.Tasks.Task ogxou(njuhw handshakeSettings)
        {
            this.jgbop();
            if (handshakeSettings == null)
            {
                throw new System.ArgumentNullException("handshakeSettings");
            }
            // The first read is a fast path: once a completion object exists, later callers get
            // its task and never start a second handshake.
            izqwi<System.Object> current = this.handshakeCompletion.gxujb;
            if (current != null)
            {
                return current.mcwdm;
            }
            // The compare-and-set succeeds only while the slot is still null. Only the winning
            // caller runs RunHandshakeAsync, and a racing loser returns the task the winner
            // installed.
            if (this.handshakeCompletion.njyox(new izqwi<System.Object>(), (existing, candidate) => existing == null))
            {
                return this.RunHandshakeAsync(handshakeSettings);
            }
            return this.handshakeCompletion.gxujb.mcwdm;
        }

        public virtual void ajzxd()
        {
            this.jgbop();
            this.actionNode.ajzxd();
        }

        /// <summary>
        /// CompleteHandshake(null) does nothing unless a handshake is started and unfinished; if it
        /// is, the handshake is ended with an imftc carrying kokqt, unless exyfo.zzaxd accepts
        /// null.
        /// </summary>
        public virtual void qkuhi()
        {
            this.jgbop();
            try
            {
                this.CompleteHandshake(null);
                // qkuhi and hriyw gate on the same flag call, so the action node is told to
                // complete or fault only when that call returns true.
                if (this.completionRequestedFlag.gesqn())
                {
                    this.actionNode.qkuhi();
                }
            }
            catch (System.Exception exception)
            {
                this.CompleteHandshake(exception);
            }
        }

        public virtual void hriyw(System.Exception exception)
        {
            this.jgbop();
            try
            {
                if (this.completionRequestedFlag.gesqn())
                {
                    this.actionNode.hriyw(exception);
                }
            }
            catch (System.Exception failure)
            {
                this.CompleteHandshake(failure);
            }
        }

        /// <summary>
        /// Message posting methods hand straight to the action node, which runs ProcessMessageAsync
        /// for each accepted message.
        /// </summary>
        public virtual System.Threading.Tasks.Task ttter(mmylx<mptrx> message, eyypu context)
        {
            this.jgbop();
            return this.actionNode.ttter(message, context);
        }

        public void ndgbq(mmylx<mptrx> message, eyypu context)
        {
            this.jgbop();
            this.actionNode.ndgbq(message, context);
        }

        public virtual bool hmswv(mmylx<mptrx> message, eyypu context)
        {
            this.jgbop();
            return this.actionNode.hmswv(message, context);
        }

        public async System.Threading.Tasks.Task yviyf()
        {
            await this.wxcyb().ConfigureAwait(false);
        }

        public void hlgcm(vbnbz<zhqce> target)
        {
            this.jgbop();
        }

        public void Dispose()
        {
            // Blocks the caller until the async teardown in wxcyb has finished.
            izmys.enwbe(this.yviyf()).Wait();
        }


        public string wgtfx
        {
            get
            {
                this.jgbop();
                return this.actionNode.wgtfx;
            }
            set
            {
                this.jgbop();
                this.actionNode.wgtfx = value;
            }
        }

        /// <summary>
        /// Throws vmcyn until ogxou has installed the completion object.
        /// </summary>
        public System.Threading.Tasks.Task egwis
        {
            get
            {
                this.jgbop();
                izqwi<System.Object> completion = this.handshakeCompletion.gxujb;
                if (completion == null)
                {
                    throw new System.InvalidOperationException(vmcyn);
                }
                return completion.mcwdm;
            }
        }

        public System.Threading.Tasks.Task fsady
        {
            get
            {
                this.jgbop();
                return this.actionNode.drumw;
            }
        }

        public System.Collections.Generic.IEnumerable<blssm> xszic
        {
            get
            {
                this.jgbop();
                return Enumerable.Empty<blssm>();
            }
        }

        public override string ToString()
        {
            this.jgbop();
            return licmh.cubxy("{0} : {1}", new object[]
            {
        this.wgtfx,
        this.actionNode
            });
        }

        /// <summary>
        /// Most public members call this first, so after wxcyb sets disposed they go through
        /// ywjvt.uycel instead of touching the node.
        /// </summary>
        protected virtual void jgbop()
        {
            if (this.disposed)
            {
                ywjvt.uycel(base.GetType());
            }
        }

        /// <summary>
        /// disposed is set last because qkuhi, called first, runs jgbop itself. The node is shut
        /// down via mkhxx before a pending key-update wait is cancelled.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task wxcyb()
        {
            qsgsb.ainvu(new System.Action(this.qkuhi));
            this.activeFlag.ofmzz();
            await qsgsb.ngdnh(new System.Func<System.Threading.Tasks.Task>(this.actionNode.mkhxx)).ConfigureAwait(false);
            CancellationTokenSource cancellation = this.keyUpdateCancellation;
            if (cancellation != null)
            {
                cancellation.Cancel();
            }
            this.disposed = true;
        }

        private async System.Threading.Tasks.Task PostFinalMessageAsync(deqwe<System.Exception> failure)
        {
            // pmvke stands for normal end of input and an exception for a fault; either way the
            // message is posted through the action node like any other.
            mmylx<mptrx> finalMessage = hcgfj.nizwm(failure);
            await this.actionNode.ttter(finalMessage, lpcsp.azzqe).ConfigureAwait(false);
        }

        private System.Threading.Tasks.Task OnInputCompletedAsync()
        {
            return this.PostFinalMessageAsync(deqwe<System.Exception>.pmvke);
        }

        private System.Threading.Tasks.Task OnInputFaultedAsync(System.Exception exception)
        {
            return this.PostFinalMessageAsync(exception);
        }

        /// <summary>
        /// The aixxt role opens with sdver and every other role with ohxfb; both are built from the
        /// same settings.
        /// </summary>
        private async System.Threading.Tasks.Task RunHandshakeAsync(njuhw handshakeSettings)
        {
            eyypu context = await this.dataFlowChannel.mzkuv().ConfigureAwait(false);
            sbnsj initialMessage;
            if (this.endPointRole != exokn.aixxt)
            {
                initialMessage = new ohxfb(handshakeSettings);
            }
            else
            {
                initialMessage = new sdver(handshakeSettings);
            }
            mmylx<sbnsj> wrappedMessage = rlphg.trabs<sbnsj>(initialMessage);
            if (!this.handshakeMessageNode.hmswv(wrappedMessage, context))
            {
                throw new imftc(lldmu);
            }
            try
            {
                // A send failure ends the handshake through CompleteHandshake instead of escaping
                // here, so the await below still yields the recorded outcome.
                await this.handshakeMessageNode.ttter(wrappedMessage, context).ConfigureAwait(false);
            }
            catch (System.Exception exception)
            {
                this.CompleteHandshake(exception);
            }
            // The caller's task finishes only when the shared completion object does, not when the
            // opening message is accepted.
            await this.handshakeCompletion.gxujb.mcwdm.ConfigureAwait(false);
        }

        private async System.Threading.Tasks.Task ProcessMessageAsync(mmylx<mptrx> message, eyypu context)
        {
            try
            {
                this.jgbop();
                // Messages that arrive before ogxou started a handshake are dropped.
                if (this.handshakeCompletion.gxujb == null)
                {
                    return;
                }
                // After completion only qmtpb messages update the state, and no failure or state
                // handler runs.
                if (this.handshakeCompletion.gxujb.mcwdm.IsCompleted)
                {
                    if (message.qmtpb)
                    {
                        this.handshakeState = message.otyfh.lvebh;
                    }
                    this.ScheduleKeyUpdate(message);
                    return;
                }
                System.Func<hcgfj, System.Threading.Tasks.Task> failureHandler =
                    (hcgfj failure) => this.ProcessFailureAsync(failure, context.flsyr);
                System.Func<mptrx, System.Threading.Tasks.Task> stateHandler =
                    (mptrx state) => this.ProcessStateMessageAsync(state, context);
                // pugoo calls exactly one of the two handlers, depending on whether the message
                // carries a failure or a state.
                await message.pugoo<System.Threading.Tasks.Task>(failureHandler, stateHandler).ConfigureAwait(false);
                if (this.handshakeCompletion.gxujb.mcwdm.IsCompleted)
                {
                    // If this message just finished the handshake, a key update is scheduled from
                    // it straight away.
                    this.ScheduleKeyUpdate(message);
                }
            }
            catch (System.Exception exception)
            {
                // Any exception is logged and fails the handshake rather than faulting the action
                // node.
                tjnvt.ubaoc(context.hmicb, Rebex.LogLevel.Error, "TLS", "An error occurred during handshake:", exception);
                this.CompleteHandshake(exception);
            }
        }

        private void ScheduleKeyUpdate(mmylx<mptrx> message)
        {
            // Nothing is scheduled for nzijp messages or for the qimql and fzsvw states.
            if (!message.nzijp && message.otyfh.lvebh != bgtxa.qimql && message.otyfh.lvebh != bgtxa.fzsvw)
            {
                euqhz bgziy = message.otyfh.jmlqm.rfcmq().bgziy;
                if (!object.ReferenceEquals(this.keyUpdateSource, bgziy))
                {
                    if (this.keyUpdateCancellation != null)
                    {
                        this.keyUpdateCancellation.Cancel();
                    }
                    this.keyUpdateCancellation = new System.Threading.CancellationTokenSource();
                    // The continuation runs InitiateKeyUpdateAsync after the source's knpnp wait
                    // ends, whether it finished, faulted or was cancelled by the token.
                    izmys.rppnw<ciaux, System.Threading.Tasks.Task>(izmys.hjsvb<ciaux>(bgziy.knpnp, this.keyUpdateCancellation.Token), new System.Func<System.Threading.Tasks.Task<ciaux>, System.Threading.Tasks.Task>(this.InitiateKeyUpdateAsync));
                    this.keyUpdateSource = bgziy;
                }
            }
        }

        /// <summary>
        /// Runs as a detached continuation, so every error is logged here and none is rethrown. A
        /// cancelled or faulted trigger sends nothing; otherwise a qaedd message goes to the
        /// handshake message node with a fresh context.
        /// </summary>
        private async System.Threading.Tasks.Task InitiateKeyUpdateAsync(System.Threading.Tasks.Task<ciaux> trigger)
        {
            try
            {
                if (trigger.IsCanceled || trigger.IsFaulted)
                {
                    ywjvt.xcuxk("HandshakeController-initiateKeyUpdate maxRecordsReachedTask failed", trigger.Exception);
                    return;
                }
                eyypu config = await this.dataFlowChannel.mzkuv().ConfigureAwait(false);
                await this.handshakeMessageNode.ttter(rlphg.trabs<sbnsj>(new qaedd()), config).ConfigureAwait(false);
            }
            catch (System.Exception exception)
            {
                ywjvt.xcuxk("HandshakeController-initiateKeyUpdate method failed", exception);
            }
        }

        private async System.Threading.Tasks.Task ProcessStateMessageAsync(mptrx message, eyypu context)
        {
            try
            {
                bgtxa lvebh = message.lvebh;
                this.handshakeState = lvebh;
                this.UpdateConnectionInfo();
                // Once the handshake has completed, every state message calls ivobu on its context
                // and skips the countdown.
                if (this.egwis.IsCompleted)
                {
                    context.ivobu();
                    return;
                }
                if (this.ConsumeMessageCount(context))
                {
                    context.ivobu();
                    // tvsof(pgztk.cyjxm) runs only on the message that brings the countdown to
                    // zero.
                    await this.dataFlowChannel.tvsof(pgztk.cyjxm).ConfigureAwait(false);
                }
            }
            catch (System.Exception exception)
            {
                this.CompleteHandshake(exception);
            }
        }

        /// <summary>
        /// Example: with efnmz of 3, the count goes null to 3, then 2, 1 and 0, so only the third
        /// call returns true and the count is reset to null. If efnmz is 0, the first call leaves
        /// -1 and the count keeps falling without returning true.
        /// </summary>
        private bool ConsumeMessageCount(eyypu context)
        {
            if (!this.remainingMessages.HasValue)
            {
                this.remainingMessages = context.flsyr.efnmz;
            }
            this.remainingMessages--;
            if (this.remainingMessages == 0)
            {
                this.remainingMessages = null;
                return true;
            }
            return false;
        }

        private void UpdateConnectionInfo()
        {
            // ProcessMessageAsync already ensured a completion object exists, so gxujb is non-null
            // here. States not listed change nothing.
            switch (this.handshakeState)
            {
                case bgtxa.lthxi:
                case bgtxa.fsyso:
                    this.connectionInfo.omzqe();
                    // tpdph runs only when bqavg(null) is false and the handshake task already
                    // faulted or was cancelled.
                    if (!this.handshakeCompletion.gxujb.bqavg(null) && (this.handshakeCompletion.gxujb.mcwdm.IsFaulted || this.handshakeCompletion.gxujb.mcwdm.IsCanceled))
                    {
                        this.connectionInfo.tpdph();
                        return;
                    }
                    break;
                case bgtxa.fzsvw:
                case bgtxa.qimql:
                    this.CompleteHandshake(null);
                    break;
            }
        }

        private async System.Threading.Tasks.Task ProcessFailureAsync(hcgfj failure, alltz settings)
        {
            try
            {
                // While in gcivp or muknk with sfgrk equal to grlvk, the failure is stored rather
                // than raised; only the first one is kept.
                if (settings.sfgrk == ciaux.grlvk && (this.handshakeState == bgtxa.gcivp || this.handshakeState == bgtxa.muknk))
                {
                    if (this.deferredFailure == null)
                    {
                        this.deferredFailure = failure;
                    }
                    return;
                }
                if (thpkd.kbwfo(failure))
                {
                    // When thpkd.kbwfo accepts the failure, the wait from qsgsb.gtvvm on
                    // settings.perih comes before the handshake is ended.
                    await qsgsb.gtvvm<int>(() => settings.perih).ConfigureAwait(false);
                }
                // The failure's own exception is preferred; otherwise a vzywm is built from the
                // alert text, or from kokqt if there is no alert.
                System.Exception raisedInside = failure.yjdpv.guwmf(new vzywm(failure.rllrq.odmne<string>((khlec alert) =>
                alert.gjktr(), () => kokqt)));
                // A stored earlier failure with a value is wrapped with this one in an
                // AggregateException, the current exception first.
                if (this.deferredFailure != null && this.deferredFailure.yjdpv.xtkrj)
                {
                    raisedInside = new System.AggregateException(new System.Exception[]
                    {
          raisedInside,
          this.deferredFailure.yjdpv.rfcmq()
                    });
                }
                this.CompleteHandshake(raisedInside);
            }
            catch (System.Exception exception)
            {
                this.CompleteHandshake(exception);
            }
        }

        private void CompleteHandshake(System.Exception exception)
        {
            izqwi<System.Object> completion = this.handshakeCompletion.gxujb;
            // The first outcome wins; later calls, and calls before the handshake started, do
            // nothing.
            if (completion == null || completion.mcwdm.IsCompleted)
            {
                return;
            }
            if (exception != null)
            {
                ywjvt.xcuxk("Handshake task completed - exception: ", exception);
            }
            // exyfo.zzaxd chooses a timeout imftc with message quklx and the Timeout status.
            // Otherwise an exception with Message "x" gives "Handshake failed due to: x".
            imftc failure = exyfo.zzaxd(exception) ? new imftc(quklx, exception, Rebex.Net.NetworkSessionExceptionStatus.Timeout) : new imftc(GetFailureMessage(exception), exception);
            this.handshakeCompletion.gxujb.hfrtz(failure);
        }

        private static string GetFailureMessage(System.Exception exception)
        {
            if (exception != null)
            {
                return licmh.cubxy("{0}{1}", new object[]
                {
          lqqtr,
          exception.Message
                });
            }
            // A null exception gets the generic kokqt message.
            return kokqt;
        }
    }
}
