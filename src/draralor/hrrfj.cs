using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
    /// <summary>
    /// A TLS core of TlsSocket: what TlsSocket forwards to the core it has chosen. The protocol
    /// steps (negotiation, renegotiation, unprotecting) and what the connection reports before a
    /// core has secured it (no session, no cipher, the plain socket's state) are virtual, for the
    /// TLS 1.3 core to override.
    /// </summary>
    internal abstract class hrrfj : khnwc, IDisposable
    {
        protected hrrfj(ISocket socket)
            : base(socket)
        {
        }

        /// <summary>
        /// Negotiates TLS. The classic and task-based cores keep this and the other protocol
        /// steps below: TLS 1.2 and older are not supported by this build.
        /// </summary>
        public virtual void wefdm()
        {
            throw NotSupported();
        }

        /// <summary>
        /// Negotiates TLS asynchronously.
        /// </summary>
        public virtual Task knnvp()
        {
            return hympc.FromException(NotSupported());
        }

        /// <summary>
        /// Renegotiates a secured connection.
        /// </summary>
        public virtual void pjvam()
        {
            throw NotSupported();
        }

        /// <summary>
        /// Ends the TLS layer and goes on unprotected over the same connection.
        /// </summary>
        public virtual void pxohr()
        {
            throw NotSupported();
        }

        private static TlsException NotSupported()
        {
            return new TlsException("TLS 1.2 and older are not supported by this build.");
        }

        /// <summary>
        /// The negotiated session; null until negotiated.
        /// </summary>
        public virtual TlsSession mgtvg
        {
            get { return null; }
        }

        /// <summary>
        /// The session's id; null until negotiated.
        /// </summary>
        public string vvjqf
        {
            get
            {
                TlsSession session = mgtvg;
                return session != null ? session.Id : null;
            }
        }

        /// <summary>
        /// The negotiated cipher; null until negotiated.
        /// </summary>
        public virtual TlsCipher kdcsy
        {
            get { return null; }
        }

        /// <summary>
        /// The negotiated application protocol; null when none.
        /// </summary>
        public virtual string ecshf
        {
            get { return null; }
        }

        /// <summary>
        /// The server's certificate chain; null until received.
        /// </summary>
        public virtual CertificateChain aoymt
        {
            get { return null; }
        }

        /// <summary>
        /// The client's certificate chain; null when none was sent.
        /// </summary>
        public virtual CertificateChain sxnxn
        {
            get { return null; }
        }

        /// <summary>
        /// True while the connection is secured.
        /// </summary>
        public virtual bool whwil
        {
            get { return false; }
        }

        /// <summary>
        /// The side of the connection, as the parameters say.
        /// </summary>
        public TlsConnectionEnd letze
        {
            get { return cymqm.Entity; }
        }

        /// <summary>
        /// The compression method; TLS runs without compression.
        /// </summary>
        public TlsCompressionMethod xlxze
        {
            get { return TlsCompressionMethod.None; }
        }

        /// <summary>
        /// Decrypted bytes ready to be read without waiting.
        /// </summary>
        public virtual int Available
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets an internal object by name; null for names the core does not know.
        /// </summary>
        public virtual object smgmd(object arg)
        {
            return null;
        }

        /// <summary>
        /// The .NET socket under the connection, when the plain socket has one.
        /// </summary>
        public Socket dfsfp
        {
            get
            {
                gktxy systemSocket = PlainSocket as gktxy;
                return systemSocket != null ? systemSocket.Socket : null;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get { return PlainSocket.RemoteEndPoint; }
        }

        public EndPoint LocalEndPoint
        {
            get { return PlainSocket.LocalEndPoint; }
        }

        public Rebex.Net.SocketInformation Information
        {
            get { return new Rebex.Net.SocketInformation(PlainSocket); }
        }

        public bool Connected
        {
            get { return PlainSocket.Connected; }
        }

        public SocketState GetConnectionState()
        {
            ProxySocket proxySocket = PlainSocket as ProxySocket;
            if (proxySocket != null)
            {
                return proxySocket.GetConnectionState();
            }

            return Connected ? SocketState.Connected : SocketState.NotConnected;
        }

        public virtual bool Poll(int microSeconds, SocketSelectMode mode)
        {
            return PlainSocket.Poll(microSeconds, mode);
        }

        public int osvik(byte[] buffer)
        {
            return Send(buffer, 0, buffer.Length, SocketFlags.None);
        }

        public int dgugn(byte[] buffer, SocketFlags socketFlags)
        {
            return Send(buffer, 0, buffer.Length, socketFlags);
        }

        public int aitci(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return Send(buffer, 0, size, socketFlags);
        }

        public int orziq(ArraySegment<byte> buffer)
        {
            return Wait(hewyh(buffer));
        }

        public int ulwlp(byte[] buffer)
        {
            return Receive(buffer, 0, buffer.Length, SocketFlags.None);
        }

        public int tjohe(byte[] buffer, SocketFlags socketFlags)
        {
            return Receive(buffer, 0, buffer.Length, socketFlags);
        }

        public int oiwmq(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return Receive(buffer, 0, size, socketFlags);
        }

        public int epoob(ArraySegment<byte> buffer)
        {
            return Wait(qupvo(buffer));
        }

        public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            return hympc.Begin<int>(() => Send(buffer, offset, size, socketFlags), callback, state);
        }

        public int EndSend(IAsyncResult asyncResult)
        {
            return hympc.End<int>(asyncResult);
        }

        public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            return hympc.Begin<int>(() => Receive(buffer, offset, size, socketFlags), callback, state);
        }

        public int EndReceive(IAsyncResult asyncResult)
        {
            return hympc.End<int>(asyncResult);
        }

        public virtual void Shutdown(SocketShutdown how)
        {
            PlainSocket.Shutdown(how);
        }

        /// <summary>
        /// Shuts the connection down asynchronously.
        /// </summary>
        public virtual Task esdfu()
        {
            return hympc.Run(() => Shutdown(SocketShutdown.Both));
        }

        /// <summary>
        /// Closes the core's transport. While TlsSocket is not being disposed the transport keeps
        /// the socket open, so a core TlsSocket leaves closes without ending the connection.
        /// </summary>
        public virtual void Close()
        {
            if (Transport != null)
            {
                Transport.Dispose();
            }
        }

        /// <summary>
        /// Closes the core's transport asynchronously, as <see cref="Close"/>.
        /// </summary>
        public virtual Task yviyf()
        {
            return Transport != null ? Transport.yviyf() : hympc.gsqfc;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
