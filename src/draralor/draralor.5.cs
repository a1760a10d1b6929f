/*
 * Provides FTP data-connection streams over Rebex sockets. podyj owns the data socket's lifetime:
 * it creates or reuses the socket, sets up passive or active connections, upgrades to TLS, and
 * closes once through gxirs. FtpUploadStream adds writing in stream or block mode. Each new stream
 * takes over the previous stream's socket if it is still connected, and PrepareSocket keeps a
 * fresh block-mode socket for reuse. The code expects PrepareSocket first, then Connect or Listen
 * with BeginAccept/EndAccept, optionally Secure, then Write calls, and finally Dispose, which runs
 * rzymi before gxirs.
 */
using System;
using System.Net;
using System.Threading;
using Rebex;
using Rebex.Net;

namespace draralor
{
	abstract class podyj : azqtu
{
	/// <summary>
	/// Largest payload of one block-mode block, which the 16-bit length in the 3-byte block header
	/// can hold.
	/// </summary>
	protected const int MaxBlockSize = 16384;

	
	/// <summary>
	/// Closed flag: once set, gxirs does nothing; it is also set on a stream whose socket a newer
	/// stream took over.
	/// </summary>
	protected bool awmui;

	
	/// <summary>
	/// The constructor's locking argument, used only when handed on to the client's qvtfq.
	/// </summary>
	protected bool jzcno;

	
	/// <summary>
	/// Owning Ftp client, used for settings, logging, server type, timeouts and socket creation.
	/// </summary>
	protected Ftp tiqtd;

	
	/// <summary>
	/// Plain data socket; when TLS is active, gmkjd wraps it and closing goes through gmkjd.
	/// </summary>
	protected ISocket uuqbl = null;

	
	protected FtpResponse ioxcc;

	
	/// <summary>
	/// Payload bytes sent so far, not counting block headers.
	/// </summary>
	protected long cyuuj;

	
	protected string bmwfj;

	
	protected long serverOffset;

	
	protected string hjoms;

	
	protected FtpTransferMode xgony;

	
	protected gfant connectionKind;

	
	protected int myjsg;

	
	/// <summary>
	/// Header-plus-payload buffer, allocated in PrepareSocket and passed to the next stream
	/// together with the socket.
	/// </summary>
	protected byte[] blockBuffer;

	
	/// <summary>
	/// TLS layer over uuqbl, set by Secure and cleared when the handshake fails or the stream
	/// closes it.
	/// </summary>
	protected TlsSocket gmkjd = null;

	
	private TlsSession tlsSession;

	
	private EventHandler<FtpTlsDebugEventArgs> tlsDebugHandler;

	
	private EventHandler<TlsDebugEventArgs> socketDebugHandler;

	
	/// <summary>
	/// Kept so that Secure can apply the stored debug settings once the TLS socket exists.
	/// </summary>
	private TlsDebugLevel tlsDebugLevel = TlsDebugLevel.Important;

	/// <summary>
	/// The base stream neither reads nor writes; FtpUploadStream overrides Write and CanWrite.
	/// </summary>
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

	/// <summary>
	/// Nothing is buffered here, because Write hands data straight to the socket.
	/// </summary>
	public override void Flush()
	{
	}

	/// <summary>
	/// Returns true only when the current socket can be reused: same mode and kind, block mode,
	/// under 300000 ms since myjsg, and still connected. Otherwise it closes the old socket,
	/// creates one from the client's data port range and returns false.
	/// </summary>
	public bool PrepareSocket(FtpTransferMode mode, gfant kind)
	{
		if (xgony == mode && connectionKind == kind && xgony == FtpTransferMode.Block && System.Environment.TickCount - myjsg < 300000 && this.uuqbl.Connected)
		{
			return true;
		}
		if (gmkjd != null)
		{
			gmkjd.Close();
			gmkjd = null;
			uuqbl = null;
		}
		else if (uuqbl != null)
		{
			uuqbl.Close();
			uuqbl = null;
		}
		xgony = mode;
		connectionKind = kind;
		uuqbl = tiqtd.kgspt(tiqtd.DataPortRange);
		uuqbl.Timeout = tiqtd.Timeout;
		if (tiqtd.Settings.UseLargeBuffers)
		{
			ProxySocket proxySocket = this.uuqbl as ProxySocket;
			if (proxySocket != null)
			{
				// With UseLargeBuffers, proxy sockets get 256 KiB send and 4 MiB receive buffers;
				// other socket types keep their defaults.
				proxySocket.SendBufferSize = 262144;
				proxySocket.ReceiveBufferSize = 4194304;
			}
		}
		if (xgony == FtpTransferMode.Block && blockBuffer == null)
		{
			// 16387 is MaxBlockSize (16384) plus the 3-byte block header.
			blockBuffer = new byte[16387];
		}
		return false;
	}

