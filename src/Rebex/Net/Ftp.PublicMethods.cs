using System;
using draralor;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.IO;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Implements the client side of the File Transfer Protocol (FTP).
	/// </summary>
	public partial class Ftp : NetworkSession, IFtp
	{
		/// <summary>Gets the state of the control connection.</summary>
		/// <returns>Object describing the current state of the control connection.</returns>
		/// <exception cref="ObjectDisposedException">The object has been disposed.</exception>
		public FtpConnectionState GetConnectionState()
		{
			// The disposed check comes first and throws. It runs before any state or socket
			// access.
			if (afdft == FtpState.Disposed)
				throw new ObjectDisposedException(ctkqj);

			// When oijfg is false no check is made. The result is "not connected" with error code
			// 0, so a closed connection and one not yet ready look the same here.
			if (!oijfg)
			{
				// connection is not ready (we do not know if it was closed)
				return new FtpConnectionState(false, 0);
			}

			// information about control channel
			SocketException socketError = _connectionHealthCheck();

			// A null exception means the health check found no problem.
			return socketError == null
				? new FtpConnectionState(true, 0)
				: new FtpConnectionState(false, SocketErrorHelper.GetErrorCode(socketError));
		}

		private SocketException _connectionHealthCheck()
		{
			cchyx();

			try
			{
				yebvg();

				// A connection that can no longer be written is treated as Aborted, not Dead. No
				// socket exception is involved.
				if (!iqzxq.IsConnected())
				{
					betvz(LogLevel.Debug, "Info", "Control connection closed.");
					ltgyk(draralor.qptlm.qtpae);
					// The code matches the one CheckConnectionState maps to
					// FtpExceptionStatus.ConnectionClosed.
					return new SocketException(10054);
				}

				TlsSocket tls = iqzxq.aebpw;
				if (tls != null)
				{
					// send an empty TLS fragment at most once per 10 seconds
					if (!szaru.SslDoNotInsertEmptyFragment)
					{
						// Environment.TickCount is an int that wraps, but the int subtraction
						// wraps with it, so elapsed time stays correct across the wrap. When xkris
						// is null the elapsed time counts as Int32.MaxValue, so the first check
						// always sends. For example, a last send at tick 5000 and a check at tick
						// 12000 give 7000 ms, so nothing is sent.
						int since = (xkris != null) ? (Environment.TickCount - xkris.Value) : Int32.MaxValue;
						if (since > 10 * 1000)
						{
							// A zero-length TLS send writes to the connection without sending any
							// payload. Failures surface as the TlsException or SocketException
							// handled below.
							tls.Send(new byte[0]);

							// The time is stored only after Send returns. If the send throws,
							// xkris keeps its old value and the next check tries again.
							xkris = Environment.TickCount;
						}
					}
				}

				return null;
			}
			catch (TlsException ex)
			{
				// A TLS close moves the state to Aborted. Any other TLS-layer error moves it to
				// Dead.
				if (ex.Status == NetworkSessionExceptionStatus.ConnectionClosed)
				{
					betvz(LogLevel.Debug, "Info", "TLS/SSL connection closed: ", ex);
					ltgyk(draralor.qptlm.qtpae);
				}
				else
				{
					betvz(LogLevel.Debug, "Info", "Error on TLS/SSL layer:", ex);
					ltgyk(draralor.qptlm.njwjy);
				}

				// Every TLS failure returns the same code, whether the state became Aborted or
				// Dead. CheckConnectionState therefore reports any TLS problem as
				// ConnectionClosed.
				return new SocketException(10054);
			}
			catch (SocketException ex)
			{
				// The socket exception is returned as is, so GetConnectionState reports its own
				// error code.
				betvz(LogLevel.Debug, "Info", "Socket error:", ex);
				ltgyk(draralor.qptlm.njwjy);

				return ex;
			}
			catch (Exception ex)
			{
				// Other exceptions do not change the connection state. They are recorded and
				// rethrown to the caller.
				jbdld(ex);
				throw;
			}
			finally
			{
				// Running in finally pairs ExecuteCompletedCallback with the CheckAsyncState above
				// on every exit path: return, rethrow and early return alike.
				lxfrd();
			}
		}

		/// <summary>
		/// Checks the state of the connection.
		/// </summary>
		/// <exception cref="FtpException">Lost connection.</exception>
		/// <remarks>
		/// This method checks the state of the connection and raises an exception when detects a problem.
		/// </remarks>
		public void CheckConnectionState()
		{
			SocketException socketError = _connectionHealthCheck();

			if (socketError != null)
			{
				int errorCode = SocketErrorHelper.GetErrorCode(socketError);
				FtpExceptionStatus status;

				// 10054 is the code this class itself returns for a closed control connection or a
				// TLS failure. Every other socket code maps to SocketError.
				if (errorCode == 10054)
					status = FtpExceptionStatus.ConnectionClosed;
				else
					status = FtpExceptionStatus.SocketError;

				throw new FtpException(socketError, status);
			}
		}

		/// <summary>Flushes any incoming messages in control channel.</summary>
		/// <param name="timeLimit">Wait time for messages (in seconds).</param>
		/// <returns>Last complete response or null when no messages were read.</returns>
		public FtpResponse Flush(int timeLimit)
		{
			// Zero is accepted and means no waiting beyond a single poll.
			if (timeLimit < 0)
			{
				throw zjdis.cpbwk("timeLimit", timeLimit,
					"Timeout is out of range of valid values.");
			}

			cchyx();

			try
			{
				yebvg();

				// The control connection may hold a reply it has already read; cvkly sees it
				// before it polls the socket.
				osqpu socket = iqzxq;

				switch (afdft)
				{
					case FtpState.Ready:
						// With nothing readable in the Ready state, null is returned at once and
						// the state does not change.
						if (!socket.cvkly(1)) return null;
						break;

					case FtpState.Sending:
					case FtpState.Processing:
						// A command still in progress is switched to Reading, so its pending reply
						// is consumed by this flush.
						suxxb(FtpState.Reading);
						break;

					case FtpState.Reading:
						break;

					default:
						// Any other state, including disposed, throws. The message names the state
						// in lower case.
						throw new InvalidOperationException(String.Format("Cannot flush control connection because the Ftp object is {0}.",
							afdft.ToString().ToLowerInvariant()));
				}

				// In the Ready state the poll above has already seen data, so no further wait is
				// needed. Only the other states wait up to timeLimit.
				if (afdft != FtpState.Ready)
				{
					// wait
					if (!socket.cvkly(timeLimit * 1000))
					{
						// On timeout the state returns to Ready even if it was Sending or
						// Processing before. The result is null, as when nothing was read.
						suxxb(FtpState.Ready);
						return null;
					}
				}

				// A reply found in the Ready state is read as any other.
				if (afdft == FtpState.Ready)
					suxxb(FtpState.Reading);
				FtpResponse response = kzkxu(0);

				// FTP replies in groups 1 and 3 are preliminary or intermediate, so one more reply
				// is read for the final answer. Only one more is read: a second 1xx or 3xx reply
				// is returned as it is.
				if (response.Group != 1 && response.Group != 3)
					return response;

				return kzkxu(0);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Gets the string representation of the component.
		/// </summary>
		/// <returns>String representation of the instance.</returns>
		public override string ToString()
		{
			return String.Format("{0}({1})", ctkqj, this.InstanceId);
		}

		#region LOGIN

		/// <summary>
		/// Logs on to the server using the provided credentials.
		/// </summary>
		/// <param name="userName">User name.</param>
		/// <param name="password">Password for authentication.</param>
		[AsyncMethod]
		public string Login(string userName, string password)
		{
			return Login(userName, password, null);
		}

		/// <summary>
		/// The interface version discards the string that Login returns.
		/// </summary>
		void IFtp.Login(string p0, string p1)
		{
			this.Login(p0, p1, null);
		}

		Task IFtp.LoginAsync(string p0, string p1, Object p2)
		{
			return this.LoginAsync(p0, p1, p2);
		}

		#endregion

		#region DIRECTORY LISTING

		FileSystemItem IFtp.GetInfo(string p0, bool p1)
		{
			return this.GetItemInternal(p0, p1);
		}

		Task<FileSystemItem> IFtp.GetInfoAsync(string p0, bool p1, Object p2)
		{
			// hympc.xccza adapts the FtpItem task to the interface's FileSystemItem task type.
			return hympc.xccza<FtpItem, FileSystemItem>(pnpve<FtpItem>(this, bme.GetFileInfo, p2, p0, p1));
		}

		FileSystemItemCollection IFtp.GetList()
		{
			return this.GetList();
		}

		Task<FileSystemItemCollection> IFtp.GetListAsync(string p0, Object p1)
		{
			return hympc.xccza<FtpItemCollection, FileSystemItemCollection>(this.GetListAsync(p0, p1));
		}

		Task<FileSystemItemCollection> IFtp.GetListAsync(Object p0)
		{
			return hympc.xccza<FtpItemCollection, FileSystemItemCollection>(this.GetListAsync(p0));
		}

		FileSystemItemCollection IFtp.GetList(string p0)
		{
			return this.GetList(p0);
		}

		FileSystemItemCollection IFtp.GetItems(string p0)
		{
			return this.GetItems(p0);
		}

		FileSystemItemCollection IFtp.GetItems(string p0, TraversalMode p1)
		{
			return this.GetItems(p0, p1);
		}

		Task<FileSystemItemCollection> IFtp.GetItemsAsync(string p0, TraversalMode p1, Object p2)
		{
			return hympc.xccza<FtpItemCollection, FileSystemItemCollection>(this.GetItemsAsync(p0, p1, p2));
		}

		FileSystemItemCollection IFtp.GetItems(FileSet p0)
		{
			return this.GetItems(p0);
		}

		Task<FileSystemItemCollection> IFtp.GetItemsAsync(FileSet p0, Object p1)
		{
			return hympc.xccza<FtpItemCollection, FileSystemItemCollection>(this.GetItemsAsync(p0, p1));
		}

		#endregion

		#region DISCONNECT

		void IFtp.Disconnect()
		{
			this.Disconnect();
		}

		Task IFtp.DisconnectAsync(Object p0)
		{
			return this.DisconnectAsync(p0);
		}

		#endregion

		#region FILE TRANSFER

		/// <summary>
		/// Uploads a stream to the current working directory of the server using a unique file name.
		/// </summary>
		/// <param name="sourceStream">Stream to upload.</param>
		/// <returns>Unique name of the new file on the remote host.</returns>
		[AsyncMethod]
		public string PutUniqueFile(Stream sourceStream)
		{
			wccep(sourceStream, 0);

			// STOU takes no remote path, and the server picks the name returned in UniqueName.
			bmd result = putFile("STOU", null, sourceStream, 0, -1, hsrxj(TransferAction.Uploading, null, sourceStream));

			return result.yxehp;
		}

		/// <summary>
		/// Uploads a file from a local path to the current working directory of the server using a unique file name.
		/// </summary>
		/// <param name="localPath">Path to the local file.</param>
		/// <returns>Unique name of the new file on the remote host.</returns>
		[AsyncMethod]
		public string PutUniqueFile(string localPath)
		{
			uktdo(localPath, 0, 0);

			// For the path overload, both remote and local offsets are 0 here.
			bmd result = ijqaf("STOU", null, localPath, 0, 0, -1, rqalx(TransferAction.Uploading, null, localPath));

			return result.yxehp;
		}

		#endregion

		#region CLOSED-STREAM TRANSFER API

		/// <summary>
		/// Returns a stream that can read data from a remote file.
		/// </summary>
		/// <param name="remotePath">Path to the file on the remote host.</param>
		/// <returns>Returns a stream that can read from a remote file.</returns>
		public Stream GetDownloadStream(string remotePath)
		{
			// Starting at offset 0 from the beginning reads the whole file.
			return this.GetDownloadStream(remotePath, SeekOrigin.Begin, 0);
		}

		/// <summary>
		/// Returns a stream that can write data to a remote file.
		/// </summary>
		/// <param name="remotePath">Path to the file on the remote host.</param>
		/// <returns>Returns a stream that can write to a remote file.</returns>
		public Stream GetUploadStream(string remotePath)
		{
			return this.GetUploadStream(remotePath, SeekOrigin.Begin, 0);
		}

		#endregion

		#region MISCELLANEOUS COMMANDS

		/// <summary>
		/// Issues a "dummy" command to the server to prevent the control connection from being closed.
		/// </summary>
		/// <remarks>
		/// <para>The "dummy" command is the FTP NOOP command, which does nothing but
		/// requires a reply from the server, thus keeping the connection active.</para>
		/// </remarks>
		[AsyncMethod]
		public void KeepAlive()
		{
			KeepAliveImpl();
		}

		private void KeepAliveImpl()
		{
			// NOOP expects a reply, and SendCommandFast waits for that reply.
			SendCommandFast("NOOP");
		}

		#endregion

		#region SERVER INFORMATION

		/// <summary>
		/// Lists the files in the current working directory of the server in raw format.
		/// </summary>
		/// <returns>String array containing the raw data.</returns>
		[AsyncMethod]
		public string[] GetRawList()
		{
			return GetRawList(null, FtpListingType.List);
		}

		/// <summary>
		/// Lists the files in the current working directory of the server in raw format.
		/// </summary>
		/// <param name="arguments">Optional arguments for the LIST command.</param>
		/// <returns>String array containing the raw data.</returns>
		[AsyncMethod]
		public string[] GetRawList(string arguments)
		{
			return GetRawList(arguments, FtpListingType.List);
		}

		/// <summary>
		/// Lists the names of the files in the current working directory of the server.
		/// </summary>
		/// <param name="arguments">Optional arguments for the NLST command.</param>
		/// <returns>String array containing names.</returns>
		[AsyncMethod]
		public string[] GetNameList(string arguments)
		{
			return GetRawList(arguments, FtpListingType.NameList);
		}

		/// <summary>
		/// Lists the names of the files in the current working directory of the server.
		/// </summary>
		/// <returns>String array containing names.</returns>
		[AsyncMethod]
		public string[] GetNameList()
		{
			return GetRawList(null, FtpListingType.NameList);
		}

		/// <summary>
		/// Returns the name of the operating system running on the server.
		/// </summary>
		/// <returns>Operating system name</returns>
		/// <remarks>
		/// <para>This command executes the FTP SYST command.</para>
		/// </remarks>
		[AsyncMethod]
		public string GetSystemName()
		{
			return GetSystemNameImpl();
		}

		private string GetSystemNameImpl()
		{
			// The full raw reply is parsed, not just the message text.
			string result = SendCommandFast("SYST").Raw;

			return oqkor.GetResponseDescription(result);
		}

		/// <summary>
		/// Passes site specific commands to server.
		/// </summary>
		/// <param name="command">Site specific argument.</param>
		/// <returns>Response sent by the server.</returns>
		/// <exception cref="ArgumentException">Command has zero length.</exception>
		[AsyncMethod]
		public string Site(string command)
		{
			// Null and empty commands throw different exceptions. Any other text is appended after
			// "SITE " unchanged.
			if (command == null)
				throw new ArgumentNullException("command");

			if (command.Length == 0)
				throw new ArgumentException("Command has zero length.", "command");

			return SiteImpl(command);
		}

		private string SiteImpl(string command)
		{
			return SendCommandFast("SITE " + command).Raw;
		}

		#endregion

		#region FILE OPERATIONS

		/// <summary>Deletes a remote file.</summary>
		/// <param name="remotePath">Path to the file to delete.</param>
		/// <exception cref="ArgumentNullException"><b>remotePath</b> is <b>null</b>.</exception>
		[AsyncMethod]
		public void DeleteFile(string remotePath)
		{
			fxdya(remotePath);

			xyzsw(remotePath, ueats(remotePath));
		}

		internal void xyzsw(string remotePath, iifoc progressInfo)
		{
			// The path is placed in the DELE command as given.
			ExecuteCommand("DELE " + remotePath, progressInfo);
		}

		/// <summary>
		/// Deletes content of a given path from the file system.
		/// </summary>
		/// <param name="remotePath">Path to delete.</param>
		/// <param name="traversalMode">Traversal mode for the input directory.</param>
		[AsyncMethod]
		public void Delete(string remotePath, TraversalMode traversalMode)
		{
			fxdya(remotePath);
			adwnc.dhibo(traversalMode, "traversalMode");
			// Order matters: null path, then a defined traversal mode, then a path valid for that
			// mode and for the absolute-path setting.
			PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");

			labne(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", remotePath, traversalMode);

			// The last argument is false for this wrapper. The FileSet overload builds its wrapper
			// from the set instead.
			runBatchCommand(new ygftc(rrghc(), remotePath, traversalMode, TransferAction.Deleting, false));
		}

		/// <summary>
		/// Deletes content of a given set of files/subdirectories from the file system.
		/// </summary>
		/// <param name="set">Set of items to delete.</param>
		[AsyncMethod]
		public void Delete(FileSet set)
		{
			// A null set throws before anything is logged or sent.
			if (set == null)
				throw new ArgumentNullException("set", "Set cannot be null.");

			labne(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", set.BasePath);

			runBatchCommand(new ygftc(set));
		}

		/// <summary>
		/// Runs the batch delete command on the connection.
		/// </summary>
		/// <param name="wrapper">Set of items to process.</param>
		private void runBatchCommand(umxrb wrapper)
		{
			cchyx();

			try
			{
				yebvg();

				// The runner receives the async state of asyncOperation when one exists, otherwise null.
				var task = new recnt(this, asyncOperation != null ? ((IAsyncResult)asyncOperation).AsyncState : null);
				// Only deletion runs here. The transfer method, move mode and existing-file action
				// are fixed, and link handling follows Settings.MultiFileLinkMode.
				task.qrmtg(TransferAction.Deleting, wrapper, null, TransferMethod.Copy, MoveMode.All, Settings.MultiFileLinkMode, ActionOnExistingFiles.ThrowException);
			}
			catch (Exception ex)
			{
				this.jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>Changes the current working directory on the remote host.</summary>
		/// <param name="remotePath">Path to the new working directory.</param>
		/// <exception cref="ArgumentNullException"><b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><b>remotePath</b> contains illegal characters.</exception>
		/// <remarks>
		/// Uses the FTP command CWD, or CDUP for "..". The path "." is ignored.
		/// </remarks>
		[AsyncMethod]
		public void ChangeDirectory(string remotePath)
		{
			if (remotePath == null)
				throw new ArgumentNullException("remotePath", "Path cannot be null.");

			// Paths holding any character from unkpk are rejected before any command is sent.
			if (remotePath.IndexOfAny(unkpk) >= 0)
				throw new ArgumentException("Illegal characters in path.", "remotePath");

			emvpn(remotePath, false);
		}

		/// <summary>
		/// Callers of this internal method bypass the null and illegal-character checks of
		/// ChangeDirectory. They must ensure both. canProvokeRootException is set by callers that
		/// already hold the session lock (the batch engine), so the command then runs without it.
		/// </summary>
		internal void emvpn(string remotePath, bool canProvokeRootException)
		{
			int length = remotePath.Length;

			// An empty path sends a bare CWD with no argument.
			if (length == 0)
			{
				ExecuteCommand("CWD", new iifoc(default(TransferAction), true, !canProvokeRootException));
				return;
			}

			// "." sends nothing at all, so it can never fail on the server.
			if (remotePath == ".")
			{
				return;
			}
			else if (remotePath == "..")
			{
				// ".." uses CDUP rather than "CWD ..".
				ExecuteCommand("CDUP", new iifoc(default(TransferAction), true, !canProvokeRootException));
				return;
			}

			// Any other path is sent verbatim after CWD, without escaping.
			ExecuteCommand("CWD " + remotePath, new iifoc(default(TransferAction), true, !canProvokeRootException));
		}

		/// <summary>Removes an existing directory on the remote host.</summary>
		/// <param name="remotePath">Path to the target directory.</param>
		/// <exception cref="ArgumentNullException"><b>remotePath</b> is <b>null</b>.</exception>
		[AsyncMethod]
		public void RemoveDirectory(string remotePath)
		{
			fxdya(remotePath);

			ctsij(remotePath, ueats(remotePath));
		}

		internal void ctsij(string remotePath, iifoc progressInfo)
		{
			// The path is placed in the RMD command as given.
			ExecuteCommand("RMD " + remotePath, progressInfo);
		}

		/// <summary>Returns the absolute path of the current remote directory.</summary>
		/// <remarks>
		/// <para>This method executes the FTP command PWD.</para>
		/// </remarks>
		/// <exception cref="FtpException">The server response could not be parsed.</exception>
		[AsyncMethod]
		public string GetCurrentDirectory()
		{
			cchyx();
			try
			{
				yebvg();
				return amuve();
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// PWD inside an operation that already holds the session lock (the batch engine's too).
		/// </summary>
		internal string amuve()
		{
			ufgfn("PWD");
			FtpResponse response = kzkxu(2);

			// A reply with code 230 is not parsed. An empty string is returned for it.
			if (response.Code == 230)
			{
				return String.Empty;
			}

			string result = oqkor.jriec(response.Raw);

			if (result == null)
			{
				// An unparsable reply is reported as a protocol violation rather than returning
				// null.
				throw new FtpException(String.Format("Unable to parse server response to {0} command.", "PWD"), FtpExceptionStatus.ServerProtocolViolation);
			}

			return result;
		}

		#endregion

		#region FILE INFORMATION

		/// <summary>Returns the last modification time of a remote file.</summary>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <returns>Date and time of the last modification.</returns>
		/// <exception cref="ArgumentNullException"><b>remotePath</b> is <b>null</b>.</exception>
		/// <remarks>
		/// <para>Uses the MLST command when available, otherwise the MDTM command.</para>
		/// </remarks>
		[AsyncMethod]
		public DateTime GetFileDateTime(string remotePath)
		{
			fxdya(remotePath);
			return GetFileDateTimeImpl(remotePath, false);
		}

		private DateTime GetFileDateTimeImpl(string remotePath, bool canProvokeRootException)
		{
			// MLST is used only when jfran is set and ForceMdtmForGetFileDateTime is off.
			// Otherwise MDTM is used.
			bool useModifyListing = jfran && !szaru.ForceMdtmForGetFileDateTime;

			// The path passes through EscapeFileName here, whereas DELE, RMD and CWD in this class
			// send it as given.
			FtpResponse response = ExecuteCommand(
				(useModifyListing
					? "MLST "
					: "MDTM ")
				+ nvrbn(remotePath),
				new iifoc(default(TransferAction), true, !canProvokeRootException));

			// Only parsing is wrapped here. Failures of SendCommand itself propagate without
			// passing through this handler.
			try
			{
				if (useModifyListing)
					return ParseMlstDateTime(response, DateTime.Now);

				return oqkor.jwncm(response.Raw);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
		}

		#endregion

		#region UPLOAD

		internal string ryedk()
		{
			// A null UploadCommand falls back to STOR. Any other value is used as the command
			// verbatim.
			if (szaru.UploadCommand == null)
				return "STOR";
			else
				return szaru.UploadCommand;
		}

		/// <summary>
		/// Uploads a stream to a remote file.
		/// </summary>
		/// <param name="sourceStream">Stream to upload.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <returns>Number of bytes written.</returns>
		/// <exception cref="ArgumentNullException"><b>sourceStream</b> or <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long PutFile(Stream sourceStream, string remotePath)
		{
			wccep(sourceStream, 0);
			fxdya(remotePath);

			bmd result = putFile(ryedk(), remotePath, sourceStream, 0, -1, hsrxj(TransferAction.Uploading, remotePath, sourceStream));

			return result.qwril;
		}

		/// <summary>
		/// Uploads a local file to a remote file.
		/// </summary>
		/// <param name="localPath">Path to the local file.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <returns>Number of bytes written.</returns>
		/// <exception cref="ArgumentNullException"><b>localPath</b> or <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long PutFile(string localPath, string remotePath)
		{
			uktdo(localPath, 0, 0);
			fxdya(remotePath);

			bmd result = ijqaf(ryedk(), remotePath, localPath, 0, 0, -1, rqalx(TransferAction.Uploading, remotePath, localPath));

			return result.qwril;
		}

		/// <summary>
		/// Uploads a stream to a remote file, beginning at an offset position in the remote file.
		/// </summary>
		/// <param name="sourceStream">Stream to upload.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="remoteOffset">Offset on remote host.</param>
		/// <param name="length">Length of the stream to upload.</param>
		/// <returns>Number of bytes written.</returns>
		/// <exception cref="ArgumentNullException"><b>sourceStream</b> or <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long PutFile(Stream sourceStream, string remotePath, long remoteOffset, long length)
		{
			wccep(sourceStream, length);
			gkswp(remotePath, remoteOffset);

			bmd result = putFile(ryedk(), remotePath, sourceStream, remoteOffset, length, hsrxj(TransferAction.Uploading, remotePath, sourceStream));

			return result.qwril;
		}

		/// <summary>
		/// Uploads a part of a local file to a remote file, beginning at an offset position in the remote file.
		/// </summary>
		/// <param name="localPath">Path to the local file.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="localOffset">File offset on local host.</param>
		/// <param name="remoteOffset">Offset on remote host.</param>
		/// <param name="length">Length of the data to upload.</param>
		/// <returns>Number of bytes written.</returns>
		/// <exception cref="ArgumentNullException"><b>localPath</b> or <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long PutFile(string localPath, string remotePath, long localOffset, long remoteOffset, long length)
		{
			uktdo(localPath, localOffset, length);
			gkswp(remotePath, remoteOffset);

			// putFile takes the remote offset before the local offset, the reverse of this
			// method's parameter order. Swapping them silently transfers the wrong range.
			bmd result = ijqaf(ryedk(), remotePath, localPath, remoteOffset, localOffset, length, rqalx(TransferAction.Uploading, remotePath, localPath));

			return result.qwril;
		}

		/// <summary>Uploads a stream and appends it to a remote file.</summary>
		/// <param name="sourceStream">Stream to upload.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <returns>The number of bytes transferred.</returns>
		/// <exception cref="ArgumentNullException">sourceStream or remotePath is null.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		public long AppendFile(Stream sourceStream, string remotePath)
		{
			wccep(sourceStream, 0);
			fxdya(remotePath);

			bmd result = putFile("APPE", remotePath, sourceStream, 0, -1, hsrxj(TransferAction.Uploading, remotePath, sourceStream));

			return result.qwril;
		}

		/// <summary>Uploads a local file and appends it to a remote file.</summary>
		/// <param name="localPath">Path to the local file.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <returns>The number of bytes transferred.</returns>
		/// <exception cref="ArgumentNullException">localPath or remotePath is null.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		public long AppendFile(string localPath, string remotePath)
		{
			wwojb(localPath);
			fxdya(remotePath);

			bmd result = ijqaf("APPE", remotePath, localPath, 0, 0, -1, rqalx(TransferAction.Uploading, remotePath, localPath));

			return result.qwril;
		}

		/// <summary>
		/// Uploads a part of a stream and appends it to a remote file.
		/// </summary>
		/// <param name="sourceStream">Stream to upload.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="length">Length of the data to upload.</param>
		/// <returns>The number of bytes transferred.</returns>
		/// <exception cref="ArgumentNullException">sourceStream or remotePath is null.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long AppendFile(Stream sourceStream, string remotePath, long length)
		{
			wccep(sourceStream, length);
			fxdya(remotePath);

			bmd result = putFile("APPE", remotePath, sourceStream, 0, length, hsrxj(TransferAction.Uploading, remotePath, sourceStream));

			return result.qwril;
		}

		/// <summary>
		/// Uploads a part of a local file and appends it to a remote file.
		/// </summary>
		/// <param name="localPath">Path to the local file.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="localOffset">Offset from the first byte of local file.</param>
		/// <param name="length">Length of the data to upload.</param>
		/// <returns>The number of bytes transferred.</returns>
		/// <exception cref="ArgumentNullException">localPath or remotePath is null.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long AppendFile(string localPath, string remotePath, long localOffset, long length)
		{
			uktdo(localPath, localOffset, length);
			fxdya(remotePath);

			// The remote offset is always 0 for APPE. Where the data lands is left to the server's
			// append.
			bmd result = ijqaf("APPE", remotePath, localPath, 0, localOffset, length, rqalx(TransferAction.Uploading, remotePath, localPath));

			return result.qwril;
		}

		#endregion

		#region DOWNLOAD

		/// <summary>Downloads a remote file to the output stream provided.</summary>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="outputStream">Stream that will get the contents of the file copied into it.</param>
		/// <returns>The number of bytes transferred.</returns>
		/// <exception cref="ArgumentNullException"> <b>remotePath</b> or <b>outputStream</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long GetFile(string remotePath, Stream outputStream)
		{
			// Offset 0 downloads the whole file.
			return GetFile(remotePath, outputStream, 0);
		}

		/// <summary>Downloads a remote file to the local path provided.</summary>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="localPath">Path to the local file.</param>
		/// <returns>The number of bytes transferred.</returns>
		/// <exception cref="ArgumentNullException"> <b>remotePath</b> or <b>localPath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public long GetFile(string remotePath, string localPath)
		{
			return GetFile(remotePath, localPath, 0, 0);
		}

		#endregion

		#region CHECKSUM

		/// <summary>
		/// Gets the list of supported checksum types.
		/// </summary>
		/// <returns>List of supported checksum types.</returns>
		/// <remarks>
		/// <para>The list will contain the supported algorithms after the client logged on.</para>
		/// </remarks>
		/// <seealso cref="GetSupportedChecksumAlgorithms()"/>
		public FtpChecksumType[] GetSupportedChecksumTypes()
		{
			ChecksumAlgorithm[] algs = this.GetSupportedChecksumAlgorithms();

			FtpChecksumType[] types = new FtpChecksumType[algs.Length];

			// The order of the algorithm list is kept one to one.
			for (int i = 0; i < algs.Length; i++)
				types[i] = leokt.ConvertFromChecksumAlgorithmToFtpChecksumType(algs[i]);

			return types;
		}

		/// <summary>
		/// Gets the list of supported checksum algorithms.
		/// </summary>
		/// <returns>List of supported checksum algorithms.</returns>
		/// <remarks>
		/// <para>The list will contain the supported algorithms after the client logged on.</para>
		/// </remarks>
		public ChecksumAlgorithm[] GetSupportedChecksumAlgorithms()
		{
			// The logon flag and lwjzz are read together under sessionLock. Before logon the method
			// throws instead of returning an empty list.
			lock (sessionLock)
			{
				if (!this.oijfg)
				{
					throw new InvalidOperationException("Not logged on.");
				}

				var types = new ArrayList();

				// The result follows this fixed order: CRC32, MD5, SHA1. It is empty when none of
				// the three bits is set.
				if ((lwjzz & FtpExtensions.CrcChecksum) != 0)
				{
					types.Add(ChecksumAlgorithm.CRC32);
				}

				if ((lwjzz & FtpExtensions.MD5Hash) != 0)
				{
					types.Add(ChecksumAlgorithm.MD5);
				}

				if ((lwjzz & FtpExtensions.SHA1Hash) != 0)
				{
					types.Add(ChecksumAlgorithm.SHA1);
				}

				// ToArray with typeof gives a typed array, which makes the cast valid. Casting the
				// untyped result would throw.
				return (ChecksumAlgorithm[])types.ToArray(typeof(ChecksumAlgorithm));
			}
		}

		/// <summary>Returns checksum for the entire remote file.</summary>
		/// <param name="type">Checksum type.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <returns>Hash value for the remote file.</returns>
		/// <exception cref="ArgumentNullException"> <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public string GetRemoteChecksum(FtpChecksumType type, string remotePath)
		{
			leokt.nnnfx(type, "type");

			fxdya(remotePath);

			Checksum res = this.wnpzr(leokt.wvcqz(type), remotePath, 0, -1, true);

			return res.Value;
		}

		/// <summary>Returns checksum for a part of a remote file.</summary>
		/// <param name="type">Checksum type.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="offset">File offset on remote host.</param>
		/// <param name="count">Number of bytes to checksum.</param>
		/// <returns>Hash value for the part of remote file.</returns>
		/// <exception cref="ArgumentNullException"> <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public string GetRemoteChecksum(FtpChecksumType type, string remotePath, int offset, long count)
		{
			// Rules: offset must be 0 or more, count must be -1 or more, and -1 ("to the end") is
			// allowed only with offset 0. For example, (0, -1) covers the whole file, (100, 50)
			// covers bytes 100 to 149, and (100, -1) is rejected.
			if (offset < 0)
				throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");

			if (count < -1)
				throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");

			if (offset > 0 && count < 0)
				throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");

			// The type is checked after the ranges, so a bad range is reported before a bad type.
			leokt.nnnfx(type, "type");

			fxdya(remotePath);

			Checksum res = this.wnpzr(leokt.wvcqz(type), remotePath, offset, count, true);

			return res.Value;
		}

		/// <summary>Returns checksum for the entire remote file.</summary>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="algorithm">Checksum algorithm.</param>
		/// <returns>Checksum of the remote file.</returns>
		/// <exception cref="ArgumentNullException"> <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public Checksum GetChecksum(string remotePath, ChecksumAlgorithm algorithm)
		{
			return this.GetChecksum(remotePath, algorithm, 0, -1);
		}

		/// <summary>Returns checksum for a part of a remote file.</summary>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="algorithm">Checksum algorithm.</param>
		/// <param name="offset">File offset on remote host.</param>
		/// <param name="count">Number of bytes to checksum.</param>
		/// <returns>Checksum of the remote file.</returns>
		/// <exception cref="ArgumentNullException"> <b>remotePath</b> is <b>null</b>.</exception>
		/// <exception cref="ObjectDisposedException">Object was disposed.</exception>
		[AsyncMethod]
		public Checksum GetChecksum(string remotePath, ChecksumAlgorithm algorithm, long offset, long count)
		{
			// Same range rules as the FtpChecksumType overload, but offset is a long here.
			if (offset < 0)
				throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");

			if (count < -1)
				throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");

			if (offset > 0 && count < 0)
				throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");

			// Unlike GetRemoteChecksum, the path is checked before the algorithm.
			fxdya(remotePath);

			leokt.djbfm(algorithm, "algorithm");

			return this.wnpzr(algorithm, remotePath, offset, count, true);
		}

		#endregion

		#region CHECKSUM-LOCAL

		private static string calcLocalChk(FtpChecksumType type, string localPath, int localOffset, long length)
		{
			// The path overload reads the file from localOffset; the stream overload reads the
			// stream from where it stands.
			using (FileStream file = File.OpenRead(localPath))
			{
				file.Seek(localOffset, SeekOrigin.Begin);
				return (string)LocalItem.CalculateChecksum(file, leokt.wvcqz(type), length);
			}
		}

		private static string calcLocalChk(FtpChecksumType type, Stream stream, long length)
		{
			return (string)LocalItem.CalculateChecksum(stream, leokt.wvcqz(type), length);
		}

		/// <summary>
		/// Calculates checksum for a local file.
		/// </summary>
		/// <param name="type">Checksum type.</param>
		/// <param name="localPath">Path to the local file.</param>
		/// <returns>The checksum of the local file.</returns>
		/// <exception cref="FileNotFoundException">File was not found.</exception>
		/// <remarks>
		/// <para>The result of this method is comparable with the result of <see cref="GetRemoteChecksum(FtpChecksumType, string)"/>.</para>
		/// </remarks>
		[AsyncMethod]
		public static string CalculateLocalChecksum(FtpChecksumType type, string localPath)
		{
			// The path is validated before the type, so a missing path is reported first.
			uktdo(localPath, 0, 0);

			leokt.nnnfx(type, "type");

			return calcLocalChk(type, localPath, 0, -1);
		}

		/// <summary>
		/// Calculates checksum for a part of a local file.
		/// </summary>
		/// <param name="type">Checksum type.</param>
		/// <param name="localPath">Path to the local file.</param>
		/// <param name="localOffset">Offset in local file.</param>
		/// <param name="length">Length of checksummed data.</param>
		/// <returns>The checksum of a part of local file.</returns>
		/// <exception cref="FileNotFoundException">File was not found.</exception>
		[AsyncMethod]
		public static string CalculateLocalChecksum(FtpChecksumType type, string localPath, int localOffset, long length)
		{
			uktdo(localPath, localOffset, length);

			leokt.nnnfx(type, "type");

			return calcLocalChk(type, localPath, localOffset, length);
		}

		/// <summary>
		/// Calculates checksum for a stream.
		/// </summary>
		/// <param name="type">Checksum type.</param>
		/// <param name="sourceStream">Stream to checksum.</param>
		/// <returns>The checksum of the stream.</returns>
		[AsyncMethod]
		public static string CalculateLocalChecksum(FtpChecksumType type, Stream sourceStream)
		{
			wccep(sourceStream, 0);

			leokt.nnnfx(type, "type");

			// -1 means checksum the stream to its end.
			return calcLocalChk(type, sourceStream, -1);
		}

		/// <summary>
		/// Calculates checksum for a part of a stream.
		/// </summary>
		/// <param name="type">Checksum type.</param>
		/// <param name="sourceStream">Stream to checksum.</param>
		/// <param name="length">Length of checksummed data (or -1 for till the end).</param>
		/// <returns>The checksum of the stream.</returns>
		[AsyncMethod]
		public static string CalculateLocalChecksum(FtpChecksumType type, Stream sourceStream, long length)
		{
			wccep(sourceStream, length);

			leokt.nnnfx(type, "type");

			return calcLocalChk(type, sourceStream, length);
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Gets or sets the FTP proxy.
		/// </summary>
		/// <remarks>
		/// Returns <b>null</b> when a custom socket factory is set. Setting a proxy removes the custom socket factory.
		/// </remarks>
		public FtpProxy Proxy
		{
			get
			{
				// While a socket factory is set, the getter hides the stored proxy but keeps it.
				// Passing null to SetSocketFactory makes it visible again.
				return lwtpv != null ? null : jeirk;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Cannot set null proxy.");

				cchyx();
				jeirk = value;
				// Setting a proxy always drops the custom socket factory. The two are never active
				// together after this setter.
				lwtpv = null;
				lxfrd();
			}
		}

		/// <summary>
		/// Sets a custom socket factory.
		/// </summary>
		/// <param name="factory">Object that provides sockets.</param>
		public void SetSocketFactory(ISocketFactory factory)
		{
			cchyx();
			// The stored proxy is left untouched. Null is accepted here and removes the factory.
			lwtpv = factory;
			lxfrd();
		}

		internal FtpProxy CurrentProxy
		{
			get
			{
				// This returns vvxrk, not the value set through Proxy. The Proxy setter never
				// changes it.
				return vvxrk;
			}
		}

		internal System.Text.Encoding GetEffectiveEncoding()
		{
			// When vbfcy is set, UTF-8 is used whatever the Encoding property holds. The property
			// getter can therefore differ from the encoding actually used.
			if (vbfcy)
				return System.Text.Encoding.UTF8;

			return kqsau;
		}

		/// <summary>
		/// Gets or sets the encoding used for the control connection.
		/// </summary>
		public System.Text.Encoding Encoding
		{
			get
			{
				return this.kqsau;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				this.kqsau = value;
			}
		}

		/// <summary>Gets or sets data transfer type.</summary>
		/// <value>Current transfer type (binary or ASCII)</value>
		/// <exception cref="ArgumentOutOfRangeException">Invalid value set to the property.</exception>
		public FtpTransferType TransferType
		{
			get
			{
				return modup;
			}

			set
			{
				switch (value)
				{
					// Only Ascii and Binary are accepted. An invalid value throws before
					// CheckAsyncState, so no completion callback runs for it.
					default:
						throw zjdis.cpbwk("value", value, "Argument is out of range of valid values.");

					case FtpTransferType.Ascii:
					case FtpTransferType.Binary:
						cchyx();
						this.modup = value;
						break;
				}

				// This is reached only after a valid value was stored, and it is not in a finally
				// block.
				lxfrd();
			}
		}

		#endregion
	}
}
