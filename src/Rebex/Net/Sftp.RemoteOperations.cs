using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using draralor;
using Rebex.IO;

namespace Rebex.Net
{
	// Directory, link, attribute, file system and stream operations of Sftp with their async forms,
	// and the session's log and connection state members.
	public partial class Sftp
	{
		// home directory, set at login
		private string ytoar;

		// set while Login initializes the subsystem / while Connect runs
		private bool yoyly;
		private bool ftkyz;

		// download and upload speed limits (KB/s, 0 = none), handed to the channel
		private int khhmg;
		private int pazok;

		private xzccw sessionLog;

		/// <summary>
		/// The session's log writer over LogWriter, as handed to sockets and proxies; it hides confidential data dumps.
		/// </summary>
		internal xzccw ihjhn
		{
			get
			{
				(sessionLog ??= new xzccw(typeof(Sftp), InstanceId)).dqren = LogWriter;
				return sessionLog;
			}
		}

		internal void betvz(LogLevel level, string area, string message)
		{
			ILogWriter writer = LogWriter;
			if (writer != null && writer.Level <= level)
			{
				writer.Write(level, typeof(Sftp), InstanceId, area, message);
			}
		}

		internal void betvz(LogLevel level, string area, string message, Exception error)
		{
			betvz(level, area, message + " " + error);
		}

		internal void labne(LogLevel level, string area, string format, params object[] args)
		{
			ILogWriter writer = LogWriter;
			if (writer != null && writer.Level <= level)
			{
				writer.Write(level, typeof(Sftp), InstanceId, area, licmh.cubxy(format, args));
			}
		}

		/// <summary>
		/// The operations that InvokeAsyncMethod dispatches (one per private core method).
		/// </summary>
		internal enum cda
		{
			fhnaz, nagih, fszjj, eikmk, xrqwt, miyur, agucr, osgle, spopf, hjhps, nwaoo, nrrgn, fblrh, zxwsv,
			mbzhr, idbql, cajcd, dgfod, xazxz, qdxhg, kmpug, mwsxg, kpbuk, esjnd, triox, lcbha, fgtkb, qlowr,
			hniht, hzenv, ytjem, seaxu, jvkwb, ewrtu, sdnvw,
		}

		/// <summary>
		/// Turns an operation's inner result into the result its task reports.
		/// </summary>
		internal delegate TResult cdb<TResult, TInnerResult>(TInnerResult value);
	
		/// <summary>
		/// Returns information about a remote item; null when it does not exist and failIfNotFound is false.
		/// </summary>
		public SftpItem GetInfo(string remotePath, bool failIfNotFound)
		{
			zxvug(remotePath);
			return balva(remotePath, failIfNotFound, true, true, true, null);
		}

		FileSystemItem IFtp.GetInfo(string path, bool failIfNotFound)
		{
			return GetInfo(path, failIfNotFound);
		}

		FileSystemItemCollection IFtp.GetList()
		{
			return GetList();
		}

		FileSystemItemCollection IFtp.GetList(string path)
		{
			return GetList(path);
		}

		FileSystemItemCollection IFtp.GetItems(string path)
		{
			return GetItems(path);
		}

		FileSystemItemCollection IFtp.GetItems(string path, TraversalMode traversalMode)
		{
			return GetItems(path, traversalMode);
		}

		FileSystemItemCollection IFtp.GetItems(FileSet set)
		{
			return GetItems(set);
		}

		Task IFtp.LoginAsync(string userName, string password, object state)
		{
			return CreateTask<object>(this, cda.fszjj, state, userName, password, (SshPrivateKey)null, new OperationState(state));
		}

		Task IFtp.DisconnectAsync(object state)
		{
			return CreateTask<object>(this, cda.nagih, state, new OperationState(state));
		}
	
		#region argument checks

		// characters that no SFTP path may hold
		internal static readonly char[] uzlkm = new char[] { '\0' };

		private static void exubb(string path, string paramName, char[] illegalChars)
		{
			if (path == null)
				throw new ArgumentNullException(paramName);
			if (path.Length == 0)
				throw new ArgumentException("Path cannot be empty.", paramName);
			if (path.IndexOfAny(illegalChars) >= 0)
				throw new ArgumentException("Illegal characters in path.", paramName);
		}

		private void zxvug(string remotePath)
		{
			exubb(remotePath, "remotePath", uzlkm);
		}

		private void eflhv(string remoteDirectoryPath)
		{
			exubb(remoteDirectoryPath, "remoteDirectoryPath", uzlkm);
		}