	/// <summary>
	/// If the previous stream still holds a connected socket, this stream takes over its mode,
	/// kind, timestamp, buffer and sockets. Otherwise the previous stream is closed with reason
	/// caibh.
	/// </summary>
	public podyj(bool locking, Ftp ftp, podyj data, string command, long serverOffset, string remotePath)
	{
		this.tiqtd = ftp;
		this.jzcno = locking;
		if (data != null)
		{
			if (data.uuqbl != null && data.uuqbl.Connected)
			{
				myjsg = data.myjsg;
				xgony = data.xgony;
				blockBuffer = data.blockBuffer;
				connectionKind = data.connectionKind;
				uuqbl = data.uuqbl;
				// Ownership of the socket and TLS socket moves to this stream. The previous stream
				// is marked closed, so its own gxirs returns early and leaves the shared
				// connection open.
				data.uuqbl = null;
				gmkjd = data.gmkjd;
				data.gmkjd = null;
				data.awmui = true;
			}
			else
			{
				data.gxirs(qptlm.caibh);
			}
		}
		this.bmwfj = command;
		this.serverOffset = serverOffset;
		this.hjoms = remotePath;
	}

	/// <summary>
	/// The level and handler are stored first so that Secure can apply them later. With a TLS
	/// socket, OnTlsDebug is subscribed once when a handler arrives. While subscribed, only the
	/// level is updated. When the handler becomes null, OnTlsDebug is unsubscribed and the level is
	/// set to None.
	/// </summary>
	public void SetTlsDebug(TlsDebugLevel level, EventHandler<FtpTlsDebugEventArgs> handler)
	{
		tlsDebugHandler = handler;
		tlsDebugLevel = level;
		if (gmkjd == null)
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
			gmkjd.DebugLevel = level;
			gmkjd.vzgkr += socketDebugHandler;
		}
		else if (handler != null)
		{
			gmkjd.DebugLevel = level;
		}
		else
		{
			gmkjd.vzgkr -= socketDebugHandler;
			socketDebugHandler = null;
			gmkjd.DebugLevel = TlsDebugLevel.None;
		}
	}

	private void OnTlsDebug(object sender, TlsDebugEventArgs e)
	{
		// Copied to a local so that a concurrent SetTlsDebug clearing the field cannot null it
		// between the check and the call.
		EventHandler<FtpTlsDebugEventArgs> handler = tlsDebugHandler;
		if (handler == null)
		{
			return;
		}
		byte[] rawData = e.GetRawData();
		FtpTlsDebugEventArgs args;
		if (rawData == null)
		{
			// The event is tagged as coming from the data connection, and the Ftp client, not this
			// stream, is the sender.
			args = new FtpTlsDebugEventArgs(FtpConnection.Data, e);
		}
		else
		{
			args = new FtpTlsDebugEventArgs(FtpConnection.Data, e, rawData);
		}
		handler(this.tiqtd, args);
	}

	public TlsSession Session
	{
		get
		{
			return tlsSession;
		}
	}

