/*
 * Bundles what a network channel needs into one object built by the constructor: the receive, send
 * and logger pipeline parts, a logger, channel settings and three callbacks. Every argument except
 * the connection id and the error callback is checked for null, so readers of the properties need
 * no null checks of their own. The properties have private setters and are assigned only in the
 * constructor.
 */
using System;
using System.Threading.Tasks;
using miraBex.Networking.NewNetworkV2.Common;
using miraBex.Networking.NewNetworkV2.Context;

namespace miraBex.Networking.NewNetworkV2.Chaining.Channels.Frameworks {
    internal class NetworkChannelProperties {
        public NetworkChannelProperties(int tlsConnectionId, NetworkPipelinePart<IPipelineElement<ReceivingElement>> receiveNode, NetworkPipelinePart<IPipelineElement<SendingElement>> sendNode, NetworkPipelinePart<object> loggerNode,
            Func<Task> getDataFlowCompletedTaskFunc, Func<EndContext, INetworkContext> networkContextFactory, Func<ErrorContext, INetworkContext, Task> propagateErrorFunc,
            NetworkChannelSettings channelSettings, NetworkLogger log) {
            // The required arguments are checked in order, and the first null one throws
            // ArgumentNullException naming that parameter. propagateErrorFunc is not checked
            // because it gets a default below.
            if(receiveNode == null) {
                throw new ArgumentNullException(nameof(receiveNode));
            }

            if(sendNode == null) {
                throw new ArgumentNullException(nameof(sendNode));
            }

            if(loggerNode == null) {
                throw new ArgumentNullException(nameof(loggerNode));
            }

            if(getDataFlowCompletedTaskFunc == null) {
                throw new ArgumentNullException(nameof(getDataFlowCompletedTaskFunc));
            }

            if(networkContextFactory == null) {
                throw new ArgumentNullException(nameof(networkContextFactory));
            }

            if(channelSettings == null) {
                throw new ArgumentNullException(nameof(channelSettings));
            }

            if(log == null) {
                throw new ArgumentNullException(nameof(log));
            }

            // tlsConnectionId is stored as given, with no range check.
            TlsConnectionId = tlsConnectionId;
            ReceiveNode = receiveNode;
            SendNode = sendNode;
            LoggerNode = loggerNode;
            Log = log;
            GetDataFlowCompletedTaskFunc = getDataFlowCompletedTaskFunc;
            NetworkContextFactory = networkContextFactory;
            ChannelSettings = channelSettings;
            // A null error callback is replaced by one that ignores its arguments and returns an
            // already completed task. This keeps ErrorContextPropagator non-null, so callers can
            // always invoke and await it.
            ErrorContextPropagator = propagateErrorFunc ?? ((c, ctx) => Task.FromResult(false));
        }

        public int TlsConnectionId { get; private set; }
        public NetworkPipelinePart<IPipelineElement<ReceivingElement>> ReceiveNode { get; private set; }
        public NetworkPipelinePart<IPipelineElement<SendingElement>> SendNode { get; private set; }
        public NetworkPipelinePart<object> LoggerNode { get; private set; }
        public NetworkLogger Log { get; private set; }

        public Func<Task> GetDataFlowCompletedTaskFunc { get; private set; }
        public Func<EndContext, INetworkContext> NetworkContextFactory { get; private set; }
        public NetworkChannelSettings ChannelSettings { get; private set; }
        public Func<ErrorContext, INetworkContext, Task> ErrorContextPropagator { get; private set; }
    }
}