		private void kdqsk(string localPath)
		{
			exubb(localPath, "localPath", Path.GetInvalidPathChars());
		}

		private void eobso(string localDirectoryPath)
		{
			exubb(localDirectoryPath, "localDirectoryPath", Path.GetInvalidPathChars());
		}

		private void xgbld(SeekOrigin origin, long offset)
		{
			if (origin != SeekOrigin.Begin && origin != SeekOrigin.Current && origin != SeekOrigin.End)
				throw zjdis.cpbwk("origin", origin, "Argument is out of range of valid values.");
			if (origin == SeekOrigin.Begin && offset < 0)
				throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
		}

		private void wtyvj(FileMode mode, FileAccess access)
		{
			// a mode that creates or truncates a file needs write access
			if (access == FileAccess.Read && (mode == FileMode.Append || mode == FileMode.Create || mode == FileMode.CreateNew || mode == FileMode.Truncate))
				throw new ArgumentException(licmh.cubxy("Combining FileMode: {0} with FileAccess: {1} is invalid.", mode, access), "access");
		}

		// local file errors (handed to yqtvm.deesm)
		private static Exception ctbmc(string message, Exception error)
		{
			return new SftpException(message, error, SftpExceptionStatus.OperationFailure);
		}

		#endregion

		#region operations

		/// <summary>
		/// Stats a remote item; null when it does not exist (or the status is one the flags do not throw for).
		/// </summary>
		internal SftpItem balva(string remotePath, bool throwIfNotFound, bool resolveLinks, bool throwOnPermissionDenied, bool throwOnFailure, OperationState context)
		{
			return RunOnChannel(context, new[] { remotePath }, (channel, paths) =>
			{
				ikmir status;
				SftpItem item = channel.tnaqe(paths[0], resolveLinks, throwIfNotFound, throwOnPermissionDenied, throwOnFailure, aaudo.dmshf, out status, context);
				if (item != null)
				{
					item.etirl(paths[0], wlcwk);
					item.uktcc(exjhx, ytitm.TreatUnknownItemsAsFiles);
				}
				return item;
			});
		}

		/// <summary>
		/// Creates a remote directory; returns its full path.
		/// </summary>
		public string CreateDirectory(string remotePath)
		{
			zxvug(remotePath);
			return zwgbk(remotePath, null);
		}

		private string zwgbk(string remotePath, OperationState context)
		{
			return RunOnChannel(context, new[] { remotePath }, (channel, paths) =>
			{
				channel.dtffo(paths[0], context);
				return paths[0];
			});
		}

		/// <summary>
		/// Removes an empty remote directory.
		/// </summary>
		public void RemoveDirectory(string remotePath)
		{
			zxvug(remotePath);
			dikal(null, remotePath, kdyom(remotePath));
		}

		internal void dikal(OperationState operation, string remotePath, iifoc progress)
		{
			bool succeeded = false;
			try
			{
				RunOnChannel<object>(operation, new[] { remotePath }, (channel, paths) =>
				{
					progress.ltboq = paths[0];
					if (progress.rwnvj)
					{
						progress.fbjto = operation != null ? operation.TransferId : null;
						nleym(Rebex.IO.DeleteProgressState.DirectoryProcessing, progress, operation);
					}

					channel.ftwux(paths[0], operation);
					return null;
				});
				succeeded = true;
			}
			finally
			{
				if (succeeded && progress.rwnvj)
				{
					progress.lkgar++;
					nleym(Rebex.IO.DeleteProgressState.DirectoryDeleted, progress, operation);
					nleym(Rebex.IO.DeleteProgressState.DeleteCompleted, progress, operation);
				}
			}
		}

		/// <summary>
		/// Changes the current remote directory; the server resolves the path and it must be a directory.
		/// </summary>
		public void ChangeDirectory(string remotePath)
		{
			zxvug(remotePath);
			lnkkd(remotePath, null);
		}

		private void lnkkd(string remotePath, OperationState context)
		{
			string resolved = RunOnChannel(context, new[] { remotePath }, (channel, paths) =>
			{
				string target = channel.helkc(paths[0], true, context) ?? paths[0];
				ikmir status;
				SftpItem item = channel.tnaqe(target, true, true, true, true, aaudo.dmshf, out status, context);
				if (!item.IsDirectory)
					throw new SftpException(licmh.cubxy("'{0}' is not a directory.", target), SftpExceptionStatus.OperationFailure);
				return target;
			});

			lock (sessionLock)
			{
				pzwuk = resolved;
			}
		}