	/// <summary>
	/// Wraps the current socket in a TLS socket and negotiates, reusing the given session only if
	/// the options allow caching and SslReuseSessions is on. For server type walqh with adorf at
	/// most 20, the handshake still completes but Session stays null. The state and waitBeforeClose
	/// arguments are used only by the upload override.
	/// </summary>
	public virtual void Secure(TlsParameters parameters, TlsSession session, FtpTransferState state, bool waitBeforeClose)
	{
		Ftp client = this.tiqtd;
		client.labne(LogLevel.Info, "Info", "Upgrading data connection to {0}.", new object[1] { parameters.iejim() });
		gmkjd = new TlsSocket(uuqbl, parameters.hutfm, meoww.fksmj);
		// Must follow the assignment of gmkjd, because SetTlsDebug returns early while gmkjd is
		// null.
		SetTlsDebug(tlsDebugLevel, tlsDebugHandler);
		gmkjd.Parameters = parameters;
		if ((parameters.Options & TlsOptions.DoNotCacheSessions) == 0 && tiqtd.Settings.SslReuseSessions)
		{
			gmkjd.Parameters.Session = session;
		}
		bool keepSession = true;
		switch (tiqtd.dcpld)
		{
		case bdavj.uyiui:
			gmkjd.Parameters.Options |= TlsOptions.AllowCloseWhileNegotiating;
			break;
		case bdavj.walqh:
			if (tiqtd.adorf <= 20)
			{
				keepSession = false;
			}
			break;
		}
		gmkjd.Timeout = tiqtd.Timeout;
		gmkjd.LogWriter = tiqtd.ihjhn.xnpmw("Data connection: ");
		try
		{
			gmkjd.Negotiate();
			tlsSession = (keepSession ? gmkjd.Session : null);
		}
		catch
		{
			// The TLS socket is closed and cleared on a failed handshake, so gxirs and
			// PrepareSocket fall back to the plain socket field.
			gmkjd.Close();
			gmkjd = null;
			throw;
		}
		tiqtd.labne(LogLevel.Info, "Info", "Data connection upgraded to {0}.", new object[1] { TlsCipher.ulzxg(gmkjd.Cipher.Protocol) });
	}

	/// <summary>
	/// Loops until the result completes, calling the client's rywgo and then sleeping the given
	/// milliseconds on each pass.
	/// </summary>
	protected void WaitForCompletion(IAsyncResult result, int sleepMilliseconds)
	{
		while (!result.IsCompleted)
		{
			tiqtd.rywgo();
			Thread.Sleep(sleepMilliseconds);
		}
	}

	public void Connect(IPEndPoint endPoint)
	{
		// IPAddress.None, compared by reference, means connect by the client's ServerName and the
		// endpoint's port. For example, an endpoint of None:5000 connects to ServerName on port
		// 5000.
		tiqtd.labne(LogLevel.Info, "Info", "Establishing data connection to {0}.", new object[1] { (!object.ReferenceEquals(endPoint.Address, IPAddress.None)) ? endPoint.ToString() : ("'" + tiqtd.ServerName + "'") });
		tiqtd.yxgjh();
		try
		{
			uuqbl.Timeout = tiqtd.Timeout;
			if (!object.ReferenceEquals(endPoint.Address, IPAddress.None))
			{
				uuqbl.Connect(endPoint);
			}
			else
			{
				uuqbl.Connect(tiqtd.ServerName, endPoint.Port);
			}
		}
		catch (ProxySocketException inner)
		{
			uuqbl.Close();
			throw new FtpException(inner.Message, inner, FtpExceptionStatus.ConnectFailure);
		}
		catch
		{
			uuqbl.Close();
			throw;
		}
		tiqtd.labne(LogLevel.Info, "Info", "Established data connection from {0}.", new object[1] { uuqbl.LocalEndPoint });
	}

