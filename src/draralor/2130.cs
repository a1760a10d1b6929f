using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Encapsulates the logic of deserializing client hello messages.
    /// </summary>
    internal static class ummxx
    {
        #region Methods

        /// <summary>
        /// Deserializes a list of bytes into a client hello.
        /// </summary>
        /// 
        /// <param name="deserializer">A handshake message deserializer.</param>
        /// <param name="log">A <see cref="vujbm"/> instance.</param>
        /// <returns>A new instance of <see cref="Func{T1, T2, T3, TResult}" />.</returns>
        public static Func<hutcq, bgkwx<sbnsj>, eyypu, idwis<bgkwx<sbnsj>, mmylx<sbnsj>>> dfpin(zkged deserializer, vujbm log)
        {
            if (deserializer == null)
            {
                throw new ArgumentNullException("deserializer");
            }
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            return (recordProcessingResult, deserializedBytes, dataFlowChannel) =>
            {
                var result = DeserializeMessages(deserializer, deserializedBytes, recordProcessingResult, dataFlowChannel, log);
                var lastResult = result.LastResult;
                // Leftover bytes that are not empty mean the record was not fully consumed, so the
                // record result is flagged before returning.
                if (!lastResult.wwgis.hgfpu)
                {
                    recordProcessingResult.bloov();
                }
                return ltdpr.qvjao<mmylx<sbnsj>, bgkwx<sbnsj>>(lastResult, result.Messages);
            };
        }

        /// <summary>
        /// Returns a boolean value indicating whether <paramref name="deserializedBytes"/> holds a record
        /// of the client hello message type; an error counts as <see langword="true"/>.
        /// </summary>
        /// 
        /// <param name="deserializedBytes">A record processing result or an error.</param>
        /// <param name="dataFlowChannel">A <see cref="eyypu"/> instance.</param>
        /// <returns>A boolean value.</returns>
        public static bool oodot(mmylx<hutcq> deserializedBytes, eyypu dataFlowChannel)
        {
            // Errors count as matching so they reach the handler instead of being filtered out.
            return deserializedBytes.pugoo(
                error => true,
                result => result.jtlyg == drsad.bpqja && result.dtqqu == wjbac.kppcl);
        }

        /// <summary>
        /// Deserializes a list of bytes into a client hello.
        /// </summary>
        /// 
        /// <param name="deserializer">A handshake message deserializer.</param>
        /// <param name="deserializedBytes">The result of the previous deserialization.</param>
        /// <param name="recordDeserializationResult">A <see cref="hutcq"/> instance.</param>
        /// <param name="dataFlowChannel">A <see cref="eyypu"/> instance.</param>
        /// <param name="log">A <see cref="vujbm"/> instance.</param>
        /// <returns>A pair of values.</returns>
        private static DeserializationResult DeserializeMessages(zkged deserializer, bgkwx<sbnsj> deserializedBytes, hutcq recordDeserializationResult, eyypu dataFlowChannel, vujbm log)
        {
            var deserializedMessages = new List<mmylx<sbnsj>>();
            var bytes = deserializedBytes;
            dzieq<byte> encryptedBytes = GetRemainingBytes(recordDeserializationResult, bytes);
            var stop = false;
            bool received;

            do
            {
                // Continue a partially read message when a header is already held from the
                // previous call; otherwise start reading a new message from the remaining bytes.
                bytes = bytes == null ? deserializer.auqvp(encryptedBytes) : bytes.awwmy.odmne(
                    header => deserializer.dejcr(encryptedBytes, header),
                    () => deserializer.auqvp(encryptedBytes));
                // A completed message is logged, collected and its header dropped, so the next
                // pass starts a fresh message from the leftover bytes; no message means more input
                // is needed.
                received = bytes.wywdd.odmne(
                    message =>
                    {
                        LogReceivedMessage(log, message);
                        deserializedMessages.Add(message);
                        // Reading stops after a message whose result sets xtkrj, even when bytes
                        // remain, so those bytes are carried into the next call.
                        stop = message.dtema().xtkrj;
                        bytes = new bgkwx<sbnsj>(deqwe<eadmj>.pmvke, bytes.wwgis);
                        return true;
                    },
                    () => false);
                encryptedBytes = bytes.wwgis;
            }
            while (received && !encryptedBytes.hgfpu && !stop);

            // With no complete message, a nujcg carrying the number of bytes still needed is
            // returned instead of an empty list.
            if (deserializedMessages.Count == 0)
            {
                var headerLength = GetHeaderLength(bytes);
                deserializedMessages.Add(new nujcg(headerLength));
            }
            else
            {
                // The channel is given the zero-based index of the last message read in this call,
                // e.g. 3 messages give index 2.
                var index = deserializedMessages.Count - 1;
                dataFlowChannel.flsyr.xlqnm(index);
            }
            return new DeserializationResult(deserializedMessages, bytes);
        }

        /// <summary>
        /// Logs the received handshake message.
        /// </summary>
        /// <param name="log">A <see cref="vujbm"/> instance.</param>
        /// <param name="receivedMessage">A <see cref="sbnsj"/> instance.</param>
        private static void LogReceivedMessage(vujbm log, sbnsj receivedMessage)
        {
            // At Debug level the message name is also written at Info level; the full message text
            // is always passed at Debug.
            if (log.mfqle(Rebex.LogLevel.Debug))
            {
                log.zrwmq(Rebex.LogLevel.Info, "TLS", "HandshakeMessage:{0} was received.", receivedMessage.tarnj());
            }
            log.zrwmq(Rebex.LogLevel.Debug, "TLS", "Received {0}.", receivedMessage);
        }

        /// <summary>
        /// Reads the length of the handshake message header from <paramref name="deserializedBytes"/>.
        /// </summary>
        /// 
        /// <param name="deserializedBytes">The result of the deserialization.</param>
        /// 
        /// <returns>The length.</returns>
        private static int GetHeaderLength(bgkwx<sbnsj> deserializedBytes)
        {
            var length = deserializedBytes.wwgis.pgxxk;
            // Bytes still missing plus 5. With a header, that is the header's lvspg minus the
            // bytes already held, e.g. 100 - 40 + 5 = 65; without a header, 4 + 5 = 9.
            var result = deserializedBytes.awwmy.odmne(header => (int)header.lvspg - length, () => 4) + 5;
            return result;
        }

        private static dzieq<byte> GetRemainingBytes(hutcq recordDeserializationResult, bgkwx<sbnsj> bytes)
        {
            // Bytes left over from the previous call are joined in front of the new record's bytes
            // so a message split across records is read whole.
            if (bytes != null && !bytes.wwgis.hgfpu)
            {
                return qyepl.eknah(bytes.wwgis, recordDeserializationResult.fyazq);
            }
            return recordDeserializationResult.fyazq;
        }
        #endregion

        #region Nested types

        private struct DeserializationResult
        {
            private IEnumerable<mmylx<sbnsj>> messages;
            private bgkwx<sbnsj> lastResult;

            public DeserializationResult(IEnumerable<mmylx<sbnsj>> messages, bgkwx<sbnsj> lastResult) : this()
            {
                Messages = messages;
                LastResult = lastResult;
            }

            public IEnumerable<mmylx<sbnsj>> Messages
            {
                get { return messages; }
                private set { messages = value; }
            }

            public bgkwx<sbnsj> LastResult
            {
                get { return lastResult; }
                private set { lastResult = value; }
            }
        }

        #endregion
    }

    /// <summary>
    /// Encapsulates the logic of adding the transition in a handshake state machine.
    /// </summary>
    internal static class almjj
    {
        #region Fields

        /// <summary>
        /// A message pattern.
        /// </summary>
        public const string ojehe = "Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.";

        /// <summary>
        /// A result without produced messages.
        /// </summary>
        private static readonly mmylx<mptrx> NoProducedMessages = new mmylx<mptrx>(hcgfj.nizwm(deqwe<Exception>.pmvke));

        #endregion

        #region Methods

        /// <summary>
        /// Returns an item indicates the transition in a TLS handshake state machine.
        /// </summary>
        /// 
        /// <param name="initialState">The initial <see cref="nntla"/> in the handshake state machine.</param>
        /// <param name="cursor">A <see cref="cnmoq"/> instance.</param>
        /// <param name="handshakeStateMachineDescriptor">
        /// A <see cref="wumbz"/> instance.
        /// </param>
        /// 
        /// <returns>
        /// A <see cref="Func{T1,T2,TResult}"/> that takes a <see cref="sbnsj"/> (the received handshake message)
        /// and a <see cref="nntla"/> (the current handshake state) and returns the target <see cref="nntla"/>
        /// together with the produced <see cref="mptrx"/> or an error.
        /// </returns>
        /// 
        /// <exception cref="ArgumentNullException"><paramref name="handshakeStateMachineDescriptor"/> is <see langword="null"/>.</exception>
        public static Func<sbnsj, nntla, idwis<nntla, mmylx<mptrx>>> qiqcb(
            nntla initialState,
            cnmoq cursor,
            wumbz handshakeStateMachineDescriptor)
        {
            if (initialState == null)
            {
                throw new ArgumentNullException("initialState");
            }
            if (handshakeStateMachineDescriptor == null)
            {
                throw new ArgumentNullException("handshakeStateMachineDescriptor");
            }
            // The initial state must accept the cjmgc message; otherwise creating the transition
            // fails at once with the rejection text.
            var initialStateMaybe = initialState.bhlwl(ohypl.cjmgc);
            if (initialStateMaybe.nzijp)
            {
                throw new ArgumentException(initialStateMaybe.iausw.phrpf, "initialState");
            }

            return (receivedMessage, state) =>
                {
                    // A null state means no transition has happened yet, so the machine starts
                    // from the initial state.
                    var currentState = state ?? initialState;
                    deqwe<sbnsj> pendingMessage = receivedMessage;
                    mmylx<mptrx> producedMessagesMaybe = NoProducedMessages;
                    // One received message may cause a chain of transitions: each changed state
                    // feeds its produced messages back in as the next input.
                    do
                    {
                        var message = pendingMessage.rfcmq();
                        producedMessagesMaybe = message.azcpi(currentState);
                        // An error from the message itself moves the machine to an error state
                        // instead of throwing.
                        currentState = producedMessagesMaybe.pugoo(
                            error => GetStateAfterError(error, cursor, currentState),
                            producedMessages =>
                            {
                                var newState = producedMessages.llalh;
                                // The descriptor decides whether this state change is allowed for
                                // this message; a change it rejects becomes a transition error.
                                if (handshakeStateMachineDescriptor.tmckk(currentState, newState, message))
                                {
                                    bool isStateChanged = !newState.Equals(currentState);
                                    if (isStateChanged)
                                    {
                                        pendingMessage = new ohypl(producedMessages);
                                        return newState;
                                    }
                                    // When the state does not change, the loop goes on only if a
                                    // produced item carries a message flagged wqhss; otherwise it
                                    // ends.
                                    var decryptDataMessage = producedMessages.xerdv.chxzr(item => item.xjckx.wqhss);
                                    if (decryptDataMessage != null)
                                    {
                                        pendingMessage = decryptDataMessage.xjckx;
                                    }
                                    else
                                    {
                                        pendingMessage = deqwe<sbnsj>.pmvke;
                                    }
                                    return newState;
                                }
                                producedMessagesMaybe = CreateTransitionError(currentState, newState, message);
                                // The error state is worked out from the state the transition
                                // started in, not from the rejected target state.
                                return GetStateAfterError(producedMessagesMaybe.iausw, cursor, currentState);
                            });
                    }
                    while (pendingMessage.xtkrj && producedMessagesMaybe.qmtpb);
                    return ltdpr.ixvpb<mmylx<mptrx>, nntla>(currentState, producedMessagesMaybe);
                };
        }

        /// <summary>
        /// Returns a handshake state depending on the <paramref name="currentState"/>.
        /// </summary>
        /// 
        /// <param name="exception">The error that is produced from handshake transition.</param>
        /// <param name="cursor">A <see cref="cnmoq"/> instance.</param>
        /// <param name="currentState">
        /// The <see cref="nntla"/> value returned from handshake transition.
        /// </param>
        /// 
        /// <returns>An <see cref="nntla"/> value.</returns>
        private static nntla GetStateAfterError(hcgfj exception, cnmoq cursor, nntla currentState)
        {
            // States already of kind fzsvw or qimql are kept, so an error met while in an error
            // state does not lead to a new transition.
            switch (currentState.tjpin)
            {
                case bgtxa.fzsvw:
                case bgtxa.qimql:
                    return currentState;
                default:
                    // States whose jwnpc is aixxt go to the fzsvw kind; all others go to qimql.
                    var errorState = currentState.jwnpc == exokn.aixxt ?
                                         cursor.mfbfg(currentState, bgtxa.fzsvw) :
                                         cursor.mfbfg(currentState, bgtxa.qimql);
                    // The error state is given a message built from itself; the result of that
                    // call is not used.
                    errorState.bhlwl(new ohypl(new mptrx(errorState)));
                    return errorState;
            }
        }

        /// <summary>
        /// Returns a boolean value indicating whether <paramref name="state"/> is an error or a message
        /// that is not of the <see cref="wiesh.hxlwm"/> kind.
        /// </summary>
        /// 
        /// <param name="state">A handshake message or an error.</param>
        /// <param name="dataFlowChannel">A <see cref="eyypu"/> instance.</param>
        /// 
        /// <returns>A boolean value.</returns>
        public static bool sdvxz(mmylx<sbnsj> state, eyypu dataFlowChannel)
        {
            // Errors count as true so they are never filtered out as hxlwm messages.
            return state.pugoo(error => true, message => !(message.wqnfw.oaakm == wiesh.hxlwm));
        }

        /// <summary>
        /// Creates an error result with the handshake transition error.
        /// </summary>
        /// <param name="currentState">The current handshake state.</param>
        /// <param name="nextState">The next handshake state.</param>
        /// <param name="message">The received handshake message.</param>
        private static mmylx<mptrx> CreateTransitionError(nntla currentState, nntla nextState, sbnsj message)
        {
            // The text holds the source and target state kinds and the message name, following
            // ojehe.
            var messageText = licmh.cubxy(ojehe, currentState.tjpin, nextState.tjpin, message.tarnj());
            return rlphg.jhbhy<mptrx>(hcgfj.nizwm(new imftc(messageText)));
        }

        #endregion
    }

    /// <summary>
    /// Encapsulates the logic of serializing data.
    /// </summary>
    internal static partial class cmkgi
    {
        #region Methods

        /// <summary>
        /// Returns an item that serializes a data message produced by the upper-layer protocol.
        /// </summary>
        /// <param name="dataFlowChannel">The channel for data exchange in this connection.</param>
        /// <returns>The function.</returns>
        public static Func<mptrx, bum, idwis<bum, mmylx<mptrx>>> xxwwv(pshef dataFlowChannel)
        {
            if (dataFlowChannel == null)
            {
                throw new ArgumentNullException("dataFlowChannel");
            }
            var serializer = new bun { mifal = dataFlowChannel };
            return serializer.vxaxo;
        }

        private static void sknee(pshef dataFlowChannel, bum state)
        {
            // The notice is sent only once: only when qihih is set and khtdk is still false.
            if (!state.juzyv())
            {
                return;
            }
            // The send is not awaited; dbbmk only reports a fault if the task fails.
            izmys.oqyyh(
                dataFlowChannel.hjdft(new eurab(qotje.ibzij.xtpyc, wjbac.cslcp), deqwe<tterw>.pmvke, deqwe<tterw>.pmvke),
                dbbmk);
            // khtdk is set as soon as the send has started, not when it completes, so a failed
            // send is not tried again.
            state.khtdk = true;
        }

        private static bool upohv(deqwe<tterw> sentData, deqwe<tterw> notSentData)
        {
            // True when the sent data does not match the data not yet sent.
            return !sentData.dfiks(notSentData);
        }

        private static bool gbubr(int beginIndex, int endIndex)
        {
            // True when the end index is exactly one below the begin index, e.g. begin 5 and end
            // 4.
            return endIndex == beginIndex - 1;
        }

        private static void dbbmk(Task task)
        {
            // Tasks that finish normally or are cancelled are ignored; only faults are reported.
            if (!task.IsFaulted)
            {
                return;
            }
            ywjvt.wtkda(task.Exception);
        }

        #endregion

        #region Nested types

        public class bum
        {
            private deqwe<tterw> fgeht;

            private bool pmkqo;

            private bool vvkly;

            /// <summary>
            /// A new state has sent nothing, holds no data and has qihih cleared, so juzyv is false
            /// until qihih is set.
            /// </summary>
            public bum()
            {
                qihih = false;
                xwmng = deqwe<tterw>.pmvke;
                khtdk = false;
            }

            public deqwe<tterw> xwmng
            {
                get { return fgeht; }
                set { fgeht = value; }
            }

            public bool qihih
            {
                get { return pmkqo; }
                set { pmkqo = value; }
            }

            public bool khtdk
            {
                get { return vvkly; }
                set { vvkly = value; }
            }

            public bool juzyv()
            {
                return !khtdk && qihih;
            }
        }

        private sealed partial class bun
        {
            public pshef mifal;
        }

        #endregion
    }

    /// <summary>
    /// Class containing the handshake state machine descriptor logging.
    /// </summary>
    internal static class iicwb
    {
        #region Methods

        /// <summary>
        /// Returns an <see cref="Action{T1,T2}">Action</see> that logs the handshake logic descriptor processing result and data flow history.
        /// </summary>
        /// <param name="log">A <see cref="vujbm"/> instance.</param>
        /// <returns>An <see cref="Action{T1,T2}">Action</see> instance.</returns>
        public static Action<object, eyypu> ziqqh(vujbm log)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            return (transformedObject, dataFlowChannel) =>
            {
                // When logging is off, nothing is built, so the history text is never produced.
                if (log.Level == Rebex.LogLevel.Off)
                {
                    return;
                }
                try
                {
                    // The message is built inside a callback so the formatting is done only if Verbose
                    // output is written.
                    log.mvetl(Rebex.LogLevel.Verbose, "TLS", () => licmh.cubxy("Connection Id: {0}; Request Id: {1}; Transformed Object: {2}.", dataFlowChannel.htmht, dataFlowChannel.flsyr.rhkam, yokls.arvcx(transformedObject)));
                    // The data flow history is added only when the channel has dxoku set.
                    if (dataFlowChannel.dxoku)
                    {
                        log.mvetl(Rebex.LogLevel.Verbose, "TLS", () => licmh.cubxy("Data flow history:\n{0}", dataFlowChannel.cbxch()));
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged rather than rethrown so one bad item does not fault the
                    // node; if this call also throws, that exception is not caught here.
                    log.dzmko(Rebex.LogLevel.Error, "TLS", e.ToString());
                }
            };
        }

        #endregion
    }
}
