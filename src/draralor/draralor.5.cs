using System;
using System.Net;
using System.Threading;
using Rebex;
using Rebex.Net;

namespace draralor
{
	abstract class FtpDataStream : azqtu
{
	protected const int MaxBlockSize = 16384;

	
	protected bool closed;

	
	protected bool locking;

	
	protected Ftp ftp;

	
	protected ISocket socket = null;

	
	protected FtpResponse response;

	
	protected long bytesTransferred;

	
	protected string command;

	
	protected long serverOffset;

	
	protected string remotePath;

	
	protected FtpTransferMode transferMode;

	
	protected gfant connectionKind;

	
	protected int lastUsedTicks;

	
	protected byte[] blockBuffer;

	
	protected TlsSocket tlsSocket = null;

	
	private TlsSession tlsSession;

	
	private EventHandler<FtpTlsDebugEventArgs> tlsDebugHandler;

	
	private EventHandler<TlsDebugEventArgs> socketDebugHandler;

	
	private TlsDebugLevel tlsDebugLevel = TlsDebugLevel.Important;

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException("This stream does not support reading.");
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException("This stream does not support writing.");
	}

	public override bool CanRead
	{
		get
		{
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException("This stream does not support seek operations.");
		}
	}

	public override long Position
	{
		get
		{
			throw new NotSupportedException("This stream does not support seek operations.");
		}
		set
		{
			throw new NotSupportedException("This stream does not support seek operations.");
		}
	}

	public override void SetLength(long length)
	{
		throw new NotSupportedException("This stream does not support seek operations.");
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		throw new NotSupportedException("This stream does not support seek operations.");
	}

	public override void Flush()
	{
	}

	public bool PrepareSocket(FtpTransferMode mode, gfant kind)
	{
		// Reuse the existing connection only when it is block mode with the same mode and kind, it
		// was last used less than 300000 ms ago, and the socket is still connected. Stream mode
		// never reuses, because ending a stream-mode transfer closes the connection. Returns true
		// when the caller can skip connecting.
		if (transferMode == mode && connectionKind == kind && transferMode == FtpTransferMode.Block && System.Environment.TickCount - lastUsedTicks < 300000 && this.socket.Connected)
		{
			return true;
		}
		if (tlsSocket != null)
		{
			// Closing the TLS socket also covers the plain socket under it, so only one of the two
			// is closed.
			tlsSocket.Close();
			socket = null;
		}
		else if (socket != null)
		{
			socket.Close();
			socket = null;
		}
		transferMode = mode;
		connectionKind = kind;
		socket = ftp.kgspt(ftp.DataPortRange);
		socket.Timeout = ftp.Timeout;
		if (ftp.Settings.UseLargeBuffers)
		{
			ProxySocket proxySocket = this.socket as ProxySocket;
			if (proxySocket != null)
			{
				proxySocket.SendBufferSize = 262144;
				proxySocket.ReceiveBufferSize = 4194304;
			}
		}
		if (transferMode == FtpTransferMode.Block && blockBuffer == null)
		{
			// 16387 bytes is MaxBlockSize plus the 3-byte block header. The buffer is created once
			// and handed on to later streams that reuse the connection.
			blockBuffer = new byte[16387];
		}
		return false;
	}

	public FtpDataStream(bool locking, Ftp ftp, FtpDataStream data, string command, long serverOffset, string remotePath)
	{
		this.ftp = ftp;
		this.locking = locking;
		if (data != null)
		{
			if (data.socket != null && data.socket.Connected)
			{
				lastUsedTicks = data.lastUsedTicks;
				transferMode = data.transferMode;
				blockBuffer = data.blockBuffer;
				connectionKind = data.connectionKind;
				socket = data.socket;
				// Ownership of the socket and TLS socket moves to this stream. The previous stream
				// is marked closed, so its own CloseConnection returns early and leaves the shared
				// connection open.
				data.socket = null;
				tlsSocket = data.tlsSocket;
				data.tlsSocket = null;
				data.closed = true;
			}
			else
			{
				// A previous stream whose socket is gone or disconnected cannot be reused, so it
				// is closed here instead.
				data.CloseConnection(qptlm.caibh);
			}
		}
		this.command = command;
		this.serverOffset = serverOffset;
		this.remotePath = remotePath;
	}