	/// <summary>
	/// Active mode needs an ISocketExt socket. It listens with help from the control socket, polls
	/// for completion every 1 ms, and returns the endpoint the listener obtained. On failure the
	/// listener is closed.
	/// </summary>
	public EndPoint Listen(ISocket controlSocket)
	{
		ISocketExt listener = uuqbl as ISocketExt;
		if (listener == null)
		{
			throw new FtpException("Active mode not supported on this socket type.", FtpExceptionStatus.OperationFailure);
		}
		tiqtd.yxgjh();
		IAsyncResult asyncResult = listener.BeginListen(controlSocket, null, null);
		EndPoint result;
		try
		{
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
		tiqtd.labne(LogLevel.Info, "Info", "Listening for data connection at {0}.", new object[1] { result });
		return result;
	}

	public IAsyncResult BeginAccept()
	{
		ISocketExt obj = uuqbl as ISocketExt;
		if (obj != null)
		{
			return obj.BeginAccept(null, null);
		}
		throw new FtpException("Active mode not supported on this socket type.", FtpExceptionStatus.OperationFailure);
	}

	/// <summary>
	/// With cancel set, the listening socket is closed without accepting. Otherwise uuqbl is
	/// replaced by the accepted connection. Any failure closes uuqbl.
	/// </summary>
	public void EndAccept(IAsyncResult asyncResult, bool cancel)
	{
		ISocketExt obj = uuqbl as ISocketExt;
		if (obj == null)
		{
			throw new FtpException("Active mode not supported on this socket type.", FtpExceptionStatus.OperationFailure);
		}
		try
		{
			if (cancel)
			{
				uuqbl.Close();
				tiqtd.betvz(LogLevel.Debug, "Info", "Data connection not accepted.");
			}
			else
			{
				ISocket accepted = obj.EndAccept(asyncResult);
				uuqbl = accepted;
				tiqtd.labne(LogLevel.Info, "Info", "Accepted data connection from {0}.", new object[1] { accepted.RemoteEndPoint });
			}
		}
		catch
		{
			uuqbl.Close();
			throw;
		}
	}

	/// <summary>
	/// True unless both the data and the control socket implement ISocketExt, which Listen and the
	/// accept methods require.
	/// </summary>
	internal bool IsActiveModeUnsupported(ISocket controlSocket)
	{
		return !(uuqbl is ISocketExt && controlSocket is ISocketExt);
	}

	public FtpResponse Response
	{
		get
		{
			return ioxcc;
		}
	}

	internal void SetResponse(FtpResponse value)
	{
		ioxcc = value;
	}

	/// <summary>
	/// The reason only chooses the debug message; for example, juabz from Dispose falls to the
	/// default "Closing data connection.". awmui is set in finally, so even if Close throws, later
	/// calls return at the first check.
	/// </summary>
	internal void gxirs(qptlm reason)
	{
		if (awmui)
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
		tiqtd.betvz(LogLevel.Debug, "Info", msg);
		try
		{
			if (gmkjd != null)
			{
				gmkjd.Close();
			}
			else if (uuqbl != null)
			{
				uuqbl.Close();
			}
		}
		finally
		{
			awmui = true;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// rzymi runs before gxirs so that the end-of-data handling happens while the
			// connection is still open.
			rzymi();
			gxirs(qptlm.juabz);
		}
	}
}


	/// <summary>
	/// Write-only data stream for uploads. Write splits data into block-mode blocks or sends it as
	/// is; SendData counts bytes and handles a connection reset by the server; CheckServerResponse
	/// treats any early server reply as an error. rzymi ends the upload once and always reports it
	/// to the client through qvtfq.
	/// </summary>
	internal class FtpUploadStream : podyj
{
	private bool waitBeforeClose;

	private bool finished;

	private int lastResponseCheck;

	public FtpUploadStream(bool locking, Ftp ftp, podyj data, string command, long serverOffset, string remotePath) : base(locking, ftp, data, command, serverOffset, remotePath)
	{
	}

	public override bool CanWrite
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Server type utpil over TLS 1.1 gets SilentClose. Only in the Uploading state is
	/// waitBeforeClose recorded; then rmtvv gets an empty TLS record and hihjd gets a 500 ms pause.
	/// </summary>
	public override void Secure(TlsParameters parameters, TlsSession session, FtpTransferState state, bool waitBeforeClose)
	{
		base.Secure(parameters, session, state, waitBeforeClose);
		if (tiqtd.dcpld == bdavj.utpil && gmkjd.Cipher.Protocol == TlsProtocol.TLS11)
		{
			gmkjd.Parameters.Options |= TlsOptions.SilentClose;
		}
		if (state == FtpTransferState.Uploading)
		{
			this.waitBeforeClose = waitBeforeClose;
			bdavj serverType = tiqtd.dcpld;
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
				gmkjd.Send(new byte[0]);
			}
		}
	}

	
	
