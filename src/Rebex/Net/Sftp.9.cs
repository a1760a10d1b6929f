using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Rebex.IO;

namespace Rebex.Net
{
	public partial class Sftp : NetworkSession, IFtp, IDisposable
	{
		/// <summary>
		/// Obsolete with error set to true makes any call to this member a compile error.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		internal void EndPutFiles(IAsyncResult asyncResult)
		{
			EndAsyncOperation(asyncResult, this, "PutFiles", new Enum[] { State.TraverseAndTransfer });
		}

		internal IAsyncResult BeginUpload(string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// All checks run before logging and before the operation starts, so invalid arguments
			// throw directly from this call instead of surfacing later through EndUpload.
			ValidateLocalPath(localPath);
			ThrowOnBadPath(remoteDirectoryPath);
			Internals.EnumValidator.CheckTraversalMode(traversalMode, "traversalMode");
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			Internals.PathValidator.CheckLocalTraversal(localPath, traversalMode, "localPath");
			WriteToLog(LogLevel.Info, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			// The slots are positional and the same layout is built in the task form below; a
			// change to any slot must be made in both, and must match what the TraverseAndTransfer
			// operation expects.
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(GetFileSystem(), localPath, traversalMode, TransferAction.Uploading, false);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			// Move and link modes come from Settings at the moment of the call and are stored in
			// the args, rather than being passed by the caller.
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return BeginAsyncOperation(false, this, State.TraverseAndTransfer, callback, state, args);
		}

		public Task UploadAsync(string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			// This method is not async, so a failed check throws synchronously to the caller
			// instead of returning a faulted task.
			ValidateLocalPath(localPath);
			ThrowOnBadPath(remoteDirectoryPath);
			Internals.EnumValidator.CheckTraversalMode(traversalMode, "traversalMode");
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			Internals.PathValidator.CheckLocalTraversal(localPath, traversalMode, "localPath");
			WriteToLog(LogLevel.Info, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(GetFileSystem(), localPath, traversalMode, TransferAction.Uploading, false);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			// Typed as object because an upload has no result; the task is handed back as a plain
			// Task.
			return TaskFromAsyncOperation<object>(this, State.TraverseAndTransfer, state, args);
		}

		internal IAsyncResult BeginUpload(FileSet set, string remoteDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// This null check must stay ahead of the log call, which reads set.BasePath.
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			ThrowOnBadPath(remoteDirectoryPath);
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			WriteToLog(LogLevel.Info, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new Internals.DispatcherState(state);
			// The set carries its own base path and items, so no traversal mode or local path
			// check applies in this overload; only the remote target is checked.
			args[2] = new Internals.PathTraverser(set);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return BeginAsyncOperation(false, this, State.TraverseAndTransfer, callback, state, args);
		}

		public Task UploadAsync(FileSet set, string remoteDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			ThrowOnBadPath(remoteDirectoryPath);
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			WriteToLog(LogLevel.Info, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(set);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return TaskFromAsyncOperation<object>(this, State.TraverseAndTransfer, state, args);
		}

		internal void EndUpload(IAsyncResult asyncResult)
		{
			// The State listed here must be the one the matching Begin methods pass; both Upload
			// overloads start TraverseAndTransfer.
			EndAsyncOperation(asyncResult, this, "Upload", new Enum[] { State.TraverseAndTransfer });
		}

		internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, AsyncCallback callback, object state)
		{
			// The whole-file forms pass a remote offset of 0 and a length of -1; the ranged
			// overloads below pass the caller's values in those positions.
			return internal_BeginGetFile(remotePath, outputStream, 0L, -1L, BuildFileTransferInfo(TransferAction.Downloading, remotePath, outputStream), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, Stream outputStream, object state = null)
		{
			return internal_GetFileAsync(remotePath, outputStream, 0L, -1L, BuildFileTransferInfo(TransferAction.Downloading, remotePath, outputStream), state);
		}

		internal IAsyncResult BeginGetFile(string remotePath, string localPath, AsyncCallback callback, object state)
		{
			// FileMode.Create truncates an existing local file on open, so a previous copy at
			// localPath is replaced rather than partly overwritten.
			return internal_BeginGetFile(FileMode.Create, remotePath, localPath, 0L, 0L, -1L, BuildFileTransferInfo(TransferAction.Downloading, remotePath, localPath), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, string localPath, object state = null)
		{
			return internal_GetFileAsync(FileMode.Create, remotePath, localPath, 0L, 0L, -1L, BuildFileTransferInfo(TransferAction.Downloading, remotePath, localPath), state);
		}

		internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			return internal_BeginGetFile(remotePath, outputStream, remoteOffset, length, BuildFileTransferInfo(TransferAction.Downloading, remotePath, outputStream), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, Stream outputStream, long remoteOffset, long length, object state = null)
		{
			return internal_GetFileAsync(remotePath, outputStream, remoteOffset, length, BuildFileTransferInfo(TransferAction.Downloading, remotePath, outputStream), state);
		}

		internal IAsyncResult BeginGetFile(string remotePath, string localPath, long remoteOffset, long localOffset, long length, AsyncCallback callback, object state)
		{
			// OpenOrCreate, unlike Create in the whole-file overload, does not truncate an
			// existing local file when it is opened, so content outside the range written at
			// localOffset is not removed by the open.
			return internal_BeginGetFile(FileMode.OpenOrCreate, remotePath, localPath, remoteOffset, localOffset, length, BuildFileTransferInfo(TransferAction.Downloading, remotePath, localPath), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, string localPath, long remoteOffset, long localOffset, long length, object state = null)
		{
			// Keep the same FileMode as the callback form above; the two overloads must open the
			// local file the same way.
			return internal_GetFileAsync(FileMode.OpenOrCreate, remotePath, localPath, remoteOffset, localOffset, length, BuildFileTransferInfo(TransferAction.Downloading, remotePath, localPath), state);
		}

		internal long EndGetFile(IAsyncResult asyncResult)
		{
			// All GetFile overloads, stream or local path, whole or ranged, end through this one
			// method.
			return internal_EndGetFile(asyncResult, "GetFile");
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true), Browsable(false)]
		internal IAsyncResult BeginGetFiles(string remotePath, string localDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			ValidateRemotePath(remotePath);
			ThrowOnBadLocalPath(localDirectoryPath);
			WriteToLog(LogLevel.Info, "Batch", "Calling GetFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", new object[] { remotePath, localDirectoryPath, transferOptions, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(GetFileSystem(), remotePath, ToTraversalMode(transferOptions), TransferAction.Downloading, true);
			args[3] = localDirectoryPath;
			// Unlike Download, this form fixes the method to Copy and the move mode to All instead
			// of reading them from the caller or Settings; traversal and link modes are both
			// derived from transferOptions.
			args[4] = TransferMethod.Copy;
			args[5] = MoveMode.All;
			args[6] = ToLinkMode(transferOptions);
			// The cast converts by underlying numeric value, not by name, so
			// SftpActionOnExistingFiles and ActionOnExistingFiles must keep matching numbers for
			// each member.
			args[7] = (ActionOnExistingFiles)existingFileMode;
			return BeginAsyncOperation(false, this, State.TraverseAndTransfer, callback, state, args);
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true)]
		internal void EndGetFiles(IAsyncResult asyncResult)
		{
			EndAsyncOperation(asyncResult, this, "GetFiles", new Enum[] { State.TraverseAndTransfer });
		}

		internal IAsyncResult BeginDownload(string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			ValidateRemotePath(remotePath);
			ThrowOnBadLocalPath(localDirectoryPath);
			Internals.EnumValidator.CheckTraversalMode(traversalMode, "traversalMode");
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			Internals.PathValidator.CheckRemoteTraversal(remotePath, traversalMode, GetFileSystem(), "remotePath");
			WriteToLog(LogLevel.Info, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(GetFileSystem(), remotePath, traversalMode, TransferAction.Downloading, false);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return BeginAsyncOperation(false, this, State.TraverseAndTransfer, callback, state, args);
		}

		public Task DownloadAsync(string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			ValidateRemotePath(remotePath);
			ThrowOnBadLocalPath(localDirectoryPath);
			Internals.EnumValidator.CheckTraversalMode(traversalMode, "traversalMode");
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			Internals.PathValidator.CheckRemoteTraversal(remotePath, traversalMode, GetFileSystem(), "remotePath");
			WriteToLog(LogLevel.Info, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(GetFileSystem(), remotePath, traversalMode, TransferAction.Downloading, false);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return TaskFromAsyncOperation<object>(this, State.TraverseAndTransfer, state, args);
		}

		internal IAsyncResult BeginDownload(FileSet set, string localDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			ThrowOnBadLocalPath(localDirectoryPath);
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			WriteToLog(LogLevel.Info, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(set);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return BeginAsyncOperation(false, this, State.TraverseAndTransfer, callback, state, args);
		}

		public Task DownloadAsync(FileSet set, string localDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			ThrowOnBadLocalPath(localDirectoryPath);
			Internals.EnumValidator.CheckTransferMethod(transferMethod, "transferMethod");
			Internals.EnumValidator.CheckActionOnExistingFiles(existingFileMode, "existingFileMode");
			WriteToLog(LogLevel.Info, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new Internals.DispatcherState(state);
			args[2] = new Internals.PathTraverser(set);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return TaskFromAsyncOperation<object>(this, State.TraverseAndTransfer, state, args);
		}

		internal void EndDownload(IAsyncResult asyncResult)
		{
			// Download shares TraverseAndTransfer with Upload; direction comes from the
			// TransferAction in slot 0, not from the State.
			EndAsyncOperation(asyncResult, this, "Download", new Enum[] { State.TraverseAndTransfer });
		}

		internal IAsyncResult BeginGetList(AsyncCallback callback, object state)
		{
			object[] args = new object[4];
			args[2] = new Internals.DispatcherState(state);
			// Slots 0 and 1 stay null here. The listing without a path uses the same State and the
			// same four-slot layout as the path form, only with no path and no filter.
			args[3] = CreateListCollector(null);
			return BeginAsyncOperation(false, this, State.CollectObjectsInList, callback, state, args);
		}

		public Task<SftpItemCollection> GetListAsync(object state = null)
		{
			object[] args = new object[4];
			args[2] = new Internals.DispatcherState(state);
			args[3] = CreateListCollector(null);
			return TaskFromAsyncOperation<SftpItemCollection>(this, State.CollectObjectsInList, state, args);
		}

		internal IAsyncResult BeginGetList(string path, AsyncCallback callback, object state)
		{
			Regex filter;
			// path is replaced by the value CheckWildcard returns, and that value, not the
			// caller's string, goes into slot 0 and to the list collector. The wildcard part
			// travels separately as the filter in slot 1.
			path = CheckWildcard(path, out filter);
			object[] args = new object[4];
			args[0] = path;
			args[1] = filter;
			args[2] = new Internals.DispatcherState(state);
			args[3] = CreateListCollector(path);
			return BeginAsyncOperation(false, this, State.CollectObjectsInList, callback, state, args);
		}

		public Task<SftpItemCollection> GetListAsync(string path, object state = null)
		{
			Regex filter;
			path = CheckWildcard(path, out filter);
			object[] args = new object[4];
			args[0] = path;
			args[1] = filter;
			args[2] = new Internals.DispatcherState(state);
			args[3] = CreateListCollector(path);
			return TaskFromAsyncOperation<SftpItemCollection>(this, State.CollectObjectsInList, state, args);
		}

		internal SftpItemCollection EndGetList(IAsyncResult asyncResult)
		{
			// The cast assumes CollectObjectsInList completes with an SftpItemCollection, the same
			// type the task forms request.
			return (SftpItemCollection)EndAsyncOperation(asyncResult, this, "GetList", new Enum[] { State.CollectObjectsInList });
		}

		internal IAsyncResult BeginGetItems(string remotePath, Rebex.IO.TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			ValidateRemotePath(remotePath);
			Internals.EnumValidator.CheckTraversalMode(traversalMode, "traversalMode");
			Internals.PathValidator.CheckRemoteTraversal(remotePath, traversalMode, GetFileSystem(), "remotePath");
			WriteToLog(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			object[] args = new object[2];
			// The DispatcherState slot is not fixed across operations: it is slot 0 here, slot 1
			// for transfers and FileExists, and slot 2 for the list operations.
			args[0] = new Internals.DispatcherState(state);
			// TransferAction.Listing is passed so that the traverser only gathers items for the
			// collection result.
			args[1] = new Internals.PathTraverser(GetFileSystem(), remotePath, traversalMode, TransferAction.Listing, false);
			return BeginAsyncOperation(false, this, State.CollectItemsInList, callback, state, args);
		}

		public Task<SftpItemCollection> GetItemsAsync(string remotePath, Rebex.IO.TraversalMode traversalMode, object state = null)
		{
			ValidateRemotePath(remotePath);
			Internals.EnumValidator.CheckTraversalMode(traversalMode, "traversalMode");
			Internals.PathValidator.CheckRemoteTraversal(remotePath, traversalMode, GetFileSystem(), "remotePath");
			WriteToLog(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			object[] args = new object[2];
			args[0] = new Internals.DispatcherState(state);
			args[1] = new Internals.PathTraverser(GetFileSystem(), remotePath, traversalMode, TransferAction.Listing, false);
			return TaskFromAsyncOperation<SftpItemCollection>(this, State.CollectItemsInList, state, args);
		}

		internal IAsyncResult BeginGetItems(FileSet set, AsyncCallback callback, object state)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			WriteToLog(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", new object[] { set.BasePath });
			object[] args = new object[2];
			args[0] = new Internals.DispatcherState(state);
			args[1] = new Internals.PathTraverser(set);
			return BeginAsyncOperation(false, this, State.CollectItemsInList, callback, state, args);
		}

		public Task<SftpItemCollection> GetItemsAsync(FileSet set, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			WriteToLog(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", new object[] { set.BasePath });
			object[] args = new object[2];
			args[0] = new Internals.DispatcherState(state);
			args[1] = new Internals.PathTraverser(set);
			return TaskFromAsyncOperation<SftpItemCollection>(this, State.CollectItemsInList, state, args);
		}

		internal SftpItemCollection EndGetItems(IAsyncResult asyncResult)
		{
			return (SftpItemCollection)EndAsyncOperation(asyncResult, this, "GetItems", new Enum[] { State.CollectItemsInList });
		}

		internal IAsyncResult BeginGetRawList(AsyncCallback callback, object state)
		{
			object[] args = new object[3];
			// As in the listing above, slots 0 and 1 are left null when no path is given; these
			// raw and name lists keep a three-slot layout with no collector.
			args[2] = new Internals.DispatcherState(state);
			return BeginAsyncOperation(false, this, State.CollectRawList, callback, state, args);
		}

		public Task<string[]> GetRawListAsync(object state = null)
		{
			object[] args = new object[3];
			args[2] = new Internals.DispatcherState(state);
			return TaskFromAsyncOperation<string[]>(this, State.CollectRawList, state, args);
		}

		internal IAsyncResult BeginGetRawList(string path, AsyncCallback callback, object state)
		{
			Regex filter;
			path = CheckWildcard(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new Internals.DispatcherState(state);
			return BeginAsyncOperation(false, this, State.CollectRawList, callback, state, args);
		}

		public Task<string[]> GetRawListAsync(string path, object state = null)
		{
			Regex filter;
			path = CheckWildcard(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new Internals.DispatcherState(state);
			return TaskFromAsyncOperation<string[]>(this, State.CollectRawList, state, args);
		}

		internal string[] EndGetRawList(IAsyncResult asyncResult)
		{
			return (string[])EndAsyncOperation(asyncResult, this, "GetRawList", new Enum[] { State.CollectRawList });
		}

		internal IAsyncResult BeginGetNameList(AsyncCallback callback, object state)
		{
			object[] args = new object[3];
			args[2] = new Internals.DispatcherState(state);
			return BeginAsyncOperation(false, this, State.CollectNameList, callback, state, args);
		}

		public Task<string[]> GetNameListAsync(object state = null)
		{
			object[] args = new object[3];
			args[2] = new Internals.DispatcherState(state);
			return TaskFromAsyncOperation<string[]>(this, State.CollectNameList, state, args);
		}

		internal IAsyncResult BeginGetNameList(string path, AsyncCallback callback, object state)
		{
			Regex filter;
			path = CheckWildcard(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new Internals.DispatcherState(state);
			return BeginAsyncOperation(false, this, State.CollectNameList, callback, state, args);
		}

		public Task<string[]> GetNameListAsync(string path, object state = null)
		{
			Regex filter;
			path = CheckWildcard(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new Internals.DispatcherState(state);
			return TaskFromAsyncOperation<string[]>(this, State.CollectNameList, state, args);
		}

		internal string[] EndGetNameList(IAsyncResult asyncResult)
		{
			return (string[])EndAsyncOperation(asyncResult, this, "GetNameList", new Enum[] { State.CollectNameList });
		}

		/// <summary>
		/// Only the path is checked here; the existence test itself runs as the TestFileExistence
		/// operation.
		/// </summary>
		internal IAsyncResult BeginFileExists(string remotePath, AsyncCallback callback, object state)
		{
			ValidateRemotePath(remotePath);
			object[] args = new object[2];
			args[0] = remotePath;
			args[1] = new Internals.DispatcherState(state);
			return BeginAsyncOperation(false, this, State.TestFileExistence, callback, state, args);
		}

		public Task<bool> FileExistsAsync(string remotePath, object state = null)
		{
			ValidateRemotePath(remotePath);
			object[] args = new object[2];
			args[0] = remotePath;
			args[1] = new Internals.DispatcherState(state);
			return TaskFromAsyncOperation<bool>(this, State.TestFileExistence, state, args);
		}

		internal bool EndFileExists(IAsyncResult asyncResult)
		{
			// Unboxing to bool requires TestFileExistence to finish with a boolean result, as
			// FileExistsAsync also expects.
			return (bool)EndAsyncOperation(asyncResult, this, "FileExists", new Enum[] { State.TestFileExistence });
		}
	}
}