		/// <summary>
		/// Resolves a symlink to the path of its target.
		/// </summary>
		public string ResolveSymlink(string remotePath)
		{
			zxvug(remotePath);
			return tevqf(remotePath, null);
		}

		private string tevqf(string remotePath, OperationState context)
		{
			// Trailing slashes are removed, but the root is kept.
			string result = RunOnChannel(context, new[] { remotePath }, (channel, paths) => channel.ilgyt(paths[0], context)).TrimEnd('/');
			return result.Length != 0 ? result : "/";
		}

		/// <summary>
		/// Runs a request on the channel, with the session checked and the paths made absolute under the lock, and
		/// hands socket and SSH errors on as every operation does.
		/// </summary>
		private T RunOnChannel<T>(OperationState context, string[] paths, Func<oqkzr, string[], T> request)
		{
			try
			{
				oqkzr channel;
				lock (sessionLock)
				{
					uzjzu();
					channel = hmrxj;
					for (int i = 0; i < paths.Length; i++)
						paths[i] = szdrj(paths[i]);
				}

				return request(channel, paths);
			}
			catch (SocketException error)
			{
				throw ijwlk(error, context);
			}
			catch (SshException error)
			{
				throw rsgvi(error, context);
			}
			catch (Exception error)
			{
				hfxze(error);
				throw;
			}
		}

		/// <summary>
		/// Creates a symbolic link at newLinkPath that points to existingPath.
		/// </summary>
		public void CreateSymlink(string newLinkPath, string existingPath)
		{
			exubb(newLinkPath, "newLinkPath", uzlkm);
			exubb(existingPath, "existingPath", uzlkm);
			fezhc(newLinkPath, existingPath, true, null);
		}

		/// <summary>
		/// Creates a link (symlink or hardlink) at newLinkPath to existingPath.
		/// </summary>
		public void CreateLink(string newLinkPath, string existingPath, LinkType linkType)
		{
			exubb(newLinkPath, "newLinkPath", uzlkm);
			exubb(existingPath, "existingPath", uzlkm);
			if (!Enum.IsDefined(typeof(LinkType), linkType))
				throw zjdis.cpbwk("linkType", linkType, "Argument is out of range of valid values.");
			fezhc(newLinkPath, existingPath, linkType == LinkType.Symbolic, null);
		}

		private void fezhc(string newLinkPath, string existingPath, bool symlink, OperationState context)
		{
			RunOnChannel<object>(context, new[] { newLinkPath, existingPath }, (channel, paths) =>
			{
				if (symlink)
					channel.bgqhh(paths[0], paths[1], context);
				else
					channel.dgxrw(paths[1], paths[0], context);
				return null;
			});
		}

		/// <summary>
		/// Gets statvfs-like information about the file system on which the given path resides.
		/// </summary>
		public SftpFileSystemInfo GetFileSystemInfo(string path)
		{
			exubb(path, "path", uzlkm);
			return kvcct(path, null);
		}

		private SftpFileSystemInfo kvcct(string path, OperationState context)
		{
			return RunOnChannel(context, new[] { path }, (channel, paths) => channel.qgtkp(paths[0], context));
		}

		/// <summary>
		/// Sets the attributes of a remote file or directory.
		/// </summary>
		public void SetAttributes(string remotePath, SftpAttributes attributes)
		{
			zxvug(remotePath);
			zrsqg(remotePath, attributes, null);
		}

		/// <summary>
		/// Sets the date and time the last write to the remote file occurred.
		/// </summary>
		public void SetFileDateTime(string remotePath, DateTime newDateTime)
		{
			zxvug(remotePath);
			otova(remotePath, newDateTime, null);
		}

		private void otova(string remotePath, DateTime newDateTime, OperationState context)
		{
			// Only Modified is assigned on this fresh attribute set.
			SftpAttributes attributes = new SftpAttributes();
			attributes.Modified = newDateTime;
			zrsqg(remotePath, attributes, context);
		}

		/// <summary>
		/// Opens a remote file for writing; an existing file is overwritten.
		/// </summary>
		public Stream GetUploadStream(string remotePath)
		{
			zxvug(remotePath);
			return qwcne(remotePath, stgmo.tsoeh | stgmo.nkfhg | stgmo.aarpy, null);
		}

		/// <summary>
		/// Opens an existing remote file for reading.
		/// </summary>
		public Stream GetDownloadStream(string remotePath)
		{
			zxvug(remotePath);
			return qwcne(remotePath, stgmo.dtbpi, null);
		}

		public override string ToString()
		{
			return licmh.cubxy("{0}({1})", eqazo, InstanceId);
		}

