/*
 * Tracks one outstanding request of a given kind until it is completed with a response or
 * abandoned. The completion flag is read and written under a lock. Result stays null after
 * Abandon, so IsCompleted being true with a null Result marks an abandoned request.
 */
namespace draralor
{
    internal class PendingRequest
    {
        private readonly object syncRoot = new object();

        public bool IsCompleted
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.completed;
                }
            }
        }

        public object[] Result
        {
            get
            {
                return this.result;
            }
        }

        public zibya Request
        {
            get
            {
                return this.request;
            }
        }

        public xvwgp Kind
        {
            get
            {
                return this.kind;
            }
        }

        public PendingRequest(zibya request, xvwgp kind)
        {
            this.request = request;
            this.kind = kind;
        }

        public void Complete(ungxa response)
        {
            lock (this.syncRoot)
            {
                // Only the response's eeepf array is kept, not the response itself.
                this.result = response.eeepf;
                this.completed = true;
            }
        }

        public void Abandon()
        {
            lock (this.syncRoot)
            {
                this.completed = true;
            }
        }

        private bool completed;           // result flag
        private object[] result;          // complete result (set only in case of success)
        private readonly zibya request;   // associated request
        private readonly xvwgp kind;      // result kind
    }
}