	public void SetTlsDebug(TlsDebugLevel level, EventHandler<FtpTlsDebugEventArgs> handler)
	{
		tlsDebugHandler = handler;
		tlsDebugLevel = level;
		if (tlsSocket == null)
		{
			return;
		}
		if (socketDebugHandler == null)
		{

			if (handler == null)
			{
				return;
			}
			socketDebugHandler = OnTlsDebug;
			tlsSocket.DebugLevel = level;
			tlsSocket.vzgkr += socketDebugHandler;
		}
		else if (handler != null)
		{
			tlsSocket.DebugLevel = level;
		}
		else
		{
			tlsSocket.vzgkr -= socketDebugHandler;
			socketDebugHandler = null;
			tlsSocket.DebugLevel = TlsDebugLevel.None;
		}
	}

	private void OnTlsDebug(object sender, TlsDebugEventArgs e)
	{
		EventHandler<FtpTlsDebugEventArgs> handler = tlsDebugHandler;
		if (handler == null)
		{
			return;
		}
		byte[] rawData = e.GetRawData();
		FtpTlsDebugEventArgs args;
		if (rawData == null)
		{
			args = new FtpTlsDebugEventArgs(FtpConnection.Data, e);
		}
		else
		{
			args = new FtpTlsDebugEventArgs(FtpConnection.Data, e, rawData);
		}
		handler(this.ftp, args);
	}

	public TlsSession Session
	{
		get
		{
			return tlsSession;
		}
	}

	public virtual void Secure(TlsParameters parameters, TlsSession session, FtpTransferState state, bool waitBeforeClose)
	{
		Ftp client = this.ftp;
		client.labne(LogLevel.Info, "Info", "Upgrading data connection to {0}.", new object[1] { parameters.iejim() });
		tlsSocket = new TlsSocket(socket, parameters.hutfm, meoww.fksmj);
		SetTlsDebug(tlsDebugLevel, tlsDebugHandler);
		tlsSocket.Parameters = parameters;
		if ((parameters.Options & TlsOptions.DoNotCacheSessions) == 0 && ftp.Settings.SslReuseSessions)
		{
			tlsSocket.Parameters.Session = session;
		}
		bool keepSession = true;
		switch (ftp.wpssu)
		{
		case bdavj.uyiui:
			tlsSocket.Parameters.Options |= TlsOptions.AllowCloseWhileNegotiating;
			break;
		case bdavj.walqh:
			if (ftp.wboqt <= 20)
			{
				// keepSession set to false leaves Session null after negotiation, so this TLS
				// session is not offered for reuse.
				keepSession = false;
			}
			break;
		}
		tlsSocket.Timeout = ftp.Timeout;
		tlsSocket.LogWriter = ftp.ihjhn.xnpmw("Data connection: ");
		try
		{
			tlsSocket.Negotiate();
			tlsSession = (keepSession ? tlsSocket.Session : null);
		}
		catch
		{
			// The TLS socket is closed and cleared on a failed handshake, so CloseConnection and
			// PrepareSocket fall back to the plain socket field.
			tlsSocket.Close();
			tlsSocket = null;
			throw;
		}
		ftp.labne(LogLevel.Info, "Info", "Data connection upgraded to {0}.", new object[1] { TlsCipher.ulzxg(tlsSocket.Cipher.Protocol) });
	}

	protected void WaitForCompletion(IAsyncResult result, int sleepMilliseconds)
	{
		while (!result.IsCompleted)
		{
			ftp.rywgo();
			Thread.Sleep(sleepMilliseconds);
		}
	}

	public void Connect(IPEndPoint endPoint)
	{
		// IPAddress.None stands for an address that was not given, so the connection goes to the
		// control connection's server name on the given port.
		ftp.labne(LogLevel.Info, "Info", "Establishing data connection to {0}.", new object[1] { (!object.ReferenceEquals(endPoint.Address, IPAddress.None)) ? endPoint.ToString() : ("'" + ftp.ServerName + "'") });
		ftp.yxgjh();
		try
		{
			socket.Timeout = ftp.Timeout;
			if (!object.ReferenceEquals(endPoint.Address, IPAddress.None))
			{
				socket.Connect(endPoint);
			}
			else
			{
				socket.Connect(ftp.ServerName, endPoint.Port);
			}
		}
		catch (ProxySocketException inner)
		{
			socket.Close();
			throw new FtpException(inner.Message, inner, FtpExceptionStatus.ConnectFailure);
		}
		catch
		{
			socket.Close();
			throw;
		}
		ftp.labne(LogLevel.Info, "Info", "Established data connection from {0}.", new object[1] { socket.LocalEndPoint });
	}