		// idle time (ms) after which the connection check sends a keep-alive
		private const int KeepAliveIdleTime = 10000;

		/// <summary>
		/// Checks whether the underlying socket and SSH channel are connected; returns the socket error,
		/// or null when no problem was found.
		/// </summary>
		private SocketException InternalCheckSocketConnected()
		{
			lock (sessionLock)
			{
				kospq();
			}

			try
			{
				// socket test
				ISocket socket = adtxh;
				if (socket != null && exyfo.qclyf(socket) != SocketState.Connected)
					return ConnectionDropped("Connection closed.");

				// channel and session tests
				SshChannel channel = rcsps;
				if (channel != null)
				{
					// an empty send is tried only while the channel reports Connected; its state is then read again
					if (channel.State == SshChannelState.Connected)
						channel.Send(new byte[0], 0, 0);
					if (channel.State != SshChannelState.Connected)
						return ConnectionDropped("SSH channel closed.");
				}

				SshSession session = bkhlv;
				if (session != null)
				{
					// the difference is taken unchecked, so it stays right across the wrap of TickCount
					int idle = wwjtc.HasValue ? unchecked(Environment.TickCount - wwjtc.Value) : int.MaxValue;

					// send KEEPALIVE request when we are idle for more than 10 seconds
					if (idle > KeepAliveIdleTime)
					{
						session.KeepAlive();
						wwjtc = Environment.TickCount;
					}
				}

				return null;
			}
			catch (SshException ex)
			{
				// a closed SSH connection is reported as a reset socket
				if (ex.Status == SshExceptionStatus.ConnectionClosed)
					return new SocketException((int)SocketError.ConnectionReset);
				throw rsgvi(ex, null);
			}
			catch (Exception ex)
			{
				hfxze(ex);
				throw;
			}
		}

		/// <summary>
		/// Logs the closure, cleans the session up and reports it as a reset socket (a fake socket error).
		/// </summary>
		private SocketException ConnectionDropped(string message)
		{
			betvz(LogLevel.Debug, "Info", message);
			donoc(null, false);
			return new SocketException((int)SocketError.ConnectionReset);
		}

		/// <summary>
		/// Checks whether the session is connected. Throws an exception if anything is wrong.
		/// </summary>
		/// <exception cref="SftpException">The connection is closed or a socket error occurred.</exception>
		public void CheckConnectionState()
		{
			SocketException socketException = InternalCheckSocketConnected();
			if (socketException == null)
				return;

			SftpExceptionStatus status;
			if (SocketErrorHelper.GetErrorCode(socketException) == (int)SocketError.ConnectionReset)
				status = SftpExceptionStatus.ConnectionClosed;
			else
				status = SftpExceptionStatus.SocketError;
			throw new SftpException(socketException, status);
		}

		/// <summary>
		/// Gets connection state
		/// </summary>
		/// <returns>An <see cref="SftpConnectionState"/> object, representing current network state.</returns>
		public SftpConnectionState GetConnectionState()
		{
			lock (sessionLock)
			{
				// a session not connected or disposed is not probed
				if (!nkdno || aghqa == SftpState.Disposed)
					return new SftpConnectionState(false, 0);

				SocketException exception = InternalCheckSocketConnected();
				if (exception == null)
					return SftpConnectionState.ConnectedInstance;
				return new SftpConnectionState(false, SocketErrorHelper.GetErrorCode(exception));
			}
		}

		/// <summary>
		/// Deletes a file, or a directory and (depending on the traversal mode) its contents.
		/// </summary>
		public void Delete(string remotePath, TraversalMode traversalMode)
		{
			zxvug(remotePath);
			adwnc.dhibo(traversalMode, "traversalMode");
			upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", remotePath, traversalMode);
			fzzli(TransferAction.Deleting, null, new scqtq(xwqbw(), remotePath, traversalMode, TransferAction.Deleting, false), null, TransferMethod.Copy, MoveMode.All, ytitm.MultiFileLinkMode, ActionOnExistingFiles.ThrowException);
		}

