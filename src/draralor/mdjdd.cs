using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// The state of a socket channel owned by TOwner: closed, send side shut down, and the one
    /// receive and one send that may be in progress.
    /// </summary>
    internal sealed class mdjdd<TOwner>
    {
        private int closed;
        private int sendShutdown;
        private int receiving;
        private int sending;
        private Task closeTask;
        private Task shutdownTask;

        /// <summary>Throws ObjectDisposedException once the channel is closed.</summary>
        public void oivwv()
        {
            if (Volatile.Read(ref closed) != 0)
                throw new ObjectDisposedException(typeof(TOwner).FullName);
        }

        /// <summary>Throws when the send side has been shut down.</summary>
        public void khiyy()
        {
            if (Volatile.Read(ref sendShutdown) != 0)
                throw new InvalidOperationException("Cannot send after the send side has been shut down.");
        }

        /// <summary>Starts a receive; only one may be in progress.</summary>
        public void bbffk()
        {
            if (Interlocked.Exchange(ref receiving, 1) != 0)
                throw new InvalidOperationException("Another receive operation is in progress.");
        }

        /// <summary>Ends the receive started by bbffk.</summary>
        public void tmnja()
        {
            Volatile.Write(ref receiving, 0);
        }

        /// <summary>Starts a send; only one may be in progress.</summary>
        public void nieqo()
        {
            if (Interlocked.Exchange(ref sending, 1) != 0)
                throw new InvalidOperationException("Another send operation is in progress.");
        }

        /// <summary>Ends the send started by nieqo.</summary>
        public void bkgsy()
        {
            Volatile.Write(ref sending, 0);
        }

        /// <summary>Shuts the send side down with the action, once; later calls get the same task.</summary>
        public Task kxdif(Func<Task> shutdown)
        {
            if (Interlocked.Exchange(ref sendShutdown, 1) == 0)
                Volatile.Write(ref shutdownTask, Run(shutdown));
            return Volatile.Read(ref shutdownTask) ?? hympc.gsqfc;
        }

        /// <summary>Closes the channel with the action, once; later calls get the same task.</summary>
        public Task dlncf(Func<Task> close)
        {
            if (Interlocked.Exchange(ref closed, 1) == 0)
                Volatile.Write(ref closeTask, Run(close));
            return Volatile.Read(ref closeTask) ?? hympc.gsqfc;
        }

        private static Task Run(Func<Task> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        public override string ToString()
        {
            return licmh.cubxy("{0}: closed={1}, send shut down={2}, receiving={3}, sending={4}",
                typeof(TOwner).Name, closed != 0, sendShutdown != 0, receiving != 0, sending != 0);
        }
    }
}