	public EndPoint Listen(ISocket controlSocket)
	{
		ISocketExt listener = socket as ISocketExt;
		if (listener == null)
		{
			throw new FtpException("Active mode not supported on this socket type.", FtpExceptionStatus.OperationFailure);
		}
		ftp.yxgjh();
		IAsyncResult asyncResult = listener.BeginListen(controlSocket, null, null);
		EndPoint result;
		try
		{
			// The listen is polled with 1 ms sleeps, and rywgo is called on each pass while it
			// waits.
			WaitForCompletion(asyncResult, 1);
			result = listener.EndListen(asyncResult);
		}
		catch (ProxySocketException inner)
		{
			listener.Close();
			throw new FtpException(inner.Message, inner, FtpExceptionStatus.ConnectFailure);
		}
		catch
		{
			listener.Close();
			throw;
		}
		ftp.labne(LogLevel.Info, "Info", "Listening for data connection at {0}.", new object[1] { result });
		return result;
	}

	public IAsyncResult BeginAccept()
	{
		ISocketExt obj = socket as ISocketExt;
		if (obj != null)
		{
			return obj.BeginAccept(null, null);
		}
		throw new FtpException("Active mode not supported on this socket type.", FtpExceptionStatus.OperationFailure);
	}

	public void EndAccept(IAsyncResult asyncResult, bool cancel)
	{
		ISocketExt obj = socket as ISocketExt;
		if (obj == null)
		{
			throw new FtpException("Active mode not supported on this socket type.", FtpExceptionStatus.OperationFailure);
		}
		try
		{
			if (cancel)
			{
				socket.Close();
				ftp.betvz(LogLevel.Debug, "Info", "Data connection not accepted.");
			}
			else
			{
				ISocket accepted = obj.EndAccept(asyncResult);
				socket = accepted;
				ftp.labne(LogLevel.Info, "Info", "Accepted data connection from {0}.", new object[1] { accepted.RemoteEndPoint });
			}
		}
		catch
		{
			socket.Close();
			throw;
		}
	}

	internal bool IsActiveModeUnsupported(ISocket controlSocket)
	{
		return !(socket is ISocketExt && controlSocket is ISocketExt);
	}

	public FtpResponse Response
	{
		get
		{
			return response;
		}
	}

	internal void SetResponse(FtpResponse value)
	{
		response = value;
	}

	internal void CloseConnection(qptlm reason)
	{
		if (closed)
		{
			return;
		}
		string msg;
		switch (reason)
		{
		case qptlm.qtpae:
			msg = "Control connection was closed, closing current data connection as well.";
			break;
		case qptlm.njwjy:
		case qptlm.qqxph:
			msg = "Control connection failed, closing current data connection.";
			break;
		case qptlm.glrob:
			msg = "Unable to abort, closing data connection instead.";
			break;
		case qptlm.klbht:
			msg = "Error while initializing data connection.";
			break;
		case qptlm.caibh:
			msg = "Closing currently open block mode data connection.";
			break;
		case qptlm.myssi:
			msg = "Premature server response while transfering data. Closing data connection.";
			break;
		case qptlm.jksqg:
			msg = "Unexpected server response while transfering data. Closing data connection.";
			break;
		case qptlm.gtjzx:
			msg = "Error received from the server while transfering data. Closing data connection.";
			break;
		case qptlm.ecazt:
			msg = "Transfer aborted.";
			break;
		default:
			msg = "Closing data connection.";
			break;
		}
		ftp.betvz(LogLevel.Debug, "Info", msg);
		try
		{
			if (tlsSocket != null)
			{
				tlsSocket.Close();
			}
			else if (socket != null)
			{
				socket.Close();
			}
		}
		finally
		{
			closed = true;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// rzymi runs before CloseConnection so that the end-of-data handling happens while the
			// connection is still open.
			rzymi();
			CloseConnection(qptlm.juabz);
		}
	}
}


	internal class FtpUploadStream : FtpDataStream
{
	private bool waitBeforeClose;

	private bool finished;

	private int lastResponseCheck;

	public FtpUploadStream(bool locking, Ftp ftp, FtpDataStream data, string command, long serverOffset, string remotePath) : base(locking, ftp, data, command, serverOffset, remotePath)
	{
	}

