using System;
using System.Net;
using System.Net.Sockets;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
    /// <summary>
    /// A TLS socket: what TlsSocket's cores offer, and what TlsSocket copies from one core to the next.
    /// </summary>
    internal interface khnwc : IDisposable, dsoxq
    {
        event EventHandler<TlsDebugEventArgs> pgsya;
        Socket Socket { get; }
        int Timeout { get; set; }
        int gbepr { get; set; }
        int augnb { get; set; }
        EndPoint RemoteEndPoint { get; }
        EndPoint LocalEndPoint { get; }
        Rebex.Net.SocketInformation Information { get; }
        bool Connected { get; }
        int Available { get; }
        string ProtocolName { get; }
        TlsSession Session { get; }
        TlsCipher Cipher { get; }
        string ApplicationProtocol { get; }
        CertificateChain ServerCertificate { get; }
        CertificateChain ClientCertificate { get; }
        bool IsSecure { get; }
        TlsConnectionEnd Entity { get; }
        TlsCompressionMethod Compression { get; }
        TlsParameters cymqm { get; set; }
        TlsDebugLevel xcyib { get; set; }
        ILogWriter hwwxm { get; set; }
        ISocketFactory Factory { get; }
        SocketState GetConnectionState();
        bool Poll(int microSeconds, SocketSelectMode mode);
        int Send(byte[] buffer);
        int Send(byte[] buffer, SocketFlags socketFlags);
        int Send(byte[] buffer, int size, SocketFlags socketFlags);
        int Send(byte[] buffer, int offset, int size);
        int Send(ArraySegment<byte> buffer);
        int Receive(byte[] buffer);
        int Receive(byte[] buffer, SocketFlags socketFlags);
        int Receive(byte[] buffer, int size, SocketFlags socketFlags);
        int Receive(byte[] buffer, int offset, int size);
        int Receive(ArraySegment<byte> buffer);
        void StartTls();
        void Renegotiate();
        void EndTls();
        void Connect(EndPoint remoteEP);
        void Connect(string serverName, int serverPort);
        IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state);
        IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state);
        void EndConnect(IAsyncResult asyncResult);
        int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags);
        IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state);
        int EndSend(IAsyncResult asyncResult);
        int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags);
        IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state);
        int EndReceive(IAsyncResult asyncResult);
        IAsyncResult BeginNegotiate(AsyncCallback callback, object state);
        void EndNegotiate(IAsyncResult asyncResult);
        object Query(object request);
        void Shutdown(SocketShutdown how);
        void Close();
        string zckgt { get; set; }
    }
}