	private void SendData(byte[] buffer, int offset, int count)
	{
		if (uuqbl == null)
		{
			throw new ObjectDisposedException("FtpStream");
		}
		try
		{
			if (gmkjd != null)
			{
				// The plain socket is polled with a zero timeout first, and the TLS layer is
				// polled and read only when raw bytes wait. Up to 1024 bytes are read and logged.
				// Fewer than 1024 are ignored; a full 1024 aborts the upload.
				if (uuqbl.Poll(0, SocketSelectMode.SelectRead) && gmkjd.Poll(1, SocketSelectMode.SelectRead))
				{
					byte[] array = new byte[1024];
					int num = gmkjd.Receive(array, 0, array.Length, System.Net.Sockets.SocketFlags.None);
					if (num > 0)
					{
						tiqtd.xamsr(LogLevel.Debug, "Info", "Received unexpected data from data channel while uploading:", array, 0, num);
						if (num >= 1024)
						{
							throw new FtpException("Incoming data detected during upload.", FtpExceptionStatus.SocketError);
						}
					}
				}
				gmkjd.Send(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
			}
			else
			{
				uuqbl.Send(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
			}
			// cyuuj counts the file's bytes: in block mode each send carries one 3-byte header,
			// which is left out.
			cyuuj += xgony == FtpTransferMode.Block ? count - 3 : count;
			tiqtd.yxgjh();
		}
		catch (System.Net.Sockets.SocketException ex)
		{
			int num2 = pdnzi.xrzfi(ex);
			// 10054 and 10053 are the Winsock connection-reset and connection-aborted codes. The
			// server closed the data connection, so the upload is marked finished and reported
			// instead of throwing; other socket errors close the socket and rethrow.
			if (num2 == 10054 || num2 == 10053)
			{
				tiqtd.labne(LogLevel.Info, "Info", "Data connection closed: {0}", new object[1] { ex });
				uuqbl.Close();
				uuqbl = null;
				finished = true;
				// The position passed on is cyuuj plus serverOffset, so an upload that
				// resumes at an offset reports its absolute file position.
				tiqtd.qvtfq(this, ioxcc, bmwfj, cyuuj + serverOffset, hjoms, true, jzcno);
			}
			else
			{
				uuqbl.Close();
				uuqbl = null;
				throw;
			}
		}
	}

	
	
	/// <summary>
	/// Polls for a server reply at most once per 5000 ms; a negative elapsed value after TickCount
	/// wraps also triggers a check. For example, a first call at TickCount 120000 gives elapsed
	/// 120000 and checks. Any reply during the upload closes the data connection with reason myssi
	/// and throws, and a 2xx reply gets its own message.
	/// </summary>
	private void CheckServerResponse()
	{
		int tickCount = System.Environment.TickCount;
		int elapsed = tickCount - lastResponseCheck;
		if (elapsed >= 0 && elapsed <= 5000)
		{
			return;
		}
		lastResponseCheck = tickCount;
		FtpResponse ftpResponse = tiqtd.uqwhc(true);
		if (ftpResponse != null)
		{
			gxirs(qptlm.myssi);
			if (ftpResponse.Group == 2)
			{
				throw new FtpException("Premature success response was received from the server even though the upload is still in progress.", FtpExceptionStatus.OperationFailure);
			}
			throw new FtpException(ftpResponse);
		}
	}

	
	
	/// <summary>
	/// In block mode each chunk gets descriptor 0 and a big-endian 16-bit length, followed by a
	/// response check. For example, 40000 bytes go as 16384, 16384 and 7232, and the last header is
	/// 0, 0x1C, 0x40. Stream mode sends the whole range at once. A count of 0 sends nothing in
	/// block mode.
	/// </summary>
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
			if (xgony == FtpTransferMode.Block)
			{
				while (count > 0)
				{
					int num = System.Math.Min(count, MaxBlockSize);
					blockBuffer[0] = 0;
					blockBuffer[1] = (byte)((num >> 8) & 0xFF);
					blockBuffer[2] = (byte)(num & 0xFF);
					Array.Copy(buffer, offset, blockBuffer, 3, num);
					SendData(blockBuffer, 0, num + 3);
					tiqtd.labne(LogLevel.Debug, "Info", "Sent {0} bytes of data through data connection.", new object[1] { num + 3 });
					count -= num;
					offset += num;
					CheckServerResponse();
				}
			}
			else
			{
				SendData(buffer, offset, count);
				tiqtd.labne(LogLevel.Debug, "Info", "Sent {0} bytes of data through data connection.", new object[1] { count });
				CheckServerResponse();
			}
		}
		catch (Exception ex)
		{
			tiqtd.labne(LogLevel.Error, "Info", "Error while writing data: {0}", new object[1] { ex });
			throw;
		}
	}

