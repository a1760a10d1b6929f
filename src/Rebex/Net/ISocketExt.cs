using System;
using System.Net;

namespace Rebex.Net
{
	/// <summary>
	/// A socket that can also tell its connection state, connect asynchronously, and listen for and accept
	/// one incoming connection (as an FTP active-mode data connection needs).
	/// </summary>
	/// <exclude/>
	public interface ISocketExt : ISocket
	{
		SocketState GetConnectionState();
		IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state);
		IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state);
		void EndConnect(IAsyncResult asyncResult);
		EndPoint Listen(ISocket controlSocket);
		IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state);
		EndPoint EndListen(IAsyncResult asyncResult);
		ISocket Accept();
		IAsyncResult BeginAccept(AsyncCallback callback, object state);
		ISocket EndAccept(IAsyncResult asyncResult);
	}
}
