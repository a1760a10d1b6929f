/*
 * Accepts incoming sockets through a wrapped listener and passes each one to a single observer,
 * with start, stop and close exposed as tasks. Each lifecycle call goes through a state machine
 * that starts in Created and hands the current state plus a state setter to the matching Handle
 * method. The plkzq members forward sockets to OnNext and errors to OnError, and close any socket
 * that arrives while no observer is subscribed. Closing disposes the listener, completes and
 * detaches the observer, and leaves the instance unable to start.
 */
using Rebex;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;


namespace draralor
{
    internal class ListenerObservable : plkzq, IObservable<Socket>, IDisposable
    {
        public ListenerObservable(EndPoint localEndPoint)
        {
            this.listener = new wvpga(localEndPoint, null, this);
        }

        public void Dispose()
        {
            // Blocks the calling thread until the close operation's task finishes.
            this.CloseAsync().Wait();
        }

        public Task CloseAsync()
        {
            return this.stateMachine.vavrn(new Func<ListenerObservable.State, efdpb<ListenerObservable.State>.bbb, Task>(this.HandleClose));
        }

        public Task<EndPoint> StartAsync()
        {
            return this.stateMachine.jlfeo<EndPoint>(new Func<ListenerObservable.State, efdpb<ListenerObservable.State>.bbb, Task<EndPoint>>(this.HandleStart));
        }

        public Task StopAsync()
        {
            return this.stateMachine.vavrn(new Func<ListenerObservable.State, efdpb<ListenerObservable.State>.bbb, Task>(this.HandleStop));
        }

        IDisposable IObservable<Socket>.Subscribe(IObserver<Socket> observer)
        {
            return this.SubscribeObserver(observer);
        }

        public IDisposable SubscribeObserver(IObserver<Socket> observer)
        {
            // The compare-exchange installs the observer only if the slot is empty, so a second
            // subscriber fails without replacing the first.
            if (Interlocked.CompareExchange<IObserver<Socket>>(ref this.observer, observer, null) != null)
            {
                throw new InvalidOperationException("Only one observer is supported.");
            }
            // Disposing the returned object runs Unsubscribe, which clears the slot so that a new
            // observer can subscribe.
            return new reqpv(new Action(this.Unsubscribe));
        }

        private ObjectDisposedException CreateDisposedException()
        {
            return new ObjectDisposedException("ChannelObservable");
        }

        void plkzq.okitn(LogLevel level, string message, Exception error)
        {
            IObserver<Socket> observer = Interlocked.CompareExchange<IObserver<Socket>>(ref this.observer, null, null);
            if (observer != null)
            {
                observer.OnError(error);
            }
        }

        void plkzq.eosho(Socket socket)
        {
            IObserver<Socket> observer = Interlocked.CompareExchange<IObserver<Socket>>(ref this.observer, null, null);
            if (observer == null)
            {
                try
                {
                    // With no observer to receive the socket, it is closed here, and failures
                    // during shutdown are ignored so that this callback does not throw.
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                }
                catch
                {
                }
                return;
            }
            observer.OnNext(socket);
        }

        private Task HandleClose(ListenerObservable.State state, efdpb<ListenerObservable.State>.bbb setState)
        {
            // Only a listening instance stops the listener first, and only when fjryx is true. Any
            // state other than Closed then disposes it, so a repeated Close does not dispose it
            // twice.
            if (state == ListenerObservable.State.Listening)
            {
                if (this.listener.fjryx)
                {
                    this.listener.avnjn();
                }
            }
            if (state != ListenerObservable.State.Closed)
            {
                this.listener.Dispose();
            }
            setState(ListenerObservable.State.Closed);
            // Exchange detaches the observer before OnCompleted, so it gets completion at most
            // once even if close runs again.
            IObserver<Socket> observer = Interlocked.Exchange<IObserver<Socket>>(ref this.observer, null);
            if (observer != null)
            {
                observer.OnCompleted();
            }
            return hympc.gsqfc;
        }

        private Task<EndPoint> HandleStart(ListenerObservable.State state, efdpb<ListenerObservable.State>.bbb setState)
        {
            switch (state)
            {
                case ListenerObservable.State.Closed:
                    throw this.CreateDisposedException();
                case ListenerObservable.State.Listening:
                    // Starting an instance that is already listening is not an error. It returns
                    // the listener's crqvp value again.
                    return hympc.pmnhe<EndPoint>(this.listener.crqvp);
                case ListenerObservable.State.Created:
                    this.listener.cxhgr();
                    setState(ListenerObservable.State.Listening);
                    return hympc.pmnhe<EndPoint>(this.listener.crqvp);
                default:
                    throw new NotSupportedException();
            }
        }

        private Task HandleStop(ListenerObservable.State state, efdpb<ListenerObservable.State>.bbb setState)
        {
            switch (state)
            {
                case ListenerObservable.State.Listening:
                    this.listener.avnjn();
                    // Stopping returns to Created rather than Closed, so StartAsync can start
                    // listening again.
                    setState(ListenerObservable.State.Created);
                    break;
                case ListenerObservable.State.Created:
                case ListenerObservable.State.Closed:
                    break;
                default:
                    throw new NotSupportedException();
            }
            return hympc.gsqfc;
        }

        private void Unsubscribe()
        {
            this.observer = null;
        }


        private enum State
        {
            /// <summary>Instantiated but not listening.</summary>
            Created,

            /// <summary>Listening.</summary>
            Listening,

            /// <summary>Closed.</summary>
            Closed
        }


        private readonly wvpga listener;

        private IObserver<Socket> observer;

        private readonly efdpb<ListenerObservable.State> stateMachine = new efdpb<ListenerObservable.State>(ListenerObservable.State.Created);
    }
}