	/// <summary>
	/// Returns at once if finished is already set, whether by the connection-reset path in SendData
	/// or by an earlier call.
	/// </summary>
	protected override void rzymi()
	{
		base.rzymi();
		if (finished)
		{
			return;
		}
		tiqtd.betvz(LogLevel.Debug, "Info", "Closing uploading data connection.");
		try
		{
			try
			{
				if (xgony == FtpTransferMode.Block)
				{
					// End-of-file block: descriptor 64 with zero length. The connection stays open
					// for reuse, and myjsg starts the 300000 ms reuse window checked in
					// PrepareSocket.
					blockBuffer[0] = 64;
					blockBuffer[1] = 0;
					blockBuffer[2] = 0;
					SendData(blockBuffer, 0, 3);
					myjsg = System.Environment.TickCount;
					finished = true;
					// This return still runs the finally below, so qvtfq is called, but the "Data
					// connection closed." log is skipped and awmui stays false.
					return;
				}
				try
				{
					if (gmkjd != null)
					{
						// rmtvv gets an empty TLS record. For protocols above TLS 1.2 the sending
						// side is shut down, and unless the setting says otherwise the shutdown
						// workaround is on only for wqfkf. It waits up to the 5000000 poll timeout
						// for a reply and only logs if none comes.
						bdavj serverType = tiqtd.dcpld;
						if (serverType == bdavj.rmtvv)
						{
							gmkjd.Send(new byte[0]);
						}
						else if (gmkjd.Cipher.Protocol > TlsProtocol.TLS12)
						{
							gmkjd.Shutdown(System.Net.Sockets.SocketShutdown.Send);
							if (tiqtd.Settings.EnableBrokenShutdownWorkaround.GetValueOrDefault(serverType == bdavj.wqfkf))
							{
								tiqtd.betvz(LogLevel.Debug, "Info", "Waiting for shutdown acknowledgment.");
								if (!gmkjd.Poll(5000000, SocketSelectMode.SelectRead))
								{
									tiqtd.betvz(LogLevel.Debug, "Info", "Data connection shutdown not acknowledged by the server yet.");
								}
							}
						}
					}
					if (waitBeforeClose)
					{
						Thread.Sleep(500);
					}
					if (gmkjd == null && uuqbl != null)
					{
						// On a plain connection, half-closing the send direction lets the server
						// see the end of the data.
						uuqbl.Shutdown(System.Net.Sockets.SocketShutdown.Send);
					}
				}
				catch (Exception ex)
				{
					// Errors while ending gracefully are logged at Debug and swallowed, so the
					// sockets below are still closed.
					tiqtd.labne(LogLevel.Debug, "Info", "Error while closing data connection: {0}", new object[1] { ex });
				}
				if (gmkjd != null)
				{
					gmkjd.Close();
					gmkjd = null;
					uuqbl = null;
				}
				else if (uuqbl != null)
				{
					uuqbl.Close();
					uuqbl = null;
				}
				// Set so that the gxirs call made by Dispose afterwards returns early.
				awmui = true;
			}
			finally
			{
				// Runs even after a failure or the block-mode return, so the upload is always
				// marked finished and reported with false.
				finished = true;
				tiqtd.qvtfq(this, ioxcc, bmwfj, cyuuj + serverOffset, hjoms, false, jzcno);
			}
			tiqtd.betvz(LogLevel.Debug, "Info", "Data connection closed.");
		}
		catch (Exception ex2)
		{
			tiqtd.labne(LogLevel.Error, "Info", "Error while closing data connection: {0}", new object[1] { ex2 });
			throw;
		}
	}
}

}
