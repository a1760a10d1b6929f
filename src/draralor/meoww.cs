/*
 * Builds, for each channel, a TLS 1.3 processing graph of named nodes. Nodes are made by the ntgql
 * and honfi factories, and the hlgcm calls connect each node to the targets listed after it.
 * Received bytes flow from the receive proxy through record deserialization and validation, then
 * split into application data, alerts, change-cipher-spec and handshake messages. Handshake
 * messages pass a downgrade check, processing, sending and error handling, and every outgoing
 * message ends at handshakeController.mhgpn. The buffer pools, serializer contexts and handshake
 * state factory are created once per instance and shared by every graph it builds. Disposal
 * through yviyf makes later uouut calls fail via isznd.
 */
using System;
using Rebex.Net;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// A single static instance, built with a qzgrl factory, is exposed through fksmj, so every
    /// channel obtained that way shares this object's pools and contexts.
    /// </summary>
    internal class meoww : ucmdh, dsoxq
    {
        /// <summary>
        /// Capacity of the per-channel akpkj handler pool created in uouut.
        /// </summary>
        private const int HandlerPoolSize = 5;
        /// <summary>
        /// Passed to gsuij when settings.sfgrk is uhhjb or pgxnk; any other value uses
        /// SingleHandlerCount.
        /// </summary>
        private const int DoubleHandlerCount = 2;
        private const int SingleHandlerCount = 1;

        /// <summary>
        /// These strings are only assigned to each node's wgtfx; ErrorHandlerName is reused by four
        /// error nodes and DowngradeTlsName by two.
        /// </summary>
        private const string ErrorHandlerName = "Error_Handler";
        private const string ReceiveChannelName = "Receive_Channel";
        private const string ReceiveProxyName = "Receive_proxy";
        private const string SendChannelName = "Send_Channel";
        private const string RecordSerializerName = "Record_Serializer";
        private const string RecordDeserializerName = "Record_Deserializer";
        private const string RecordFragmentName = "Record_Fragment";
        private const string AlertDataToChannelMessageName = "AlertData2ChannelMessage";
        private const string AppDataToChannelMessageName = "AppData2ChannelMessage";
        private const string HandshakeFragmentName = "Handshake_Fragment";
        private const string HandshakeDeserializerName = "Handshake_Deserializer";
        private const string ProcessHandshakeMessageName = "Process_Handshake_Message";
        private const string HandshakeToChannelMessageName = "Handshake2ChannelMessage";
        private const string SendHandshakeMessageName = "Send_Handshake_Message";
        private const string ValidateFullRecordName = "Validate_Full_Record";
        private const string ValidateRecordFragmentName = "Validate_Record_Fragment";
        private const string AlertDeserializerName = "Alert_Deserializer";
        private const string ChangeCipherSpecName = "ChangeCipherSpecNode (Compatibility layer)";
        private const string LoggerName = "Logger";
        private const string DowngradeTlsName = "DowngradeTls";
        private const string ReceiveProxyInitName = "ReceiveProxy-InitProcessRecordFragment";

        private readonly uemvv alertSettings;

        private readonly vtfit errorSettings;

        private readonly cnmoq handshakeConnectionStateFactory;
        private readonly zkged handshakeMessageDeserializer;
        private readonly gdhgk recordDeserializerContext;

        private readonly bzksz recordSerializerContext;

        /// <summary>
        /// Set only after juzfw has finished without throwing, and read by isznd.
        /// </summary>
        private bool disposed;

        private readonly wumbz handshakeProcessorContext;
        /// <summary>
        /// Two separate pools come from CreateBufferPool: this one backs record deserialization,
        /// and handshakeBufferPool backs the handshake message deserializers.
        /// </summary>
        private readonly osncj recordBufferPool;
        private readonly osncj handshakeBufferPool;

        /// <summary>
        /// The argument is checked before any resource is created. recordBufferPool must exist
        /// before recordDeserializerContext, and handshakeBufferPool before the handshake
        /// deserializer, because each is passed to the next constructor.
        /// </summary>
        public meoww(cnmoq handshakeConnectionStateFactory)
        {
            if (handshakeConnectionStateFactory == null) throw new ArgumentNullException("handshakeConnectionStateFactory");
            this.recordSerializerContext = new bzksz(new orndy());
            this.recordBufferPool = CreateBufferPool();
            this.recordDeserializerContext = new gdhgk(this.recordBufferPool);
            this.handshakeConnectionStateFactory = handshakeConnectionStateFactory;
            this.handshakeBufferPool = CreateBufferPool();
            this.handshakeMessageDeserializer = CreateHandshakeDeserializer(this.handshakeBufferPool);
            this.alertSettings = new uemvv();
            this.errorSettings = new vtfit();
            // The field is typed wumbz but holds an rrzkf, and the same object is handed to every
            // processHandshake node built by uouut.
            this.handshakeProcessorContext = new rrzkf();
        }

        /// <summary>
        /// Returns the shared instance created by the static initializer.
        /// </summary>
        public static ucmdh fksmj
        {
            get { return instance; }
        }

        /// <summary>
        /// Checks disposal first, then arguments, then builds and wires the graph. It returns a
        /// zhdiz holding the controller twice plus the handshake chain, and calls gighl only after
        /// every link is in place.
        /// </summary>
        public zhdiz uouut(eroju lowerLayerChannel, int channelId, vujbm log, dzgdv channelSettings)
        {
            isznd();
            if (lowerLayerChannel == null) throw new ArgumentNullException("lowerLayerChannel");
            if (log == null) throw new ArgumentNullException("log");
            if (channelSettings == null) throw new ArgumentNullException("channelSettings");

            // The pool is new for each call, so handlers are never shared between channels.
            akpkj<qwixo> handlerPool = new akpkj<qwixo>(HandlerPoolSize, handlerFactory);
            // Both locals start null and are read through lambdas (() => allTasks, () =>
            // handshakeChain) so that nodes built earlier see the values assigned later. A lambda
            // invoked before the assignment yields null.
            Task allTasks = null;
            gmmlt handshakeChain = null;

            // Rents a handler and initializes it with the channel id, the "TLS 1.3" label, the
            // settings, the log, a count and the pool itself. For example, sfgrk == pgxnk gives a
            // count of 2, and any other value gives 1.
            Func<alltz, eyypu> contextFactory = settings =>
            {
                qwixo handler = handlerPool.aochv();
                handler.gsuij(channelId, "TLS 1.3", settings, false, log, settings.sfgrk == ciaux.uhhjb || settings.sfgrk == ciaux.pgxnk ? DoubleHandlerCount : SingleHandlerCount, handlerPool);
                return handler;
            };

            aykff<object, zhqce> loggerChain = fuiat.ysxxm<object>(iicwb.ziqqh(log), pseik.vljnz);
            loggerChain.wgtfx = LoggerName;
            // bbzaz == aixxt selects hkdcp; every other value selects tibsa. Both receive the same
            // channel id, gputa and log.
            nntla handshakeState = channelSettings.bbzaz == exokn.aixxt
                ? handshakeConnectionStateFactory.hkdcp(channelId, channelSettings.gputa, log)
                : handshakeConnectionStateFactory.tibsa(channelId, channelSettings.gputa, log);

            // Reads from lowerLayerChannel; xidej.coint is the predicate deciding which messages
            // this node takes.
            aykff<mmylx<reliu>, mmylx<dzieq<byte>>> receiveChannel = ntgql.elmus<reliu, dzieq<byte>, xidej.bur>(xidej.bqsdo(lowerLayerChannel), new Func<mmylx<reliu>, eyypu, bool>(xidej.coint));
            receiveChannel.wgtfx = ReceiveChannelName;
            aykff<mmylx<reliu>, mmylx<dzieq<byte>>> receiveProxyInit = ntgql.wvsud<reliu, dzieq<byte>>(cxjkv.ryyrw(), new Func<mmylx<reliu>, eyypu, bool>(cxjkv.jaown));
            receiveProxyInit.wgtfx = ReceiveProxyInitName;
            aykff<mmylx<reliu>, mmylx<reliu>> receiveProxy = ntgql.ogptj<reliu, reliu>(cxjkv.feank(), efixg.bns<mmylx<reliu>>.gmoyl, pseik.vljnz);
            receiveProxy.wgtfx = ReceiveProxyName;
            aykff<mmylx<rmlmk>, mmylx<ygpyk>> sendChannel = ntgql.xkbkl<rmlmk, ygpyk>(zufel.adcft(lowerLayerChannel, log));
            sendChannel.wgtfx = SendChannelName;
            aykff<mmylx<rmlmk>, mmylx<rmlmk>> recordSerializer = ntgql.qzhdq<rmlmk, rmlmk>(xrzlr.fgiel(recordSerializerContext, channelSettings, log), pseik.vljnz);
            recordSerializer.wgtfx = RecordSerializerName;
            aykff<mmylx<dzieq<byte>>, mmylx<hutcq>> recordDeserializer = ntgql.kdlby<dzieq<byte>, hutcq, hbbii.but>(hbbii.kvgnp(recordDeserializerContext, log));
            recordDeserializer.wgtfx = RecordDeserializerName;
            aykff<mmylx<hutcq>, mmylx<reliu>> recordFragment = ntgql.sipua<hutcq, reliu, zhqce>(tljaw.omdrx(), new Func<mmylx<hutcq>, eyypu, bool>(tljaw.pxznd));
            recordFragment.wgtfx = RecordFragmentName;

            // handshakeChain is still null here, so the reference wraps a lambda that reads it
            // whenever invoked rather than now.
            aykff<mmylx<mptrx>, zhqce> handshakeChainReference = honfi.pgpmp<mmylx<mptrx>, zhqce>(() => handshakeChain);
            // Binds CreateErrorHandler to the deferred handshake chain reference; this
            // errorHandler is shared by the controller and all four error nodes.
            Func<hcgfj, eyypu, Task> errorHandler = qsgsb.aqnxm<vbnbz<mmylx<mptrx>>, Func<hcgfj, eyypu, Task>>(CreateErrorHandler(log), handshakeChainReference);
            // The controller gets the receive proxy, record serializer and logger chain, plus a
            // getter for allTasks, which is only assigned further down.
            honbd handshakeController = ntgql.kiaew(new rkhif(channelId, receiveProxy, recordSerializer, loggerChain, () => allTasks, contextFactory, errorHandler, channelSettings, log));
            // Uses the handshake state chosen above together with the shared factory and processor
            // context.
            aykff<mmylx<sbnsj>, mmylx<mptrx>> processHandshake = ntgql.swehq<sbnsj, mptrx, nntla>(almjj.qiqcb(handshakeState, handshakeConnectionStateFactory, handshakeProcessorContext), new Func<mmylx<sbnsj>, eyypu, bool>(almjj.sdvxz));
            processHandshake.wgtfx = ProcessHandshakeMessageName;

            // If btavt reports gdtyz (no value), it is replaced with a default built from kgvxj
            // before the chain reads it, so the chain always receives a value from rfcmq().
            if (channelSettings.gputa.btavt.gdtyz)
            {
                channelSettings.gputa.btavt = jjgzg.fxdua<wopvz>(new kgvxj());
            }

            // This must follow the default replacement above, because rfcmq() is read from btavt
            // here. Assigning handshakeChain also makes the deferred lambdas at the two reference
            // points resolve.
            handshakeChain = ntgql.pwnvw(handshakeController, processHandshake, channelSettings.bbzaz, channelSettings.gputa.btavt.rfcmq());
            aykff<mmylx<khlec>, mmylx<ygpyk>> alertToChannel = ntgql.kdlby<khlec, ygpyk, zhqce>(uelva.jssfw());
            alertToChannel.wgtfx = AlertDataToChannelMessageName;
            aykff<mmylx<hutcq>, mmylx<khlec>> alertDeserializer = ntgql.ddkud<hutcq, khlec>(eedhw.eohdr(alertSettings, log), new Func<mmylx<hutcq>, eyypu, bool>(eedhw.nwbec));
            alertDeserializer.wgtfx = AlertDeserializerName;
            aykff<mmylx<hutcq>, mmylx<ygpyk>> appDataToChannel = ntgql.sipua<hutcq, ygpyk, zhqce>(uelva.ldohx(), new Func<mmylx<hutcq>, eyypu, bool>(uelva.mofod));
            appDataToChannel.wgtfx = AppDataToChannelMessageName;
            aykff<mmylx<sbnsj>, mmylx<reliu>> handshakeFragment = ntgql.sipua<sbnsj, reliu, zhqce>(tljaw.pibtt(), new Func<mmylx<sbnsj>, eyypu, bool>(tljaw.crxov));
            handshakeFragment.wgtfx = HandshakeFragmentName;
            aykff<mmylx<hutcq>, mmylx<sbnsj>> handshakeDeserializer = ntgql.sipua<hutcq, sbnsj, bgkwx<sbnsj>>(ummxx.dfpin(handshakeMessageDeserializer, log), new Func<mmylx<hutcq>, eyypu, bool>(ummxx.oodot));
            handshakeDeserializer.wgtfx = HandshakeDeserializerName;
            aykff<mmylx<mptrx>, mmylx<mptrx>> sendHandshake = ntgql.reerz<mptrx, mptrx, cmkgi.bum>(cmkgi.xxwwv(handshakeController));
            sendHandshake.wgtfx = SendHandshakeMessageName;
            aykff<mmylx<mptrx>, mmylx<ygpyk>> handshakeToChannel = ntgql.kdlby<mptrx, ygpyk, zhqce>(uelva.wtxel());
            handshakeToChannel.wgtfx = HandshakeToChannelMessageName;
            // handshakeChain.egwis is read through a lambda at each use, not captured once.
            aykff<mmylx<hutcq>, mmylx<hutcq>> validateFullRecord = ntgql.osvhl<hutcq, hutcq, hutcq>(onsqo.griph(() => handshakeChain.egwis), new Func<mmylx<hutcq>, eyypu, bool>(onsqo.wmtdh));
            validateFullRecord.wgtfx = ValidateFullRecordName;
            aykff<mmylx<hutcq>, mmylx<hutcq>> validateRecordFragment = ntgql.dxaeb<hutcq, hutcq>(onsqo.uzkdb(), new Func<mmylx<hutcq>, eyypu, bool>(onsqo.ntxip));
            validateRecordFragment.wgtfx = ValidateRecordFragmentName;
            // The alert and handshake error nodes take no filter. The record and app-data ones
            // below filter with ShouldHandleRecord and ShouldHandleAppData, so only messages whose
            // nzijp is true reach them.
            aykff<mmylx<khlec>, mmylx<khlec>> alertErrorHandler = honfi.ytiff<mmylx<khlec>, mmylx<khlec>, zhqce>(vbkgo.tttgh<khlec>(handshakeController, errorHandler, errorSettings, log), pseik.mglxt, new vbnbz<mmylx<khlec>>[0]);
            alertErrorHandler.wgtfx = ErrorHandlerName;
            aykff<mmylx<mptrx>, mmylx<mptrx>> handshakeErrorHandler = honfi.ytiff<mmylx<mptrx>, mmylx<mptrx>, zhqce>(vbkgo.tttgh<mptrx>(handshakeController, errorHandler, errorSettings, log), pseik.mglxt, new vbnbz<mmylx<mptrx>>[0]);
            handshakeErrorHandler.wgtfx = ErrorHandlerName;
            aykff<mmylx<hutcq>, mmylx<hutcq>> recordErrorHandler = honfi.svvua<mmylx<hutcq>, mmylx<hutcq>, zhqce>(vbkgo.tttgh<hutcq>(handshakeController, errorHandler, errorSettings, log), pseik.mglxt, new Func<mmylx<hutcq>, eyypu, bool>(ShouldHandleRecord), new vbnbz<mmylx<hutcq>>[0]);
            recordErrorHandler.wgtfx = ErrorHandlerName;
            aykff<mmylx<ygpyk>, mmylx<ygpyk>> appDataErrorHandler = honfi.svvua<mmylx<ygpyk>, mmylx<ygpyk>, zhqce>(vbkgo.tttgh<ygpyk>(handshakeController, errorHandler, errorSettings, log), pseik.mglxt, new Func<mmylx<ygpyk>, eyypu, bool>(ShouldHandleAppData), new vbnbz<mmylx<ygpyk>>[0]);
            appDataErrorHandler.wgtfx = ErrorHandlerName;
            aykff<mmylx<hutcq>, mmylx<dzieq<byte>>> changeCipherSpec = ntgql.dxaeb<hutcq, dzieq<byte>>(jamjc.vzngr(log), new Func<mmylx<hutcq>, eyypu, bool>(jamjc.yqqow));
            changeCipherSpec.wgtfx = ChangeCipherSpecName;
            // One downgrade node checks incoming handshake messages with the same almjj.sdvxz
            // predicate as processHandshake, and the other handles outgoing ones. Both share
            // downgradeSettings derived from bbzaz.
            cwvas downgradeSettings = cwvas.bylse(channelSettings.bbzaz);
            aykff<mmylx<sbnsj>, mmylx<sbnsj>> downgradeHandshake = ntgql.osvhl<sbnsj, sbnsj, zhqce>(ekmwo.ivvcn(downgradeSettings), new Func<mmylx<sbnsj>, eyypu, bool>(almjj.sdvxz));
            aykff<mmylx<mptrx>, mmylx<mptrx>> downgradeSend = ntgql.osvhl<mptrx, mptrx, zhqce>(ekmwo.unkon(downgradeSettings), efixg.bns<mmylx<mptrx>>.gmoyl);
            downgradeHandshake.wgtfx = DowngradeTlsName;
            downgradeSend.wgtfx = DowngradeTlsName;

            // The send channel's targets are the controller's mhgpn and the app-data error
            // handler.
            sendChannel.hlgcm(handshakeController.mhgpn);
            sendChannel.hlgcm(appDataErrorHandler);
            // Aggregates the fsady tasks of seven nodes; the controller reads the result through
            // the () => allTasks getter passed earlier.
            allTasks = hympc.awpho(new Task[]
            {
                handshakeChain.fsady,
                alertToChannel.fsady,
                appDataToChannel.fsady,
                handshakeToChannel.fsady,
                sendChannel.fsady,
                appDataErrorHandler.fsady,
                loggerChain.fsady
            });

            // Receive path: the proxy feeds the receive channel and the init node, and both feed
            // the record deserializer, which fans out to the full-record and fragment validators.
            receiveProxy.hlgcm(receiveChannel);
            receiveProxy.hlgcm(receiveProxyInit);
            receiveProxyInit.hlgcm(recordDeserializer);
            receiveChannel.hlgcm(recordDeserializer);
            recordDeserializer.hlgcm(validateFullRecord);
            recordDeserializer.hlgcm(validateRecordFragment);
            // The full-record validator has six targets. The fragment validator below has the same
            // ones minus appDataToChannel, so application data is only forwarded from full
            // records.
            validateFullRecord.hlgcm(appDataToChannel);
            validateFullRecord.hlgcm(handshakeDeserializer);
            validateFullRecord.hlgcm(recordErrorHandler);
            validateFullRecord.hlgcm(alertDeserializer);
            validateFullRecord.hlgcm(changeCipherSpec);
            validateFullRecord.hlgcm(recordFragment);
            validateRecordFragment.hlgcm(recordFragment);
            validateRecordFragment.hlgcm(handshakeDeserializer);
            validateRecordFragment.hlgcm(recordErrorHandler);
            validateRecordFragment.hlgcm(alertDeserializer);
            validateRecordFragment.hlgcm(changeCipherSpec);
            // These links feed data back upstream: change-cipher-spec output returns to the record
            // deserializer, and record and handshake fragments return to the receive channel or
            // init node.
            changeCipherSpec.hlgcm(recordDeserializer);
            recordErrorHandler.hlgcm(appDataToChannel);
            recordFragment.hlgcm(receiveChannel);
            // Handshake path: deserializer, then fragment reassembly or the downgrade check, then
            // processing, downgrade on send, sending, and finally handshakeErrorHandler.
            handshakeDeserializer.hlgcm(handshakeFragment);
            handshakeDeserializer.hlgcm(downgradeHandshake);
            downgradeHandshake.hlgcm(processHandshake);
            handshakeFragment.hlgcm(receiveProxyInit);
            handshakeFragment.hlgcm(receiveChannel);
            processHandshake.hlgcm(downgradeSend);
            downgradeSend.hlgcm(sendHandshake);
            // Each output goes to one target only, so the states are handed to the handshake chain
            // on the way to the channel (errors reach it through errorHandler).
            aykff<mmylx<mptrx>, mmylx<mptrx>> stateToHandshakeChain = ntgql.osvhl<mptrx, mptrx, zhqce>((message, state, context) =>
            {
                // Only messages with qmtpb set are also passed to handshakeChain.ndgbq. Every
                // message is then returned through ltdpr.ixvpb and continues to
                // handshakeToChannel.
                if (message.qmtpb)
                {
                    handshakeChain.ndgbq(message, context);
                }
                return ltdpr.ixvpb(state, message);
            }, efixg.bns<mmylx<mptrx>>.gmoyl);
            handshakeErrorHandler.hlgcm(stateToHandshakeChain);
            stateToHandshakeChain.hlgcm(handshakeToChannel);
            // The handshake error node also feeds the handshake chain directly, besides the
            // state-forwarding node above.
            handshakeErrorHandler.hlgcm(handshakeChain);
            sendHandshake.hlgcm(handshakeErrorHandler);
            alertDeserializer.hlgcm(alertErrorHandler);
            alertErrorHandler.hlgcm(alertToChannel);
            // Handshake, application data, alerts and app-data errors all converge on the
            // controller's mhgpn.
            handshakeToChannel.hlgcm(handshakeController.mhgpn);
            appDataToChannel.hlgcm(handshakeController.mhgpn);
            alertToChannel.hlgcm(handshakeController.mhgpn);
            // Outgoing records go serializer first, then the send channel.
            recordSerializer.hlgcm(sendChannel);
            appDataErrorHandler.hlgcm(handshakeController.mhgpn);

            zhdiz result = new zhdiz(handshakeController, handshakeController, handshakeChain);
            handshakeController.gighl();
            return result;
        }

        /// <summary>
        /// If juzfw throws, disposed stays false and later uouut calls are not blocked.
        /// </summary>
        public async Task yviyf()
        {
            await juzfw().ConfigureAwait(false);
            this.disposed = true;
        }

        /// <summary>
        /// Disposes the serializer context, both buffer pools and the handshake state factory, in
        /// that order. The factory is disposed even though it came from the caller. The method is
        /// virtual and returns hympc.gsqfc without awaiting anything.
        /// </summary>
        protected virtual Task juzfw()
        {
            this.recordSerializerContext.Dispose();
            this.recordBufferPool.Dispose();
            this.handshakeBufferPool.Dispose();
            this.handshakeConnectionStateFactory.Dispose();
            return hympc.gsqfc;
        }

        /// <summary>
        /// When disposed is set, it calls ywjvt.uycel with the runtime type; otherwise it does
        /// nothing.
        /// </summary>
        protected void isznd()
        {
            if (this.disposed) ywjvt.uycel(GetType());
        }

        /// <summary>
        /// Curried in two steps: given the deferred handshake reference, it returns a handler that
        /// casts each message to mmylx&lt;mptrx&gt; and calls ttter. A failure there, including a
        /// failed cast, goes to the second lambda, which logs it and returns hympc.gsqfc.
        /// </summary>
        private static Func<vbnbz<mmylx<mptrx>>, Func<hcgfj, eyypu, Task>> CreateErrorHandler(vujbm log)
        {
            return handler =>
            {
                return (message, context) =>
                {
                    return qsgsb.zsdcb(() => handler.ttter((mmylx<mptrx>)message, context), error =>
                    {
                        tjnvt.zrwmq(log, default(Rebex.LogLevel), "TLS", "HandshakeController - Exception while handling error: {0}", new object[] { error });
                        return hympc.gsqfc;
                    });
                };
            };
        }

        /// <summary>
        /// Ten handshake message types each get their own deserializer. All of them share one ybzgn
        /// context and the given pool, are copied into a ConcurrentDictionary keyed by wiesh, and
        /// are wrapped by fbryl.
        /// </summary>
        private static zkged CreateHandshakeDeserializer(osncj bufferPool)
        {
            ybzgn context = new ybzgn();
            var deserializers = new Dictionary<wiesh, zkged>()
                    {
                        {wiesh.Certificate, new ogvcx(context, bufferPool)},
                        {wiesh.CertificateRequest, new mddyo(context, bufferPool)},
                        {wiesh.CertificateVerify, new gplvk(context, bufferPool)},
                        {wiesh.ClientHello, new emjks(context, bufferPool)},
                        {wiesh.ServerHello, new tsicc(context, bufferPool)},
                        {wiesh.EncryptedExtensions, new dzlrl(context, bufferPool)},
                        {wiesh.EndOfEarlyData, new qpzmi(context, bufferPool)},
                        {wiesh.Finished, new plzri(context, bufferPool)},
                        {wiesh.KeyUpdate, new orrdh(context, bufferPool)},
                        {wiesh.NewSessionTicket, new bafdw(context, bufferPool)}
                    };
            ConcurrentDictionary<wiesh, zkged> concurrentDeserializers = new ConcurrentDictionary<wiesh, zkged>(deserializers);
            fbryl deserializer = new fbryl(concurrentDeserializers, context, bufferPool);

            return deserializer;
        }

        /// <summary>
        /// Chooses krhvv when mruul.xbeyx is false and uduht otherwise.
        /// </summary>
        private static osncj CreateBufferPool()
        {
            if (!mruul.xbeyx)
            {
                osncj pool;
                pool = new krhvv();
                return pool;
            }
            return new uduht();
        }

        /// <summary>
        /// Ignores the context; only the message's nzijp flag decides.
        /// </summary>
        private static bool ShouldHandleRecord(mmylx<hutcq> message, eyypu context)
        {
            return message.nzijp;
        }

        private static bool ShouldHandleAppData(mmylx<ygpyk> message, eyypu context)
        {
            return message.nzijp;
        }

        /// <summary>
        /// One factory shared by the handler pools of every channel.
        /// </summary>
        private static readonly Func<qwixo> handlerFactory = qwixo.udnyn;

        /// <summary>
        /// Static initializers run in textual order, so handlerFactory is already set when this
        /// instance is built with a new qzgrl factory.
        /// </summary>
        private static readonly ucmdh instance = new meoww(new qzgrl());
    }
}