		/// <summary>
		/// Deletes a set of files and directories.
		/// </summary>
		public void Delete(FileSet set)
		{
			if (set == null)
				throw new ArgumentNullException("set", "Set cannot be null.");
			labne(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", set.BasePath);
			fzzli(TransferAction.Deleting, null, new scqtq(set), null, TransferMethod.Copy, MoveMode.All, ytitm.MultiFileLinkMode, ActionOnExistingFiles.ThrowException);
		}

		/// <summary>
		/// Sets the attributes of a remote item.
		/// </summary>
		internal void zrsqg(string remotePath, SftpAttributes attributes, OperationState context)
		{
			RunOnChannel<object>(context, new[] { remotePath }, (channel, paths) =>
			{
				channel.cqlmf(paths[0], attributes, context);
				return null;
			});
		}

		/// <summary>
		/// Opens a remote file as a stream.
		/// </summary>
		private Stream qwcne(string remotePath, stgmo flags, OperationState context)
		{
			return RunOnChannel(context, new[] { remotePath }, (channel, paths) =>
			{
				rbkfw handle = channel.ljmdm(paths[0], flags, true, context);
				SftpStream stream = new SftpStream(channel, handle, flags, SftpStream.DefaultMaxBlockSize, ytitm.EnableFileSync);
				if ((flags & stgmo.lpxas) != 0)
					stream.PrepareForAppend();
				return stream;
			});
		}

		/// <summary>
		/// Runs a batch transfer (upload, download) through the batch engine.
		/// </summary>
		internal void fzzli(TransferAction action, OperationState context, scqtq source, string targetPath, TransferMethod method, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFiles)
		{
			lock (sessionLock)
			{
				uzjzu();
			}
			new hezfg(this, context ?? new OperationState(null)).kdfhi(action, source, targetPath, method, moveMode, linkMode, existingFiles);
		}

		/// <summary>
		/// Lists the items a traversal finds.
		/// </summary>
		private SftpItemCollection dbepx(OperationState context, scqtq source)
		{
			lock (sessionLock)
			{
				uzjzu();
			}
			return new hezfg(this, context ?? new OperationState(null)).lgxuq(source, ytitm.MultiFileLinkMode);
		}

		#endregion

		#region task-based operations (over CreateTask)

		private static string evbzc(Sftp sftp, cda method)
		{
			return method.ToString();
		}

		/// <summary>
		/// Completes the task of an operation run through jygnl.
		/// </summary>
		internal class cdc<TResult, TInnerResult>
		{
			public Sftp llrbh;
			public cda mcmgp;
			public cdb<TResult, TInnerResult> lilsc;
			public TaskCompletionSource<TResult> lxomc;
			public string lwoxi;

			public void giaup(IAsyncResult ar)
			{
				Exception error;
				object result = EndOperation(ar, llrbh, lwoxi, out error, mcmgp);
				if (error is OperationCanceledException)
					lxomc.SetCanceled();
				else if (error != null)
					lxomc.SetException(error);
				else if (lilsc != null)
					lxomc.SetResult(lilsc((TInnerResult)result));
				else
					lxomc.SetResult((TResult)result);
			}
		}

		public Task KeepAliveAsync(object state = null)
		{
			return CreateTask<object>(this, cda.sdnvw, state, new OperationState(state));
		}

		public Task<SftpItem> GetInfoAsync(string remotePath, bool failIfNotFound, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<SftpItem>(this, cda.kmpug, state, remotePath, failIfNotFound, true, true, true, new OperationState(state));
		}

		public Task CreateSymlinkAsync(string newLinkPath, string existingPath, object state = null)
		{
			exubb(newLinkPath, "newLinkPath", uzlkm);
			exubb(existingPath, "existingPath", uzlkm);
			return CreateTask<object>(this, cda.idbql, state, newLinkPath, existingPath, true, new OperationState(state));
		}

		public Task CreateLinkAsync(string newLinkPath, string existingPath, LinkType linkType, object state = null)
		{
			exubb(newLinkPath, "newLinkPath", uzlkm);
			exubb(existingPath, "existingPath", uzlkm);
			if (!Enum.IsDefined(typeof(LinkType), linkType))
				throw zjdis.cpbwk("linkType", linkType, "Argument is out of range of valid values.");
			return CreateTask<object>(this, cda.idbql, state, newLinkPath, existingPath, linkType == LinkType.Symbolic, new OperationState(state));
		}

		public Task<string> ResolveSymlinkAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<string>(this, cda.qdxhg, state, remotePath, new OperationState(state));
		}

		public Task<SftpFileSystemInfo> GetFileSystemInfoAsync(string path, object state = null)
		{
			exubb(path, "path", uzlkm);
			return CreateTask<SftpFileSystemInfo>(this, cda.fgtkb, state, path, new OperationState(state));
		}

		public Task SetAttributesAsync(string remotePath, SftpAttributes attributes, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<object>(this, cda.mwsxg, state, remotePath, attributes, new OperationState(state));
		}

