/*
 * Tracks a channel's run state with one-shot flags for initialization, start, stop, close and
 * abort, two plain permissions for sending and receiving, and awaitable signals for overall
 * completion and send completion. TryStart and TryStop switch both permissions together on their
 * first successful call, the Ensure methods turn a missing permission or start into an exception
 * shaped by the caller, and ReadySignal is raised when the channel becomes ready while sending is
 * allowed. The class takes no locks of its own.
 */
using System;
using System.Threading.Tasks;

namespace miraBex.Packages.Channels
{
    internal sealed class ChannelStateTracker
    {
        public const string SendChannelInvalidMessage = "Could not send data. (Send) channel is invalid/disposed.";
        public const string ReceiveChannelInvalidMessage = "Could not receive data. (Receive) channel is invalid/disposed.";
        public const string ChannelNotStartedMessage = "The channel is not started. Call method Start first.";

        private readonly OnceFlag initializedFlag;
        private readonly OnceFlag startedFlag;
        private readonly OnceFlag stoppedFlag;
        private readonly AsyncSignal<object> completionSignal;
        private readonly OnceFlag closedFlag;
        private readonly OnceFlag abortedFlag;
        private readonly AsyncSignal<int> sendCompletionSignal;
        /// <summary>
        /// Kept apart from the property so the setter can detect a change from false to true.
        /// </summary>
        private bool isReady;

        public ChannelStateTracker()
        {
            initializedFlag = new OnceFlag();
            startedFlag = new OnceFlag();
            stoppedFlag = new OnceFlag();
            closedFlag = new OnceFlag();
            abortedFlag = new OnceFlag();
            ReadySignal = new OnceFlag();
            completionSignal = new AsyncSignal<object>();
            sendCompletionSignal = new AsyncSignal<int>();
            CanReceive = CanSend = false;
            Fault = Maybe<Exception>.None;
            // Goes through the setter; because the value is false, ReadySignal is not touched.
            IsReady = false;
        }

        public bool CanReceive { get; set; }

        public bool CanSend { get; set; }

        public bool IsReady
        {
            get { return isReady; }
            set
            {
                // ReadySignal is raised only on a change from false to true while CanSend holds;
                // example: setting true while CanSend is false stores true without the signal, and
                // a later true does nothing until the value has been set back to false.
                if (!isReady && value && CanSend)
                    ReadySignal.TrySet();

                isReady = value;
            }
        }

        public Task CompletionTask
        {
            get { return completionSignal.Task; }
        }

        public void DisableSend()
        {
            CanSend = false;
        }

        public void DisableReceive()
        {
            CanReceive = false;
        }

        public bool TryStart()
        {
            // Only the call where startedFlag.TrySet returns true enables both directions; later
            // calls return false and leave any disabled direction off.
            bool started = startedFlag.TrySet();
            if (started)
                CanSend = CanReceive = true;

            return started;
        }

        public bool TryStop()
        {
            // Stopping is not tied to starting: a stop before the first start leaves that later
            // TryStart free to enable both directions.
            bool stopped = stoppedFlag.TrySet();
            if (stopped)
                CanSend = CanReceive = false;

            return stopped;
        }

        public bool TryMarkClosed()
        {
            return closedFlag.TrySet();
        }

        public bool TryMarkAborted()
        {
            return abortedFlag.TrySet();
        }

        public bool IsStarted
        {
            get { return startedFlag.IsSet; }
        }

        public Task SendCompletion
        {
            get { return sendCompletionSignal.Task; }
        }

        public AsyncSignal<int> SendCompletionSignal
        {
            // The signal itself is exposed, so other code can complete it directly without the
            // DisableSend that CompleteSend performs first.
            get { return sendCompletionSignal; }
        }

        public OnceFlag ReadySignal { get; private set; }

        /// <summary>
        /// Defaults to None and changes only through this setter.
        /// </summary>
        public Maybe<Exception> Fault { get; set; }

        public void DisableSendAndReceive()
        {
            DisableSend();
            DisableReceive();
        }

        public bool TryInitialize()
        {
            return initializedFlag.TrySet();
        }

        public void ThrowIfCompleted<TObject>()
        {
            // Completion is read from completionSignal, which SignalCompletion sets here; TObject
            // only names the object in the exception.
            if (completionSignal.Task.IsCompleted)
                throw new ObjectDisposedException(typeof(TObject).FullName);
        }

        public void ThrowIfCompleted<TObject>(string message)
        {
            if (completionSignal.Task.IsCompleted)
                throw new ObjectDisposedException(typeof(TObject).FullName, message);
        }

        public void EnsureCanSend(Func<Exception, Exception> wrapException)
        {
            // Whatever wrapException returns is thrown, so the caller picks the exception type;
            // returning null would make the throw raise NullReferenceException.
            if (!CanSend)
                throw wrapException(new InvalidOperationException(SendChannelInvalidMessage));
        }

        public void EnsureCanReceive(Func<Exception, Exception> wrapException)
        {
            if (!CanReceive)
                throw wrapException(new InvalidOperationException(ReceiveChannelInvalidMessage));
        }

        public void EnsureStarted(Func<Exception, Exception> wrapException)
        {
            if (!startedFlag.IsSet)
                throw wrapException(new InvalidOperationException(ChannelNotStartedMessage));
        }

        public void SignalCompletion()
        {
            // Completes with a null result; CompletionTask is the task that waits for it.
            completionSignal.TrySet(null);
        }

        public void CompleteSend()
        {
            // Sending is disabled before the send signal fires, so code that runs after
            // SendCompletion finishes already sees CanSend as false.
            DisableSend();
            sendCompletionSignal.TrySet(0);
        }
    }
}
