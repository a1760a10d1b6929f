using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Rebex.IO;
using Rebex.Net.Internal;

namespace Rebex.Net {
	/// <summary>
	/// Provides connection, authentication and data transfer to a remote server via SFTP/SCP (SSH2) protocol.
	/// </summary>
	public partial class Sftp : NetworkSession, IFtp, IDisposable
	{
		/// <summary>
		/// SFTP status code reported when the requested item does not exist.
		/// </summary>
		private const uint NoSuchFileCode = 2;

		/// <summary>
		/// Idle time in milliseconds after which a keep-alive request is sent.
		/// </summary>
		private const int KeepAliveIdleTime = 10000;

		/// <summary>
		/// Deletes a file, or recursively a directory and its contents depends on traversal mode, without showing a user interface (UI).
		/// </summary>
		/// <param name="remotePath">The name of the file or directory to delete.</param>
		/// <param name="traversalMode">Traversal mode of the folder operation.</param>
		/// <exception cref="System.ArgumentNullException">
		/// The remotePath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The remotePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		[Rebex.Utils.AsyncMethod]
		public void Delete(string remotePath, TraversalMode traversalMode)
		{
			// Validation order is path characters, then traversal mode, then the path against the
			// file system. The method, move mode and existing-file action are fixed for a plain
			// delete.
			CheckRemotePath(remotePath);
			ArgumentValidator.CheckTraversalMode(traversalMode, "traversalMode");
			TransferPathValidator.CheckPath(remotePath, traversalMode, GetFileSystem(), "remotePath");
			WriteLogFormat(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			InternalDelete(TransferAction.Deleting, null, new TransferEntry(GetFileSystem(), remotePath, traversalMode, TransferAction.Deleting, false), null, TransferMethod.Copy, MoveMode.All, Settings.MultiFileLinkMode, ActionOnExistingFiles.ThrowException);
		}

		/// <summary>
		/// Deletes a collection of files and directories, without showing a user interface (UI).
		/// </summary>
		/// <param name="set">The collection of items to delete.</param>
		/// <exception cref="System.ArgumentNullException">
		/// The set is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The set.BasePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		[Rebex.Utils.AsyncMethod]
		public void Delete(FileSet set)
		{
			// Only null is checked here before BasePath is read for the log.
			if (set == null)
				throw new ArgumentNullException("set", "Set cannot be null.");

			WriteLogFormat(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", new object[] { set.BasePath });
			InternalDelete(TransferAction.Deleting, null, new TransferEntry(set), null, TransferMethod.Copy, MoveMode.All, Settings.MultiFileLinkMode, ActionOnExistingFiles.ThrowException);
		}


		#region navigational operations (cd, stat, dir, symlinks)

		/// <summary>
		/// Changes the current working directory to the specified path.
		/// </summary>
		/// <param name="remotePath">
		/// Relative or explicit path to the desired working directory.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// The remotePath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The remotePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method changes the current remote working directory of the
		/// protocol session. Every Sftp instance maintains its own unique current directory.
		/// </para>
		/// <para>
		/// This method is synchronized and can safely be called from multiple threads.
		/// </para>
		/// </remarks>
		[Rebex.Utils.AsyncMethod]
		public void ChangeDirectory(string remotePath)
		{
			if (remotePath == null)
				throw new ArgumentNullException("remotePath", "Path cannot be null.");
			if (remotePath.IndexOfAny(uzlkm) >= 0)
				throw new ArgumentException("Illegal characters in path.", "remotePath");
			InternalChangeDirectory(remotePath, null);
		}

		/// <summary>
		/// Creates a new symlink (symbolic link, soft link) on the server.
		/// </summary>
		/// <param name="newLinkPath">Path where to create the link.</param>
		/// <param name="existingPath">Path of the target file/directory.</param>
		/// <exception cref="System.ArgumentNullException">
		/// The newLinkPath or existingPath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The newLinkPath or existingPath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method is synchronized and can safely be called from multiple threads.
		/// </para>
		/// </remarks>
		[Rebex.Utils.AsyncMethod]
		public void CreateSymlink(string newLinkPath, string existingPath)
		{
			CheckPath(newLinkPath, "newLinkPath", uzlkm);
			CheckPath(existingPath, "existingPath", uzlkm);
			// This overload always creates a symbolic link.
			InternalCreateLink(newLinkPath, existingPath, true, null);
		}

		/// <summary>
		/// Creates a new link (symlink or hardlink) on the server.
		/// </summary>
		/// <param name="newLinkPath">Path where to create the link.</param>
		/// <param name="existingPath">Path of the target file/directory.</param>
		/// <param name="linkType">The type of link to create.</param>
		/// <exception cref="System.ArgumentNullException">
		/// The newLinkPath or existingPath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The linkType is invalid.
		/// <para>-or-</para>
		/// <para>The newLinkPath or existingPath contains illegal characters.</para>
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method is synchronized and can safely be called from multiple threads.
		/// </para>
		/// </remarks>
		[Rebex.Utils.AsyncMethod]
		public void CreateLink(string newLinkPath, string existingPath, LinkType linkType)
		{
			CheckPath(newLinkPath, "newLinkPath", uzlkm);
			CheckPath(existingPath, "existingPath", uzlkm);
			ArgumentValidator.CheckLinkType(linkType, "linkType");
			// Every valid link type other than Symbolic creates a hardlink.
			InternalCreateLink(newLinkPath, existingPath, linkType == LinkType.Symbolic, null);
		}

		/// <summary>
		/// Internal method for Create<c>Link methods</c>.
		/// </summary>
		/// <param name="newLinkPath"></param>
		/// <param name="existingPath"></param>
		/// <param name="symlink"></param>
		/// <param name="async"></param>
		void InternalCreateLink(string newLinkPath, string existingPath, bool symlink, TraceOperation async) {
			try {
				SftpTransport transport;
				// Under the lock the session state is checked, the transport is captured and the
				// path is resolved. The network call runs after the lock is released, so the lock
				// is not held during a server round trip. The captured transport is the one that
				// was current when the state was checked.
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					newLinkPath = AbsolutePath(newLinkPath);
					existingPath = AbsolutePath(existingPath);
				}

				// execute link operation
				if (symlink)
					transport.CreateSymlink(newLinkPath, existingPath, async);
				else
					transport.CreateHardlink(existingPath, newLinkPath, async);
			}
			catch (System.Net.Sockets.SocketException ex) {
				// The handler returns the exception to throw. Any other exception goes to
				// InternalHandleCriticalException and is rethrown with throw, which keeps its
				// original stack trace.
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Changes the current remote working directory to the specified path.
		/// </summary>
		/// <param name="remotePath">
		/// Relative or explicit path to the desired working directory.
		/// </param>
		/// <param name="async">Information about asynchronous operation.</param>
		/// <exception cref="SshException">
		/// An error occurred while communicating with the SSH server.
		/// </exception>
		/// <exception cref="SftpException">
		/// An error occurred while communicating with the SFTP server.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method is synchronized and can safely be called from multiple threads.
		/// </para>
		/// </remarks>
		private void InternalChangeDirectory(string remotePath, TraceOperation async)
		{
			try {
				lock (sessionLock) {
					CheckSessionState();

					// early handling path "." to avoid possible error when reading data from file.
					if (remotePath == ".")
						return;

					// generate absolute path
					remotePath = AbsolutePath(remotePath);

					// For NoTrailingSlash servers, every trailing slash is removed, and a path
					// made only of slashes becomes "/". Example: "/home/u//" becomes "/home/u" and
					// "///" becomes "/". All other servers get exactly one trailing slash, so
					// "/home/u" becomes "/home/u/".
					if (exjhx == ServerSoftware.NoTrailingSlash)
					{
						remotePath = remotePath.TrimEnd('/');
						if (remotePath.Length == 0)
							remotePath = "/";
					}
					else if (!remotePath.EndsWith("/", StringComparison.Ordinal))
					{
						// make sure that the current directory path ends with "/"
						// (some servers probably work incorrectly if it does not)
						remotePath += "/";
					}

					// convert the path to something that does not cause tricks with
					// backslashes, root, or too many ".." folder constructs that actually
					// behave differently on different servers 
					remotePath = FixPath(remotePath, async);
					bool needsStat = IsStatNeededForDirectoryCheck();

					// execute STAT operation to check direction exists on the server
					SftpStatus status;
					// failIfNotFound is false here, so a missing item comes back as null with its
					// status rather than throwing.
					SftpItem item = hmrxj.StatFile(remotePath, true, false, true, !needsStat, SftpItemRequest.About, out status, async);
					if (item == null) {
						// some servers fail on stat of an existing directory, try to open the directory instead
						if ((exjhx == ServerSoftware.LimitedServer || exjhx == ServerSoftware.StatWorkaroundRequired || needsStat) && !Settings.DisableFxpStatWorkaround) {
							WriteLog(LogLevel.Debug, "Info", "Trying SSH_FXP_STAT problem workaround.");
							SftpStatus openStatus;
							SftpHandle handle = hmrxj.OpenDirectory(remotePath, false, out openStatus, async);
							// If the open also fails, the exception carries the stat status, not
							// openStatus.
							if (handle == null)
								throw new SftpException(status);

							// The handle is closed at once; only the success of the open matters.
							hmrxj.CloseFileHandle(handle, false, async);
						}
						else {
							if (status.StatusCode == NoSuchFileCode)
								throw new SftpException(status.StatusCode, "No such directory.");
							throw new SftpException(status);
						}
					}
					else if (!item.IsDirectory)
						throw new SftpException(NoSuchFileCode, "No such directory.");

					// remote path exists, update current directory
					pzwuk = remotePath;
				}
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Creates an empty subdirectory or subdirectories on the specified path.
		/// </summary>
		/// <param name="remotePath">The path of the directory to create.</param>
		/// <returns>Recognized absolute path of new directory.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// The remotePath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The remotePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method is synchronized and can safely be called from multiple threads.
		/// </para>
		/// </remarks>
		[Rebex.Utils.AsyncMethod]
		public string CreateDirectory(string remotePath)
		{
			CheckRemotePath(remotePath);
			return InternalCreateDirectory(remotePath, null);
		}

		/// <summary>
		/// Internal implementation of the <see cref="CreateDirectory"/> method.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="async"></param>
		/// <returns></returns>
		private string InternalCreateDirectory(string path, TraceOperation async) {
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;
					// generate absolute path
					if (!path.StartsWith("/", StringComparison.Ordinal)) {
						if (pzwuk.EndsWith("/", StringComparison.Ordinal))
							path = pzwuk + path;
						else
							path = pzwuk + "/" + path;
					}
				}

				// execute the command
				transport.MakeDirectory(path, async);

				// convert the path to something that does not cause tricks with
				// backslashes, root, or too many ".." folder constructs that actually
				// behave differently on different servers 
				return FixPath(path, async);
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Removes an empty subdirectory on the specified path.
		/// </summary>
		/// <param name="remotePath">The path of the directory to remove.</param>
		/// <exception cref="System.ArgumentNullException">
		/// The remotePath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The remotePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		/// <remarks>
		/// <para>
		/// This method is synchronized and can safely be called from multiple threads.
		/// </para>
		/// </remarks>
		[Rebex.Utils.AsyncMethod]
		public void RemoveDirectory(string remotePath)
		{
			CheckRemotePath(remotePath);
			InternalRemoveDirectory(null, remotePath, CreateDeletionJournal(remotePath));
		}

		/// <summary>
		/// Remove directory implementation, with journal for deleted directories.
		/// </summary>
		/// <param name="async">Information about asynchronous operation.</param>
		/// <param name="remotePath">Directory to remove.</param>
		/// <param name="journal">Journal of deleted directories.</param>
		internal void InternalRemoveDirectory(TraceOperation async, string remotePath, DeleteDirectoryJournal journal)
		{
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					remotePath = AbsolutePath(remotePath);
					// The journal receives the absolute path inside the lock, before any progress
					// event reads it.
					journal.DirectoryPath = remotePath;
				}

				// raise event
				if (!journal.IgnoreEvents) {
					// With no async operation, the event gets a null current item.
					journal.Directory = async != null ? async.CurrentItem : null;
					InternalDeleteRaiseProgressEvents(DeleteProgressState.DirectoryProcessing, journal, async);
				}

				// execute the command
				transport.RemoveDirectory(remotePath, async);
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}

			// possibly raise event
			if (!journal.IgnoreEvents) {
				++journal.ProcessedDirectoriesInThisDelete;
				++journal.ProcessedDirectoriesInTotal;
				InternalDeleteRaiseProgressEvents(DeleteProgressState.DirectoryDeleted, journal, async);
				InternalDeleteRaiseProgressEvents(DeleteProgressState.DeleteCompleted, journal, async);
			}
		}

		/// <summary>
		/// Resolves symlink to an absolute path.
		/// </summary>
		/// <param name="remotePath">Relative or absolute path to a symlink.</param>
		/// <returns>Absolute path to the target of the symlink.</returns>
		[Rebex.Utils.AsyncMethod]
		public string ResolveSymlink(string remotePath)
		{
			CheckRemotePath(remotePath);
			return InternalResolveSymlink(remotePath, null);
		}

		string InternalResolveSymlink(string path, TraceOperation async) {
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					path = AbsolutePath(path);
				}

				path = transport.ReadLink(path, async);

				// A null link target is reported with the no-such-file code.
				if (path == null)
					throw new SftpException(NoSuchFileCode, "No such directory.");

				// Trailing slashes are removed, but the root is kept. Example: "/var/data/"
				// becomes "/var/data"; "/" becomes "" and is returned as "/".
				string result = path.TrimEnd('/');
				return result.Length != 0 ? result : "/";
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		#endregion


		#region file operations (put, get, delete etc.)

		/// <summary>
		/// Check whether the specified path is not empty and does not contain forbidden characters.
		/// </summary>
		/// <param name="path">Path to check.</param>
		/// <param name="paramName">Parameter name.</param>
		/// <param name="invalidChars">Characters not allowed in the path.</param>
		private static void CheckPath(string path, string paramName, char[] invalidChars) {
			// The null test must come first because the length test dereferences the path. Checks
			// run in this order: null, then empty, then illegal characters.
			if (path == null)
				throw new ArgumentNullException(paramName, "Path cannot be null.");
			if (path.Length == 0)
				throw new ArgumentException("Path cannot be empty.", paramName);
			if (path.IndexOfAny(invalidChars) >= 0)
				throw new ArgumentException("Illegal characters in path.", paramName);
		}

		/// <summary>
		/// Check whether the specified remote path does not contain forbidden characters.
		/// </summary>
		/// <param name="path">Path to check.</param>
		private static void CheckRemotePath(string path) {
			CheckPath(path, "remotePath", uzlkm);
		}

		/// <summary>
		/// Check whether the specified local path does not contain forbidden characters.
		/// </summary>
		/// <param name="path">Path to check.</param>
		private static void CheckLocalPath(string path) {
			CheckPath(path, "localPath", jcdwx);
		}

		/// <summary>
		/// Check whether the specified remote directory path does not contain forbidden characters.
		/// </summary>
		/// <param name="path">Path to check.</param>
		private static void CheckRemoteDirectoryPath(string path) {
			CheckPath(path, "remoteDirectoryPath", uzlkm);
		}

		/// <summary>
		/// Check whether the specified local directory path does not contain forbidden characters.
		/// </summary>
		/// <param name="path">Path to check.</param>
		private static void CheckLocalDirectoryPath(string path) {
			CheckPath(path, "localDirectoryPath", jcdwx);
		}

		/// <summary>
		/// Check FileMode and FileAccess combinations.
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="access"></param>
		private static void CheckModeAndAccess(FileMode mode, FileAccess access) {
			// Truncate is rejected only with Read access, so ReadWrite passes. Append accepts
			// Write alone and rejects both Read and ReadWrite. Other modes are not restricted.
			switch (mode) {
				case FileMode.Truncate:
					if (access == FileAccess.Read)
						throw new ArgumentException("Cannot use Truncate mode with Read access.");
					break;
				case FileMode.Append:
					if (access != FileAccess.Write)
						throw new ArgumentException("Append mode has to be used only with Write access.");
					break;
			}
		}

		/// <summary>
		/// Check SeekOrigin and given offset
		/// </summary>
		/// <param name="origin"></param>
		/// <param name="offset"></param>
		private static void CheckModeAndOffset(SeekOrigin origin, long offset) {
			// Negative offsets are rejected for Begin and Current. End accepts them, and so does
			// any other origin value.
			switch (origin) {
				case SeekOrigin.Begin:
				case SeekOrigin.Current:
					if (offset < 0)
						throw TraceException.CreateArgumentOutOfRangeException("offset", offset, "Argument is out of range of valid values.");
					break;
			}
		}

		/// <summary>
		/// Gets the attributes of the item on the specified remote path.
		/// </summary>
		/// <param name="remotePath">Path to remote file or directory.</param>
		/// <param name="failIfNotFound">If true, the method will throw <see cref="SftpException"/>
		/// if the item on specified path does not exist.</param>
		/// <returns>
		/// Item attributes, "longname" attribute (containing file listing line), and
		/// file name as received from the server, or null reference (Nothing in
		/// Visual Basic) if the item does not exist.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Path is a <see langword="null"/> reference (<see langword="Nothing"/> in Visual Basic).
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Path cannot be an empty string.
		/// </exception>
		/// <exception cref="SshException">
		/// An error occurred while communicating with the SSH server.
		/// </exception>
		/// <exception cref="SftpException">
		/// An error occurred while communicating with the SFTP server.
		/// </exception>
		[Rebex.Utils.AsyncMethod]
		public SftpItem GetInfo(string remotePath, bool failIfNotFound)
		{
			CheckRemotePath(remotePath);
			return InternalGetInfo(remotePath, failIfNotFound, true, true, true, null);
		}
		/// <summary>
		/// The explicit interface member forwards to the public overload, which returns the more
		/// specific SftpItem.
		/// </summary>
		FileSystemItem IFtp.GetInfo(string remotePath, bool failIfNotFound) {
			return GetInfo(remotePath, failIfNotFound);
		}

		internal SftpItem InternalGetInfo(string path,
			bool failIfNotFound,
			bool addLongName,
			bool setCorrectType,
			bool checkFileName,
			TraceOperation async)
		{
			try {
				SftpTransport transport;
				string absolutePath;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					absolutePath = ResolveAbsolutePath(path, true);
				}

				// execute GET attributes operation 
				bool statNeeded = failIfNotFound || exjhx != ServerSoftware.StatOnDemand;
				var flags = SftpItemRequest.ApiInternal;
				// Timestamps are left out of the request for NoTimestamps servers; all other
				// request flags stay.
				if (exjhx == ServerSoftware.NoTimestamps)
					flags &= ~SftpItemRequest.Timestamps;

				SftpStatus status;
				var itemInfo = transport.StatFile(
					absolutePath, // path
					addLongName, // longName
					failIfNotFound, // failIfNotFound
					statNeeded, // addUnknownToFile
					setCorrectType, // setCorrectType
					flags, // requestItem
					out status, // status
					async // async
				);

				// Type fixing and name adjustment run only for a found item. A missing item with
				// failIfNotFound false returns null.
				if (itemInfo != null) {
					// fix item type
					itemInfo.FixItemType(exjhx, Settings.TreatUnknownItemsAsFiles);
					if (checkFileName)
						itemInfo.AdjustName(path, wlcwk);
				}
				return itemInfo;
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Sets the attributes of the item on the specified remote path.
		/// </summary>
		/// <param name="remotePath">Path to remote file or directory.</param>
		/// <param name="attributes">The attributes to set.</param>
		/// <exception cref="System.ArgumentNullException">
		/// The remotePath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The remotePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		[Rebex.Utils.AsyncMethod]
		public void SetAttributes(string remotePath, SftpAttributes attributes)
		{
			CheckRemotePath(remotePath);
			InternalSetAttributes(remotePath, attributes, null);
		}

		/// <summary>
		/// Sets the attributes of the item on the specified remote path.
		/// </summary>
		/// <param name="remotePath">Path to remote file or directory.</param>
		/// <param name="attributes">The attributes to set.</param>
		/// <param name="async">Information about asynchronous operation.</param>
		void InternalSetAttributes(string remotePath, SftpAttributes attributes, TraceOperation async) {
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					remotePath = AbsolutePath(remotePath);
				}

				transport.SetAttributes(remotePath, attributes, async);
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Sets the date and time the last write to the file occurred.
		/// </summary>
		/// <param name="remotePath">Path to remote file or directory.</param>
		/// <param name="newDateTime">The new date and time.</param>
		/// <exception cref="System.NotSupportedException">
		/// The Ssh server does not support this operation.
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// The remotePath is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// The remotePath contains illegal characters.
		/// </exception>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		[Rebex.Utils.AsyncMethod]
		public void SetFileDateTime(string remotePath, DateTime newDateTime)
		{
			CheckRemotePath(remotePath);
			// Limited servers are rejected before any session check or server request, after the
			// path check.
			if (exjhx == ServerSoftware.LimitedServer || exjhx == ServerSoftware.LimitedServerAlt)
				throw new NotSupportedException("The requested operation is not supported.");
			InternalSetFileDateTime(remotePath, newDateTime, null);
		}

		/// <summary>
		/// Sets the date and time the last write to the file occurred.
		/// </summary>
		/// <param name="remotePath">Path to remote file or directory.</param>
		/// <param name="newDateTime">The new date and time.</param>
		/// <param name="async">Information about asynchronous operation.</param>
		private void InternalSetFileDateTime(string remotePath, DateTime newDateTime, TraceOperation async) {
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					remotePath = AbsolutePath(remotePath);
				}

				// Only Modified is assigned on this fresh attribute set.
				var attributes = new SftpAttributes();
				attributes.Modified = newDateTime;

				transport.SetAttributes(remotePath, attributes, async);
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Internal implementation of all OpenFile methods.
		/// </summary>
		/// <param name="remotePath">Path to remote file to open.</param>
		/// <param name="flags">Open file flags.</param>
		/// <param name="async">Information about asynchronous operation.</param>
		/// <returns>A <see cref="Stream"/> object used to access the remote file.</returns>
		internal Stream InternalOpenFile(string remotePath, SftpFileOpenFlags flags, TraceOperation async) {
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					remotePath = AbsolutePath(remotePath);
				}

				bool oomBarrier = false;

				// standard: CREAT | EXCL => EXCL
				// WorkAround: it seems that some Ssh servers do not implement EXCL flag 
				// check the non-existence on the client side (removing the flag where needed)
				if ((flags & SftpFileOpenFlags.FailIfExists) != 0) {
					switch (exjhx) {
						case ServerSoftware.NoExclusiveCreate:
						case ServerSoftware.LimitedServer:
						case ServerSoftware.LimitedServerAlt:
							oomBarrier = true;
							break;
						case ServerSoftware.ExclusiveCreateIgnored:
						case ServerSoftware.SmallBlockServer:
							flags &= ~SftpFileOpenFlags.FailIfExists;
							oomBarrier = true;
							break;
					}
				}

				// Limited and small-block servers get 32768-byte blocks; every other server gets
				// 65536.
				int blockSize = (exjhx == ServerSoftware.LimitedServer
					|| exjhx == ServerSoftware.LimitedServerAlt
					|| exjhx == ServerSoftware.SmallBlockServer) ? 32768 : 65536;

				SftpHandle handle = transport.OpenFile(remotePath, flags, true, async);

				var result = new RemoteStream(transport, handle, flags, blockSize, ytitm.EnableFileSync);

				// perform additional checks, if needed
				if (oomBarrier)
					result.PerformNonExistenceCheck();
					
				return result;
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Internal implementation of all DeleteFile
		/// and DeleteDirectory methods.
		/// </summary>
		/// <param name="action">The type of delete.</param>
		/// <param name="async">Information about asynchronous operation.</param>
		/// <param name="transferEntry">The entry to process.</param>
		/// <param name="currentFile">Currently processed file.</param>
		/// <param name="transferMethod">Transfer method.</param>
		/// <param name="moveMode">Move mode.</param>
		/// <param name="linkMode">Link mode.</param>
		/// <param name="existingFilesAction">Action on existing files.</param>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		private void InternalDelete(TransferAction action, TraceOperation async, TransferEntry transferEntry, string currentFile, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFilesAction) {
			bool release = false;
			lock (sessionLock) {
				CheckSessionState();

				// An operation is created and registered only when the caller passed none, after
				// the session check succeeds. A closed session throws before anything is added to
				// runningOperations.
				if (async == null) {
					release = true;
					async = new TraceOperation(null);
					runningOperations.Add(async);
				}
			}

			try {
				DeleteProcessor processor = new DeleteProcessor(this, async);
				processor.Process(action, transferEntry, currentFile, transferMethod, moveMode, linkMode, existingFilesAction);
			}
			finally {
				// Only an operation created here is removed, and it is removed even when
				// processing throws. A caller-supplied operation stays registered.
				if (release) {
					lock (sessionLock) {
						runningOperations.Remove(async);
					}
				}
			}
		}

		/// <summary>
		/// Performs recursive deletion on already opened <paramref name="transferEntry"/> set.
		/// </summary>
		/// <param name="async">Information about asynchronous operation.</param>
		/// <param name="transferEntry">Entry set where deletion is to be performed.</param>
		/// <exception cref="SftpException">
		/// An Sftp error.
		/// </exception>
		/// <exception cref="System.Net.Sockets.SocketException">
		/// An I/O error occurred.
		/// </exception>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown when the specified action is invalid.
		/// </exception>
		/// <exception cref="SshException">
		/// An Ssh error.
		/// </exception>
		/// <exception cref="System.OperationCanceledException">
		/// The asynchronous request was cancelled.
		/// </exception>
		private SftpItemCollection InternalDeleteItems(TraceOperation async, TransferEntry transferEntry) {
			bool release = false;
			lock (sessionLock) {
				CheckSessionState();

				// Same ownership rule as InternalDelete: an operation created here is registered
				// under the lock and removed in the finally block.
				if (async == null) {
					release = true;
					async = new TraceOperation(null);
					runningOperations.Add(async);
				}
			}

			try {
				DeleteProcessor processor = new DeleteProcessor(this, async);
				return processor.ProcessSet(transferEntry, Settings.MultiFileLinkMode);
			}
			finally {
				if (release) {
					lock (sessionLock) {
						runningOperations.Remove(async);
					}
				}
			}
		}


		#endregion


		#region version-specific additions

		#region statfs@openssh.com: statvfs extension

		/// <summary>
		/// Gets statvfs-like information about the file system on which the given path resides.
		/// </summary>
		/// <returns>An <see cref="SftpFileSystemInfo"/> object containing information about the file system.</returns>
		/// <param name="path">A path to any file or directory on the target file system.</param>
		/// <exception cref="SshException">
		/// An error occurred while communicating with the SSH server.
		/// </exception>
		/// <exception cref="SftpException">
		/// An error occurred while communicating with the SFTP server.
		/// </exception>
		[Rebex.Utils.AsyncMethod]
		public SftpFileSystemInfo GetFileSystemInfo(string path) {
			CheckPath(path, "path", uzlkm);
			return InternalGetFileSystemInfo(path, null);
		}

		SftpFileSystemInfo InternalGetFileSystemInfo(string path, TraceOperation async) {
			try {
				SftpTransport transport;
				lock (sessionLock) {
					CheckSessionState();
					transport = hmrxj;

					// generate absolute path
					path = AbsolutePath(path);
				}

				return transport.GetSpaceInfo(path, async);
			}
			catch (System.Net.Sockets.SocketException ex) {
				throw HandleSocketExceptionFromMethod(ex, async);
			}
			catch (SshException ex) {
				throw HandleSshExceptionFromMethod(ex, async);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		#endregion
		#endregion


		#region connection state and session information

		/// <summary>
		/// Checks whether the underlying socket and SSH channel is connected.
		/// </summary>
		/// <returns>
		/// A <see cref="SocketException"/> instance representing the error or
		/// null (Nothing in Visual Basic) if no problem occurred.
		/// </returns>
		/// <exception cref="ObjectDisposedException">
		/// The session has been disposed.
		/// </exception>
		private SocketException InternalCheckSocketConnected()
		{
			// begin the operation
			lock (sessionLock) {
				// Only the disposed test and GCKeepAlive run under the lock. The probing below
				// runs without it when called from CheckConnectionState.
				if (aghqa == SftpState.Disposed)
					throw new ObjectDisposedException(eqazo);
				GCKeepAlive();
			}

			try {
				// socket test
				var socket = adtxh;
				if (socket != null && SocketHelper.GetState(socket) != SocketState.Connected) {
					WriteLog(LogLevel.Debug, "Info", "Connection closed.");
					InternalCleanup(null, false);
					return new SocketException((int)SocketError.ConnectionReset);
				}

				// channel and session tests
				var channel = rcsps;
				if (channel != null) {
					// An empty send is tried only while the channel reports Connected. The state
					// is then read again, so a closure found during the send is reported on this
					// same call.
					if (channel.State == SshChannelState.Connected)
						channel.Send(new byte[0], 0, 0);
					if (channel.State != SshChannelState.Connected) {
						WriteLog(LogLevel.Debug, "Info", "SSH channel closed.");
						InternalCleanup(null, false);
						// fake socket error
						return new SocketException((int)SocketError.ConnectionReset);
					}
				}
				var session = bkhlv;
				if (session != null) {
					// Environment.TickCount wraps from int.MaxValue to int.MinValue, so the
					// difference is taken unchecked and still gives the elapsed milliseconds
					// across the wrap. Example: last stamp 2147483000, now -2147483000, difference
					// 1296 ms. With no stamp yet, idle is int.MaxValue, so the first check always
					// sends a keep-alive.
					int idle = wwjtc.HasValue ? unchecked(Environment.TickCount - wwjtc.Value) : int.MaxValue;

					// send KEEPALIVE request when we are idle for more than 10 seconds
					if (idle > KeepAliveIdleTime) {
						session.KeepAlive();
						// The stamp is renewed only after KeepAlive returns. If it throws, the
						// stamp keeps its old value and the next check sends another request.
						wwjtc = Environment.TickCount;
					}
				}

				return null;
			}
			catch (SshException ex) {
				// A closed SSH connection is reported as ConnectionReset, the same as a dropped
				// socket, so callers handle both alike. Any other SshException status is thrown.
				if (ex.Status == SshExceptionStatus.ConnectionClosed) {
					// fake socket error
					return new SocketException((int)SocketError.ConnectionReset);
				}
				throw HandleSshExceptionFromMethod(ex, null);
			}
			catch (Exception ex) {
				InternalHandleCriticalException(ex);
				throw;
			}
		}

		/// <summary>
		/// Checks whether the session is connected. Throws an exception if anything is wrong.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// The session has been disposed.
		/// </exception>
		/// <exception cref="SftpException">
		/// The connection is closed or a socket error occurred.
		/// </exception>
		public void CheckConnectionState()
		{
			SocketException socketException = InternalCheckSocketConnected();
			if (socketException == null)
				return;

			int errorCode = SocketErrorHelper.GetErrorCode(socketException);
			SftpExceptionStatus status;
			// ConnectionReset, which includes the faked resets above, maps to ConnectionClosed.
			// Every other socket error maps to SocketError.
			if (errorCode == (int)SocketError.ConnectionReset)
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
			lock (sessionLock) {
				// A session whose flag is false or that is disposed gets a not-connected state
				// with error code 0. It is never probed, so this method does not throw
				// ObjectDisposedException for a disposed session.
				if (!nkdno || aghqa == SftpState.Disposed) {
					return new SftpConnectionState(false, 0);
				}

				// This call takes sessionLock again while it is already held here. C# lock is re-entrant
				// on the same thread, so this does not deadlock, but the whole probe, including
				// any keep-alive, runs under the lock.
				SocketException exception = InternalCheckSocketConnected();
				if (exception == null)
					return SftpConnectionState.ConnectedInstance;
				int errorCode = SocketErrorHelper.GetErrorCode(exception);
				return new SftpConnectionState(false, errorCode);
			}
		}

		#endregion


		#region core utils

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </returns>
		public override string ToString() {
			// The format uses the invariant culture, so the text does not depend on the current
			// culture.
			return StringUtil.FormatInvariant("{0}({1})", new object[] { eqazo, InstanceId });
		}

		#endregion

		#region IFtp implementation

		FileSystemItemCollection IFtp.GetList() {
			return GetList();
		}

		FileSystemItemCollection IFtp.GetList(string path) {
			return GetList(path);
		}

		FileSystemItemCollection IFtp.GetItems(string path) {
			return GetItems(path);
		}

		FileSystemItemCollection IFtp.GetItems(string path, TraversalMode traversalMode) {
			return GetItems(path, traversalMode);
		}

		FileSystemItemCollection IFtp.GetItems(FileSet set) {
			return GetItems(set);
		}

		#endregion

		#region Protocol independent methods

		#region Get/put methods

		/// <summary>
		/// Gets a write-only stream used to upload data to the specified stream.
		/// </summary>
		/// <param name="remotePath">Name of remote file to open.</param>
		/// <returns>A <see cref="Stream"/> object used to access the remote file.</returns>
		/// <exception cref="SftpException">An error occurred while communicating with the SFTP server.</exception>
		/// <exception cref="InvalidOperationException">Another operation is in progress.</exception>
		/// <exception cref="ArgumentException">
		/// Remote path contains forbidden characters.
		/// </exception>
		public Stream GetUploadStream(string remotePath)
		{
			CheckRemotePath(remotePath);
			// Create with Truncate overwrites an existing file. FailIfExists is not set, so the
			// client-side existence check never runs for uploads.
			return InternalOpenFile(remotePath, SftpFileOpenFlags.Write | SftpFileOpenFlags.Create | SftpFileOpenFlags.Truncate, null);
		}

		/// <summary>
		/// Gets a read-only stream used to download data from the specified stream.
		/// </summary>
		/// <param name="remotePath">Name of remote file to open.</param>
		/// <returns>A <see cref="Stream"/> object used to access the remote file.</returns>
		/// <exception cref="SftpException">An error occurred while communicating with the SFTP server.</exception>
		/// <exception cref="InvalidOperationException">Another operation is in progress.</exception>
		/// <exception cref="ArgumentException">
		/// Remote path contains forbidden characters.
		/// </exception>
		public Stream GetDownloadStream(string remotePath)
		{
			CheckRemotePath(remotePath);
			// Read alone does not create or truncate, so a missing file fails at open.
			return InternalOpenFile(remotePath, SftpFileOpenFlags.Read, null);
		}


		#endregion
		#endregion
	}
}
