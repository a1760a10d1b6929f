/*
 * Holds a channel's sender, receiver and handshake controller together and shuts them down as one
 * unit. Close awaits each part's Close in turn, first the sender, then the receiver, then the
 * handshake controller. Only after that does it mark the wrapper disposed. From then on, the three
 * accessors throw ObjectDisposedException. Dispose runs the same asynchronous path and blocks
 * until it ends.
 */
using System;
using System.Threading.Tasks;
using miraBex.Networking.NewNetworkV2.Chaining.Sockets.Common;
using miraBex.Networking.NewNetworkV2.Common;
using miraBex.Networking.NewNetworkV2.Context;
using miraBex.Networking.NewNetworkV2.Handshake;

namespace miraBex.Networking.NewNetworkV2.Chaining.Channels.Frameworks {
    internal class NetworkChannelWrapper : AsyncDisposable, IDisposable {
        private bool _disposedValue = false;
        private readonly NetworkSender _sender;
        private readonly NetworkReceiver _receiver;
        private readonly NetworkHandshakeController _handshakeController;

        public NetworkChannelWrapper(NetworkSender sender, NetworkReceiver receiver, NetworkHandshakeController handshakeController) {
            if(sender == null) {
                throw new ArgumentNullException(nameof(sender));
            }

            if(receiver == null) {
                throw new ArgumentNullException(nameof(receiver));
            }

            if(handshakeController == null) {
                throw new ArgumentNullException(nameof(handshakeController));
            }

            _sender = sender;
            _receiver = receiver;
            _handshakeController = handshakeController;
            _disposedValue = false;
        }

        public NetworkSender Sender {
            get {
                CheckDisposed();
                return _sender;
            }
        }

        public NetworkReceiver Receiver {
            get {
                CheckDisposed();
                return _receiver;
            }
        }

        public NetworkHandshakeController HandshakeController {
            get {
                CheckDisposed();
                return _handshakeController;
            }
        }

        public async Task Close() {
            await DisposeAsyncCore().Wx();
        }

        /// <summary>
        /// Blocks the calling thread with Wait until Close finishes. An exception from any part's
        /// Close comes out wrapped by Wait.
        /// </summary>
        public void Dispose() {
            Close().WithoutContext().Wait();
        }

        protected virtual async Task DisposeAsyncCore() {
            await _sender.Close().Wx();
            await _receiver.Close().Wx();
            await _handshakeController.Close().Wx();
            // The flag is set only after all three Close calls finish. If one throws, the later
            // parts are not closed and the accessors keep returning the instances.
            _disposedValue = true;
        }

        protected virtual void CheckDisposed() {
            if(_disposedValue) {
                Exceptions.ThrowObjectDisposedException(GetType());
            }
        }
    }
}