	public override bool CanWrite
	{
		get
		{
			return true;
		}
	}

	public override void Secure(TlsParameters parameters, TlsSession session, FtpTransferState state, bool waitBeforeClose)
	{
		base.Secure(parameters, session, state, waitBeforeClose);
		// This option is set after negotiation because the protocol version is known only then.
		if (ftp.wpssu == bdavj.utpil && tlsSocket.Cipher.Protocol == TlsProtocol.TLS11)
		{
			tlsSocket.Parameters.Options |= TlsOptions.SilentClose;
		}
		if (state == FtpTransferState.Uploading)
		{
			this.waitBeforeClose = waitBeforeClose;
			bdavj serverType = ftp.wpssu;
			if (serverType != bdavj.rmtvv)
			{
				if (serverType != bdavj.hihjd)
				{
					return;
				}
				Thread.Sleep(500);
			}
			else
			{
				tlsSocket.Send(new byte[0]);
			}
		}
	}

	
	
	private void SendData(byte[] buffer, int offset, int count)
	{
		if (socket == null)
		{
			throw new ObjectDisposedException("FtpStream");
		}
		try
		{
			if (tlsSocket != null)
			{
				// The cheap raw-socket poll comes first; the TLS poll is reached only when bytes
				// are pending. A full 1024-byte read is treated as real incoming data and ends the
				// upload, while smaller reads are only logged.
				if (socket.Poll(0, SocketSelectMode.SelectRead) && tlsSocket.Poll(1, SocketSelectMode.SelectRead))
				{
					byte[] array = new byte[1024];
					int num = tlsSocket.Receive(array, 0, array.Length, System.Net.Sockets.SocketFlags.None);
					if (num > 0)
					{
						ftp.xamsr(LogLevel.Debug, "Info", "Received unexpected data from data channel while uploading:", array, 0, num);
						if (num >= 1024)
						{
							throw new FtpException("Incoming data detected during upload.", FtpExceptionStatus.SocketError);
						}
					}
				}
				tlsSocket.Send(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
			}
			else
			{
				socket.Send(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
			}
			// bytesTransferred counts bytes handed to the socket, and in block mode that includes
			// the 3-byte headers.
			bytesTransferred += count;
			ftp.yxgjh();
		}
		catch (System.Net.Sockets.SocketException ex)
		{
			int num2 = pdnzi.xrzfi(ex);
			// Socket errors 10054 and 10053 mean the connection was reset or aborted locally. The
			// upload is then ended through qvtfq with the current byte count rather than rethrown,
			// and finished keeps rzymi from closing a second time.
			if (num2 == 10054 || num2 == 10053)
			{
				ftp.labne(LogLevel.Info, "Info", "Data connection closed: {0}", new object[1] { ex });
				socket.Close();
				socket = null;
				finished = true;
				// The position passed on is bytesTransferred plus serverOffset, so an upload that
				// resumes at an offset reports its absolute file position.
				ftp.qvtfq(this, response, command, bytesTransferred + serverOffset, remotePath, true, locking);
			}
			else
			{
				socket.Close();
				socket = null;
				throw;
			}
		}
	}

	
	
	private void CheckServerResponse()
	{
		// This check runs at most once every 5000 ms. TickCount wraps around, so a negative
		// difference also forces a check, which keeps the throttle from getting stuck after
		// wraparound.
		int tickCount = System.Environment.TickCount;
		int elapsed = tickCount - lastResponseCheck;
		if (elapsed >= 0 && elapsed <= 5000)
		{
			return;
		}
		lastResponseCheck = tickCount;
		// Any reply arriving on the control connection while data is still being sent is
		// premature. A 2xx reply gets its own message, because the server reported success before
		// the upload finished.
		FtpResponse ftpResponse = ftp.uqwhc(true);
		if (ftpResponse != null)
		{
			CloseConnection(qptlm.myssi);
			if (ftpResponse.Group == 2)
			{
				throw new FtpException("Premature success response was received from the server even though the upload is still in progress.", FtpExceptionStatus.OperationFailure);
			}
			throw new FtpException(ftpResponse);
		}
	}

	
	
	public override void Write(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer", "Buffer cannot be null.");
		}
		if (offset < 0)
		{
			throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
		}
		if (count < 0)
		{
			throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
		}
		if (buffer.Length - offset < count)
		{
			throw new ArgumentException("Invalid offset.", "offset");
		}
		try
		{
			if (transferMode == FtpTransferMode.Block)
			{
				while (count > 0)
				{
					int num = System.Math.Min(count, MaxBlockSize);
					// Block mode header for each chunk: a descriptor byte of 0, then the chunk
					// length as two big-endian bytes. For example, 16384 gives 0x40, 0x00 and a
					// full frame of 16387 bytes.
					blockBuffer[0] = 0;
					blockBuffer[1] = (byte)((num >> 8) & 0xFF);
					blockBuffer[2] = (byte)(num & 0xFF);
					Array.Copy(buffer, offset, blockBuffer, 3, num);
					SendData(blockBuffer, 0, num + 3);
					ftp.labne(LogLevel.Debug, "Info", "Sent {0} bytes of data through data connection.", new object[1] { num + 3 });
					count -= num;
					offset += num;
					CheckServerResponse();
				}
			}
			else
			{
				SendData(buffer, offset, count);
				ftp.labne(LogLevel.Debug, "Info", "Sent {0} bytes of data through data connection.", new object[1] { count });
				CheckServerResponse();
			}
		}
		catch (Exception ex)
		{
			ftp.labne(LogLevel.Error, "Info", "Error while writing data: {0}", new object[1] { ex });
			throw;
		}
	}

	protected override void rzymi()
	{
		base.rzymi();
		if (finished)
		{
			return;
		}
		ftp.betvz(LogLevel.Debug, "Info", "Closing uploading data connection.");
		try
		{
			try
			{
				if (transferMode == FtpTransferMode.Block)
				{
					// End-of-file block: descriptor 64 with zero length. The connection stays open
					// for reuse, and lastUsedTicks starts the 300000 ms reuse window checked in
					// PrepareSocket.
					blockBuffer[0] = 64;
					blockBuffer[1] = 0;
					blockBuffer[2] = 0;
					SendData(blockBuffer, 0, 3);
					lastUsedTicks = System.Environment.TickCount;
					finished = true;
					return;
				}
				try
				{
					if (tlsSocket != null)
					{
						bdavj serverType = ftp.wpssu;
						if (serverType == bdavj.rmtvv)
						{
							tlsSocket.Send(new byte[0]);
						}
						else if (tlsSocket.Cipher.Protocol > TlsProtocol.TLS12)
						{
							// Only protocols above TLS12 take this branch, and it sends a TLS
							// shutdown before the socket is closed. The optional wait lasts up to
							// 5 seconds (5000000 µs) for the server to acknowledge, and a timeout
							// is only logged.
							tlsSocket.Shutdown(System.Net.Sockets.SocketShutdown.Send);
							if (ftp.Settings.EnableBrokenShutdownWorkaround.GetValueOrDefault(serverType == bdavj.wqfkf))
							{
								ftp.betvz(LogLevel.Debug, "Info", "Waiting for shutdown acknowledgment.");
								if (!tlsSocket.Poll(5000000, SocketSelectMode.SelectRead))
								{
									ftp.betvz(LogLevel.Debug, "Info", "Data connection shutdown not acknowledged by the server yet.");
								}
							}
						}
					}
					if (waitBeforeClose)
					{
						Thread.Sleep(500);
					}
					// A plain connection half-closes the send side so the server sees end-of-data
					// before the socket is closed.
					if (tlsSocket == null && socket != null)
					{
						socket.Shutdown(System.Net.Sockets.SocketShutdown.Send);
					}
				}
				catch (Exception ex)
				{
					ftp.labne(LogLevel.Debug, "Info", "Error while closing data connection: {0}", new object[1] { ex });
				}
				if (tlsSocket != null)
				{
					tlsSocket.Close();
					tlsSocket = null;
					socket = null;
				}
				else if (socket != null)
				{
					socket.Close();
					socket = null;
				}
				closed = true;
			}
			finally
			{
				finished = true;
				ftp.qvtfq(this, response, command, bytesTransferred + serverOffset, remotePath, false, locking);
			}
			ftp.betvz(LogLevel.Debug, "Info", "Data connection closed.");
		}
		catch (Exception ex2)
		{
			ftp.labne(LogLevel.Error, "Info", "Error while closing data connection: {0}", new object[1] { ex2 });
			throw;
		}
	}
}

}
