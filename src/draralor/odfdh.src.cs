/*
 * Wraps a socket so that only one asynchronous receive can be outstanding at a time. The result
 * goes to a callback as a SocketException, null on success, and a byte count. BeginReceive records
 * the callback and a pending flag under a lock on the socket. Then either the socket's completion
 * calls OnReceiveCompleted, or a synchronous failure is reported at once. Both paths end in
 * CompleteReceive, which clears the flag before invoking the callback. Send, Shutdown and Close
 * pass straight through to the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;


namespace draralor
{
    internal class AsyncSocketReceiver
    {
        public EndPoint LocalEndPoint
        {
            get
            {
                return this.socket.LocalEndPoint;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get
            {
                return this.socket.RemoteEndPoint;
            }
        }

        public AsyncSocketReceiver(Socket socket)
        {
            this.socket = socket;
        }

        public void Send(byte[] buffer, int offset, int count)
        {
            this.socket.Send(buffer, offset, count, SocketFlags.None);
        }

        private void CompleteReceive(SocketException error, int bytesReceived)
        {
            // The callback and the pending flag are cleared before the call, so the callback may
            // start the next BeginReceive without failing the already-pending check.
            Action<SocketException, int> action = this.receiveCallback;
            this.receiveCallback = null;
            this.receivePending = false;
            action(error, bytesReceived);
        }

        private void OnReceiveCompleted(IAsyncResult result)
        {
            int bytesReceived;
            SocketException error;
            try
            {
                bytesReceived = this.socket.EndReceive(result);
                error = null;
            }
            catch (ObjectDisposedException)
            {
                // A socket closed during the receive is reported as shut down with zero bytes
                // rather than thrown.
                bytesReceived = 0;
                error = new SocketException(10058); // WSAESHUTDOWN
            }
            catch (SocketException ex)
            {
                bytesReceived = 0;
                error = ex;
            }
            catch (Exception)
            {
                bytesReceived = 0;
                // Any other exception is turned into a SocketException, so the callback receives
                // only that type or null.
                error = new SocketException(-1);
            }
            this.CompleteReceive(error, bytesReceived);
        }

        public void BeginReceive(byte[] buffer, int offset, int count, Action<SocketException, int> callback)
        {
            SocketException error;
            lock (this.socket)
            {
                if (this.receivePending)
                {
                    throw new InvalidOperationException("Receive operation is already pending.");
                }
                this.receivePending = true;
                this.receiveCallback = callback;
                try
                {
                    this.socket.BeginReceive(buffer, offset, count, SocketFlags.None, new AsyncCallback(this.OnReceiveCompleted), null);
                    error = null;
                }
                catch (ObjectDisposedException)
                {
                    error = new SocketException(10058); // WSAESHUTDOWN
                }
                catch (SocketException ex)
                {
                    error = ex;
                }
                catch (Exception)
                {
                    error = new SocketException(-1);
                }
            }
            // The failure callback runs after the lock is released. CompleteReceive resets the
            // pending flag, so a later receive is allowed.
            if (error != null)
            {
                this.CompleteReceive(error, 0);
            }
        }

        public void Shutdown(SocketShutdown how)
        {
            this.socket.Shutdown(how);
        }

        public void Close()
        {
            this.socket.Close();
        }

        private readonly Socket socket;

        private bool receivePending;

        private Action<SocketException, int> receiveCallback;
    }
}