		public Task SetFileDateTimeAsync(string remotePath, DateTime newDateTime, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<object>(this, cda.kpbuk, state, remotePath, newDateTime, new OperationState(state));
		}

		public Task<DateTime> GetFileDateTimeAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<DateTime>(this, cda.hniht, state, remotePath);
		}

		public Task<bool> DirectoryExistsAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<bool>(this, cda.ytjem, state, remotePath, new OperationState(state));
		}

		public Task DeleteAsync(FileSet set, object state = null)
		{
			if (set == null)
				throw new ArgumentNullException("set", "Set cannot be null.");
			labne(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", set.BasePath);
			return CreateTask<object>(this, cda.triox, state, TransferAction.Deleting, new OperationState(state), new scqtq(set), null, TransferMethod.Copy, MoveMode.All, ytitm.MultiFileLinkMode, ActionOnExistingFiles.ThrowException);
		}

		public Task<long> PutFileAsync(Stream sourceStream, string remotePath, object state = null)
		{
			return UploadFileAsync(stgmo.aarpy, remotePath, sourceStream, 0, -1, nqpac(TransferAction.Uploading, remotePath, sourceStream), state);
		}

		public Task<long> PutFileAsync(string localPath, string remotePath, object state = null)
		{
			return UploadFileAsync(stgmo.aarpy, remotePath, localPath, 0, 0, -1, wyhmz(TransferAction.Uploading, remotePath, localPath), state);
		}

		public Task<long> PutFileAsync(Stream sourceStream, string remotePath, long remoteOffset, long length, object state = null)
		{
			stgmo mode = (ytitm.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? stgmo.fdfbo : stgmo.aarpy;
			return UploadFileAsync(mode, remotePath, sourceStream, remoteOffset, length, nqpac(TransferAction.Uploading, remotePath, sourceStream), state);
		}

		public Task<long> PutFileAsync(string localPath, string remotePath, long localOffset, long remoteOffset, long length, object state = null)
		{
			stgmo mode = (ytitm.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? stgmo.fdfbo : stgmo.aarpy;
			return UploadFileAsync(mode, remotePath, localPath, remoteOffset, localOffset, length, wyhmz(TransferAction.Uploading, remotePath, localPath), state);
		}

		public Task ChangeDirectoryAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<object>(this, cda.cajcd, state, remotePath, new OperationState(state));
		}

		public Task<string> CreateDirectoryAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<string>(this, cda.dgfod, state, remotePath, new OperationState(state));
		}

		public Task RemoveDirectoryAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<object>(this, cda.xazxz, state, new OperationState(state), remotePath, kdyom(remotePath));
		}

		public Task<long> GetFileLengthAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			return CreateTask<long, SftpItem>(this, cda.kmpug, item => item.Length, state, remotePath, true, true, true, false, new OperationState(state));
		}

		public Task<Checksum> GetChecksumAsync(string remotePath, ChecksumAlgorithm algorithm, object state = null)
		{
			return GetChecksumAsync(remotePath, algorithm, 0, -1, state);
		}

		public Task<Checksum> GetChecksumAsync(string remotePath, ChecksumAlgorithm algorithm, long offset, long count, object state = null)
		{
			return CreateTask<Checksum, Checksum?>(this, cda.seaxu, checksum => checksum.Value, state, ChecksumArguments(remotePath, algorithm, offset, count, state));
		}

		private object[] ChecksumArguments(string remotePath, ChecksumAlgorithm algorithm, long offset, long count, object state)
		{
			// the checks of GetChecksumInternal: -1 (the whole file) reaches the server as 0
			zxvug(remotePath);
			if (offset < 0)
				throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
			if (count == 0)
				throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
			return new object[] { new tuqaz(remotePath), new string[] { armpb.xgiuv(algorithm) }, offset, Math.Max(count, 0), 0, true, new OperationState(state) };
		}

		public Task<Stream> GetStreamAsync(string remotePath, FileMode mode, FileAccess access, object state = null)
		{
			bool truncate;
			stgmo flags = GetOpenFlags(remotePath, mode, access, out truncate);
			return CreateTask<Stream>(this, cda.qlowr, state, remotePath, flags, truncate, new OperationState(state));
		}

		private Task<Stream> rqkml(string path, SeekOrigin origin, long offset, object state)
		{
			return CreateTask<Stream>(this, cda.ewrtu, state, path, origin, offset, new OperationState(state));
		}

		private Task<Stream> siorc(string path, SeekOrigin origin, long offset, object state)
		{
			return CreateTask<Stream>(this, cda.jvkwb, state, path, origin, offset, new OperationState(state));
		}

		#endregion

		#region APM entries (Begin*/End*, as Legacy/SftpExtensions.cs calls them)

		internal IAsyncResult BeginCreateSymlink(string newLinkPath, string existingPath, AsyncCallback callback, object state)
		{
			exubb(newLinkPath, "newLinkPath", uzlkm);
			exubb(existingPath, "existingPath", uzlkm);
			return jygnl(false, this, cda.idbql, callback, state, newLinkPath, existingPath, true, new OperationState(state));
		}

		internal void EndCreateSymlink(IAsyncResult ar)
		{
			EndOperation(ar, this, "CreateSymlink", cda.idbql);
		}

		internal IAsyncResult BeginCreateLink(string newLinkPath, string existingPath, LinkType linkType, AsyncCallback callback, object state)
		{
			exubb(newLinkPath, "newLinkPath", uzlkm);
			exubb(existingPath, "existingPath", uzlkm);
			if (!Enum.IsDefined(typeof(LinkType), linkType))
				throw zjdis.cpbwk("linkType", linkType, "Argument is out of range of valid values.");
			return jygnl(false, this, cda.idbql, callback, state, newLinkPath, existingPath, linkType == LinkType.Symbolic, new OperationState(state));
		}

		internal void EndCreateLink(IAsyncResult ar)
		{
			EndOperation(ar, this, "CreateLink", cda.idbql);
		}

		internal IAsyncResult BeginChangeDirectory(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.cajcd, callback, state, remotePath, new OperationState(state));
		}

		internal void EndChangeDirectory(IAsyncResult ar)
		{
			EndOperation(ar, this, "ChangeDirectory", cda.cajcd);
		}

		internal IAsyncResult BeginCreateDirectory(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.dgfod, callback, state, remotePath, new OperationState(state));
		}

		internal string EndCreateDirectory(IAsyncResult ar)
		{
			return (string)EndOperation(ar, this, "CreateDirectory", cda.dgfod);
		}

		internal IAsyncResult BeginRemoveDirectory(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.xazxz, callback, state, new OperationState(state), remotePath, kdyom(remotePath));
		}

		internal void EndRemoveDirectory(IAsyncResult ar)
		{
			EndOperation(ar, this, "RemoveDirectory", cda.xazxz);
		}

		internal IAsyncResult BeginResolveSymlink(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.qdxhg, callback, state, remotePath, new OperationState(state));
		}

		internal string EndResolveSymlink(IAsyncResult ar)
		{
			return (string)EndOperation(ar, this, "ResolveSymlink", cda.qdxhg);
		}

		internal IAsyncResult BeginGetInfo(string remotePath, bool failIfNotFound, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.kmpug, callback, state, remotePath, failIfNotFound, true, true, true, new OperationState(state));
		}

		internal SftpItem EndGetInfo(IAsyncResult ar)
		{
			return (SftpItem)EndOperation(ar, this, "GetInfo", cda.kmpug);
		}

		internal IAsyncResult BeginGetFileLength(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.kmpug, callback, state, remotePath, true, true, true, false, new OperationState(state));
		}

		internal long EndGetFileLength(IAsyncResult ar)
		{
			return ((SftpItem)EndOperation(ar, this, "GetFileLength", cda.kmpug)).Length;
		}

		internal IAsyncResult BeginSetAttributes(string remotePath, SftpAttributes attributes, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.mwsxg, callback, state, remotePath, attributes, new OperationState(state));
		}

		internal void EndSetAttributes(IAsyncResult ar)
		{
			EndOperation(ar, this, "SetAttributes", cda.mwsxg);
		}

		internal IAsyncResult BeginSetFileDateTime(string remotePath, DateTime newDateTime, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.kpbuk, callback, state, remotePath, newDateTime, new OperationState(state));
		}

		internal void EndSetFileDateTime(IAsyncResult ar)
		{
			EndOperation(ar, this, "SetFileDateTime", cda.kpbuk);
		}

		internal IAsyncResult BeginGetFileDateTime(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.hniht, callback, state, remotePath);
		}

		internal DateTime EndGetFileDateTime(IAsyncResult ar)
		{
			return (DateTime)EndOperation(ar, this, "GetFileDateTime", cda.hniht);
		}

		internal IAsyncResult BeginGetFileSystemInfo(string path, AsyncCallback callback, object state)
		{
			exubb(path, "path", uzlkm);
			return jygnl(false, this, cda.fgtkb, callback, state, path, new OperationState(state));
		}

		internal SftpFileSystemInfo EndGetFileSystemInfo(IAsyncResult ar)
		{
			return (SftpFileSystemInfo)EndOperation(ar, this, "GetFileSystemInfo", cda.fgtkb);
		}

		internal IAsyncResult BeginDirectoryExists(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			return jygnl(false, this, cda.ytjem, callback, state, remotePath, new OperationState(state));
		}

		internal bool EndDirectoryExists(IAsyncResult ar)
		{
			return (bool)EndOperation(ar, this, "DirectoryExists", cda.ytjem);
		}

		internal IAsyncResult BeginGetStream(string remotePath, FileMode mode, AsyncCallback callback, object state)
		{
			return BeginGetStream(remotePath, mode, mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite, callback, state);
		}

		internal IAsyncResult BeginGetStream(string remotePath, FileMode mode, FileAccess access, AsyncCallback callback, object state)
		{
			bool truncate;
			stgmo flags = GetOpenFlags(remotePath, mode, access, out truncate);
			return jygnl(false, this, cda.qlowr, callback, state, remotePath, flags, truncate, new OperationState(state));
		}

		internal Stream EndGetStream(IAsyncResult ar)
		{
			return (Stream)EndOperation(ar, this, "GetStream", cda.qlowr);
		}

		internal IAsyncResult BeginPutFile(Stream sourceStream, string remotePath, AsyncCallback callback, object state)
		{
			return BeginUploadFile(stgmo.aarpy, remotePath, sourceStream, 0, -1, nqpac(TransferAction.Uploading, remotePath, sourceStream), callback, state);
		}

		internal IAsyncResult BeginPutFile(string localPath, string remotePath, AsyncCallback callback, object state)
		{
			return BeginUploadFile(stgmo.aarpy, remotePath, localPath, 0, 0, -1, wyhmz(TransferAction.Uploading, remotePath, localPath), callback, state);
		}

		internal IAsyncResult BeginPutFile(Stream sourceStream, string remotePath, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			stgmo mode = (ytitm.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? stgmo.fdfbo : stgmo.aarpy;
			return BeginUploadFile(mode, remotePath, sourceStream, remoteOffset, length, nqpac(TransferAction.Uploading, remotePath, sourceStream), callback, state);
		}

		internal IAsyncResult BeginPutFile(string localPath, string remotePath, long localOffset, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			stgmo mode = (ytitm.DisablePutFileZeroOffsetTruncate || remoteOffset > 0) ? stgmo.fdfbo : stgmo.aarpy;
			return BeginUploadFile(mode, remotePath, localPath, remoteOffset, localOffset, length, wyhmz(TransferAction.Uploading, remotePath, localPath), callback, state);
		}

		internal long EndPutFile(IAsyncResult ar)
		{
			return EndUploadFile(ar, "PutFile");
		}

		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		internal IAsyncResult BeginPutFiles(string localPath, string remoteDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			kdqsk(localPath);
			eflhv(remoteDirectoryPath);
			return jygnl(false, this, cda.triox, callback, state, TransferAction.Uploading, new OperationState(state), new scqtq(xwqbw(), localPath, ToTraversalMode(transferOptions), TransferAction.Uploading, true), remoteDirectoryPath, TransferMethod.Copy, MoveMode.All, hitzh(transferOptions), (ActionOnExistingFiles)existingFileMode);
		}

		internal void EndDelete(IAsyncResult ar)
		{
			EndOperation(ar, this, "Delete", cda.triox);
		}

		internal IAsyncResult BeginGetChecksum(string remotePath, ChecksumAlgorithm algorithm, AsyncCallback callback, object state)
		{
			return BeginGetChecksum(remotePath, algorithm, 0, -1, callback, state);
		}

		internal IAsyncResult BeginGetChecksum(string remotePath, ChecksumAlgorithm algorithm, long offset, long count, AsyncCallback callback, object state)
		{
			return jygnl(false, this, cda.seaxu, callback, state, ChecksumArguments(remotePath, algorithm, offset, count, state));
		}

		internal Checksum EndGetChecksum(IAsyncResult ar)
		{
			return ((Checksum?)EndOperation(ar, this, "GetChecksum", cda.seaxu)).Value;
		}

		internal IAsyncResult BeginKeepAlive(AsyncCallback callback, object state)
		{
			return jygnl(false, this, cda.sdnvw, callback, state, new OperationState(state));
		}

		internal void EndKeepAlive(IAsyncResult ar)
		{
			EndOperation(ar, this, "KeepAlive", cda.sdnvw);
		}

		#endregion
	}
}
