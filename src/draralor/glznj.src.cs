/*
 * Pairs two pending results in settable properties, one yielding a ChannelConnection and one
 * yielding an EndPoint. Both stay null until a caller assigns them, and nothing here starts,
 * awaits or links the tasks.
 */
using System.Net;
using System.Threading.Tasks;


namespace draralor
{
    internal class ConnectionTasks
    {
        public Task<ChannelConnection> ConnectionTask
        {
            get
            {
                return this.connectionTask;
            }
            set
            {
                this.connectionTask = value;
            }
        }

        public Task<EndPoint> EndPointTask
        {
            get
            {
                return this.endPointTask;
            }
            set
            {
                this.endPointTask = value;
            }
        }

        private Task<ChannelConnection> connectionTask;

        private Task<EndPoint> endPointTask;
    }
}
