/*
 * Holds a channel together with the local and remote endpoints of one connection in three settable
 * properties. The constructor only stores its arguments and checks none of them for null, and a
 * caller may change any part after creation.
 */
using System.Net;


namespace draralor
{
    internal class ChannelConnection
    {
        public ChannelConnection(eroju channel, EndPoint localEndPoint, EndPoint remoteEndPoint)
        {
            this.Channel = channel;
            this.LocalEndPoint = localEndPoint;
            this.RemoteEndPoint = remoteEndPoint;
        }

        public eroju Channel
        {
            get
            {
                return this.channel;
            }
            set
            {
                this.channel = value;
            }
        }

        public EndPoint LocalEndPoint
        {
            get
            {
                return this.localEndPoint;
            }
            set
            {
                this.localEndPoint = value;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get
            {
                return this.remoteEndPoint;
            }
            set
            {
                this.remoteEndPoint = value;
            }
        }

        /// <summary>
        /// Backing field of Channel. It holds whatever the constructor or the setter assigns,
        /// including null.
        /// </summary>
        private eroju channel;

        private EndPoint localEndPoint;

        private EndPoint remoteEndPoint;    
    }
}
