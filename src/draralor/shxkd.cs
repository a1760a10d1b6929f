/*
 * Bundles four objects into one holder that cannot be changed after construction: a lower-layer
 * eroju channel, a socket, an existing TlsSocket and a ucmdh entry-node factory. Each must be
 * non-null, and the private setters mean none can be replaced later, so readers get the values the
 * constructor accepted.
 */
using System;

namespace draralor
{
    internal class shxkd
    {
        private eroju lowerLayerChannelValue;
        private Rebex.Net.ISocket socketValue;
        private Rebex.Net.TlsSocket oldTlsSocketValue;
        private ucmdh entryNodesFactoryValue;

        public shxkd(
            eroju lowerLayerChannel, Rebex.Net.ISocket socket, Rebex.Net.TlsSocket oldTlsSocket, ucmdh entryNodesFactory)
        {
            // The checks run in parameter order, so when several arguments are null the first one
            // is reported.
            if (lowerLayerChannel == null) throw new ArgumentNullException(nameof(lowerLayerChannel));
            if (socket == null) throw new ArgumentNullException(nameof(socket));
            if (oldTlsSocket == null) throw new ArgumentNullException(nameof(oldTlsSocket));
            if (entryNodesFactory == null) throw new ArgumentNullException(nameof(entryNodesFactory));
            iwiuy = lowerLayerChannel;
            lnpqj = socket;
            fxdaz = oldTlsSocket;
            laiql = entryNodesFactory;
        }

        public eroju iwiuy
        {
            get { return lowerLayerChannelValue; }
            private set { lowerLayerChannelValue = value; }
        }

        public Rebex.Net.ISocket lnpqj
        {
            get { return socketValue; }
            private set { socketValue = value; }
        }

        public Rebex.Net.TlsSocket fxdaz
        {
            get { return oldTlsSocketValue; }
            private set { oldTlsSocketValue = value; }
        }

        public ucmdh laiql
        {
            get { return entryNodesFactoryValue; }
            private set { entryNodesFactoryValue = value; }
        }
    }
}
