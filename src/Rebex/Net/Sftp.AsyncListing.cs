/*
 * Exposes the session's batch transfers, single-file downloads, listings and the file existence
 * check in two asynchronous forms: internal Begin/End pairs that take an AsyncCallback, and public
 * methods that return a Task. Each Begin method and its Task twin validate and log in the same
 * way, then fill the same positional object array. They hand that array, with a cda value naming
 * the operation, to jygnl or to CreateTask<T>. The matching End method passes the IAsyncResult and
 * the same cda value to EndOperation and casts what comes back. The GetFile overloads build no
 * array themselves and forward to the DownloadFile methods.
 */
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
		/// Marked Obsolete with error set to true, so any compiled reference to this method is a
		/// build error rather than a warning.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		internal void EndPutFiles(IAsyncResult asyncResult)
		{
			// Ends through cda.triox, the value that BeginUpload, BeginDownload and BeginGetFiles
			// start with; only the name string passed to EndOperation differs between their End
			// methods.
			EndOperation(asyncResult, this, "PutFiles", new Enum[] { cda.triox });
		}

		/// <summary>
		/// Path-based batch upload: it checks every argument, logs the call, packs eight slots and
		/// starts the operation through jygnl with the caller's callback.
		/// </summary>
		internal IAsyncResult BeginUpload(string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// The two path checks run before the enum checks, so a bad path is reported before a
			// bad enum value. Because this is not an async method, anything a check throws leaves
			// this call directly.
			kdqsk(localPath);
			eflhv(remoteDirectoryPath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			// ltlni checks localPath together with traversalMode, so the same path can pass or
			// fail depending on the traversal mode given.
			draralor.upqhc.ltlni(localPath, traversalMode, "localPath");
			// Reached only after every check above has returned, so a rejected call writes no Info
			// entry.
			labne(LogLevel.Info, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			// Batch layout: 0 direction, 1 operation state, 2 source description, 3 target
			// directory, 4 transfer method, 5 move mode, 6 link mode, 7 existing-file action. The
			// Task twin below fills the identical layout, so a change here must be made there too.
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			// The caller's state is wrapped here and is also passed to jygnl on its own, so it
			// reaches the operation in two places.
			args[1] = new OperationState(state);
			// The source description is built from xwqbw(), the local path and the traversal mode.
			// The closing false matches every other path-based construction except the one in
			// BeginGetFiles.
			args[2] = new draralor.scqtq(xwqbw(), localPath, traversalMode, TransferAction.Uploading, false);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			// Both settings are read when the call starts and are stored in the array, so they are
			// fixed for this operation from that point on.
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return jygnl(false, this, cda.triox, callback, state, args);
		}

		/// <summary>
		/// Mirrors the Begin form above step for step. Argument errors are thrown by this call
		/// itself, not stored in the returned Task, because the method is not declared async.
		/// </summary>
		public Task UploadAsync(string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			kdqsk(localPath);
			eflhv(remoteDirectoryPath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			draralor.upqhc.ltlni(localPath, traversalMode, "localPath");
			labne(LogLevel.Info, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new OperationState(state);
			args[2] = new draralor.scqtq(xwqbw(), localPath, traversalMode, TransferAction.Uploading, false);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			// CreateTask<object> is returned as a plain Task, so callers can await completion but
			// get no result value.
			return CreateTask<object>(this, cda.triox, state, args);
		}

		/// <summary>
		/// FileSet-based upload: the set describes the local files, so no traversal mode is taken
		/// and no local path check is made.
		/// </summary>
		internal IAsyncResult BeginUpload(FileSet set, string remoteDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// Checked by hand because set.BasePath is read for the log line below, which would
			// otherwise raise a NullReferenceException instead of an ArgumentNullException.
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			eflhv(remoteDirectoryPath);
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne(LogLevel.Info, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new OperationState(state);
			// This constructor takes only the set, with no xwqbw() value, path or traversal mode.
			args[2] = new draralor.scqtq(set);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return jygnl(false, this, cda.triox, callback, state, args);
		}

		/// <summary>
		/// Same checks, log line and eight slots as the FileSet form of BeginUpload; it differs
		/// only in going through CreateTask.
		/// </summary>
		public Task UploadAsync(FileSet set, string remoteDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			eflhv(remoteDirectoryPath);
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne(LogLevel.Info, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Uploading;
			args[1] = new OperationState(state);
			args[2] = new draralor.scqtq(set);
			args[3] = remoteDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return CreateTask<object>(this, cda.triox, state, args);
		}

		/// <summary>
		/// Ends uploads started by either BeginUpload overload, since both start with cda.triox.
		/// </summary>
		internal void EndUpload(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, this, "Upload", new Enum[] { cda.triox });
		}

		/// <summary>
		/// Stream form: it forwards remote offset 0 and length -1 unchanged to BeginDownloadFile.
		/// nqpac receives the stream rather than a local path.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, AsyncCallback callback, object state)
		{
			return BeginDownloadFile(remotePath, outputStream, 0L, -1L, nqpac(TransferAction.Downloading, remotePath, outputStream), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, Stream outputStream, object state = null)
		{
			return DownloadFileAsync(remotePath, outputStream, 0L, -1L, nqpac(TransferAction.Downloading, remotePath, outputStream), state);
		}

		/// <summary>
		/// Path form with FileMode.Create, so an existing local file is truncated and rewritten
		/// from local offset 0.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, string localPath, AsyncCallback callback, object state)
		{
			return BeginDownloadFile(FileMode.Create, remotePath, localPath, 0L, 0L, -1L, wyhmz(TransferAction.Downloading, remotePath, localPath), callback, state);
		}

		/// <summary>
		/// Task twin of the overload above, with the same FileMode.Create, offsets and length.
		/// </summary>
		public Task<long> GetFileAsync(string remotePath, string localPath, object state = null)
		{
			return DownloadFileAsync(FileMode.Create, remotePath, localPath, 0L, 0L, -1L, wyhmz(TransferAction.Downloading, remotePath, localPath), state);
		}

		/// <summary>
		/// Passes the caller's offset and length straight through; only the nqpac argument is
		/// computed here.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			return BeginDownloadFile(remotePath, outputStream, remoteOffset, length, nqpac(TransferAction.Downloading, remotePath, outputStream), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, Stream outputStream, long remoteOffset, long length, object state = null)
		{
			return DownloadFileAsync(remotePath, outputStream, remoteOffset, length, nqpac(TransferAction.Downloading, remotePath, outputStream), state);
		}

		/// <summary>
		/// Uses FileMode.OpenOrCreate, so existing local content is kept. For example, remoteOffset
		/// 100, localOffset 50 and length 200 open the file without truncating it, so bytes before
		/// local position 50 stay as they were.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, string localPath, long remoteOffset, long localOffset, long length, AsyncCallback callback, object state)
		{
			return BeginDownloadFile(FileMode.OpenOrCreate, remotePath, localPath, remoteOffset, localOffset, length, wyhmz(TransferAction.Downloading, remotePath, localPath), callback, state);
		}

		public Task<long> GetFileAsync(string remotePath, string localPath, long remoteOffset, long localOffset, long length, object state = null)
		{
			return DownloadFileAsync(FileMode.OpenOrCreate, remotePath, localPath, remoteOffset, localOffset, length, wyhmz(TransferAction.Downloading, remotePath, localPath), state);
		}

		/// <summary>
		/// Returns the long produced by EndDownloadFile and passes the name "GetFile" for that
		/// method to use.
		/// </summary>
		internal long EndGetFile(IAsyncResult asyncResult)
		{
			return EndDownloadFile(asyncResult, "GetFile");
		}

		/// <summary>
		/// Obsolete with error set to true. It converts the legacy option types into the slots that
		/// BeginDownload fills and starts the same cda.triox operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true), Browsable(false)]
		internal IAsyncResult BeginGetFiles(string remotePath, string localDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			eobso(localDirectoryPath);
			labne(LogLevel.Info, "Batch", "Calling GetFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", new object[] { remotePath, localDirectoryPath, transferOptions, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new OperationState(state);
			// The traversal mode is derived from transferOptions by ToTraversalMode. The closing
			// true is the only place in this file where that flag is set.
			args[2] = new draralor.scqtq(xwqbw(), remotePath, ToTraversalMode(transferOptions), TransferAction.Downloading, true);
			args[3] = localDirectoryPath;
			// The transfer method and move mode are fixed here instead of coming from Settings;
			// the link mode in slot 6 is derived from transferOptions by hitzh.
			args[4] = TransferMethod.Copy;
			args[5] = MoveMode.All;
			args[6] = hitzh(transferOptions);
			// An enum cast converts by underlying numeric value, so this works only while the two
			// enums keep matching numbers.
			args[7] = (ActionOnExistingFiles)existingFileMode;
			return jygnl(false, this, cda.triox, callback, state, args);
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true)]
		internal void EndGetFiles(IAsyncResult asyncResult)
		{
			// Obsolete End method that ends through cda.triox, like EndUpload and EndDownload.
			EndOperation(asyncResult, this, "GetFiles", new Enum[] { cda.triox });
		}

		/// <summary>
		/// Path-based batch download. The remote path is checked by eorwz together with the
		/// traversal mode and xwqbw(), while the local directory gets only eobso.
		/// </summary>
		internal IAsyncResult BeginDownload(string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			eobso(localDirectoryPath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			draralor.upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			// Same eight-slot layout as BeginUpload, with the local directory as the target in
			// slot 3.
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new OperationState(state);
			args[2] = new draralor.scqtq(xwqbw(), remotePath, traversalMode, TransferAction.Downloading, false);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return jygnl(false, this, cda.triox, callback, state, args);
		}

		/// <summary>
		/// Task twin of BeginDownload; it throws argument errors from the call itself in the same
		/// order.
		/// </summary>
		public Task DownloadAsync(string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			zxvug(remotePath);
			eobso(localDirectoryPath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			draralor.upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new OperationState(state);
			args[2] = new draralor.scqtq(xwqbw(), remotePath, traversalMode, TransferAction.Downloading, false);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return CreateTask<object>(this, cda.triox, state, args);
		}

		/// <summary>
		/// FileSet-based download: the set is null-checked by hand before BasePath is logged, and
		/// only the target directory and the enums are validated.
		/// </summary>
		internal IAsyncResult BeginDownload(FileSet set, string localDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			eobso(localDirectoryPath);
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne(LogLevel.Info, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new OperationState(state);
			args[2] = new draralor.scqtq(set);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return jygnl(false, this, cda.triox, callback, state, args);
		}

		/// <summary>
		/// Task twin of the FileSet form of BeginDownload, with the same checks and the same array.
		/// </summary>
		public Task DownloadAsync(FileSet set, string localDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			eobso(localDirectoryPath);
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne(LogLevel.Info, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			object[] args = new object[8];
			args[0] = TransferAction.Downloading;
			args[1] = new OperationState(state);
			args[2] = new draralor.scqtq(set);
			args[3] = localDirectoryPath;
			args[4] = transferMethod;
			args[5] = Settings.MultiFileMoveMode;
			args[6] = Settings.MultiFileLinkMode;
			args[7] = existingFileMode;
			return CreateTask<object>(this, cda.triox, state, args);
		}

		internal void EndDownload(IAsyncResult asyncResult)
		{
			// Download shares TraverseAndTransfer with Upload; direction comes from the
			// TransferAction in slot 0, not from the cda value.
			EndOperation(asyncResult, this, "Download", new Enum[] { cda.triox });
		}

		/// <summary>
		/// Lists the default location: slots 0 (path) and 1 (filter) stay null, and the operation
		/// state sits at index 2.
		/// </summary>
		internal IAsyncResult BeginGetList(AsyncCallback callback, object state)
		{
			object[] args = new object[4];
			args[2] = new OperationState(state);
			// yqnjg gets null here, matching the empty path slot.
			args[3] = yqnjg(null);
			return jygnl(false, this, cda.nrrgn, callback, state, args);
		}

		public Task<SftpItemCollection> GetListAsync(object state = null)
		{
			object[] args = new object[4];
			args[2] = new OperationState(state);
			args[3] = yqnjg(null);
			return CreateTask<SftpItemCollection>(this, cda.nrrgn, state, args);
		}

		/// <summary>
		/// Listing layout: 0 path, 1 filter, 2 operation state, 3 the value yqnjg computes from the
		/// path.
		/// </summary>
		internal IAsyncResult BeginGetList(string path, AsyncCallback callback, object state)
		{
			Regex filter;
			// grttl returns the path that is stored and yields a Regex filter through its out
			// parameter, so slot 0 holds grttl's result and not the caller's string.
			path = grttl(path, out filter);
			object[] args = new object[4];
			args[0] = path;
			args[1] = filter;
			args[2] = new OperationState(state);
			// yqnjg is given the path as returned by grttl, which keeps slot 3 consistent with
			// slot 0.
			args[3] = yqnjg(path);
			return jygnl(false, this, cda.nrrgn, callback, state, args);
		}

		/// <summary>
		/// Task twin of the overload above; path and filter are produced the same way before the
		/// array is filled.
		/// </summary>
		public Task<SftpItemCollection> GetListAsync(string path, object state = null)
		{
			Regex filter;
			path = grttl(path, out filter);
			object[] args = new object[4];
			args[0] = path;
			args[1] = filter;
			args[2] = new OperationState(state);
			args[3] = yqnjg(path);
			return CreateTask<SftpItemCollection>(this, cda.nrrgn, state, args);
		}

		/// <summary>
		/// Casts the result to SftpItemCollection; EndOperation is asked for cda.nrrgn, the value
		/// both GetList forms start with.
		/// </summary>
		internal SftpItemCollection EndGetList(IAsyncResult asyncResult)
		{
			return (SftpItemCollection)EndOperation(asyncResult, this, "GetList", new Enum[] { cda.nrrgn });
		}

		/// <summary>
		/// Recursive item listing. It validates the path against the traversal mode the same way
		/// downloads do, then packs only two slots.
		/// </summary>
		internal IAsyncResult BeginGetItems(string remotePath, Rebex.IO.TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			object[] args = new object[2];
			args[0] = new OperationState(state);
			// Unlike the batch transfers, the operation state comes first here and the source
			// description is built with TransferAction.Listing.
			args[1] = new draralor.scqtq(xwqbw(), remotePath, traversalMode, TransferAction.Listing, false);
			return jygnl(false, this, cda.lcbha, callback, state, args);
		}

		public Task<SftpItemCollection> GetItemsAsync(string remotePath, Rebex.IO.TraversalMode traversalMode, object state = null)
		{
			zxvug(remotePath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			object[] args = new object[2];
			args[0] = new OperationState(state);
			args[1] = new draralor.scqtq(xwqbw(), remotePath, traversalMode, TransferAction.Listing, false);
			return CreateTask<SftpItemCollection>(this, cda.lcbha, state, args);
		}

		/// <summary>
		/// FileSet form of GetItems: a hand null check, a log of BasePath, and the same two-slot
		/// layout.
		/// </summary>
		internal IAsyncResult BeginGetItems(FileSet set, AsyncCallback callback, object state)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			labne(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", new object[] { set.BasePath });
			object[] args = new object[2];
			args[0] = new OperationState(state);
			args[1] = new draralor.scqtq(set);
			return jygnl(false, this, cda.lcbha, callback, state, args);
		}

		public Task<SftpItemCollection> GetItemsAsync(FileSet set, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			labne(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", new object[] { set.BasePath });
			object[] args = new object[2];
			args[0] = new OperationState(state);
			args[1] = new draralor.scqtq(set);
			return CreateTask<SftpItemCollection>(this, cda.lcbha, state, args);
		}

		/// <summary>
		/// Returns the collection produced for cda.lcbha, which both GetItems forms start with.
		/// </summary>
		internal SftpItemCollection EndGetItems(IAsyncResult asyncResult)
		{
			return (SftpItemCollection)EndOperation(asyncResult, this, "GetItems", new Enum[] { cda.lcbha });
		}

		/// <summary>
		/// Raw listing uses three slots and has no yqnjg slot; with no path given, slots 0 and 1
		/// stay null.
		/// </summary>
		internal IAsyncResult BeginGetRawList(AsyncCallback callback, object state)
		{
			object[] args = new object[3];
			args[2] = new OperationState(state);
			return jygnl(false, this, cda.fblrh, callback, state, args);
		}

		public Task<string[]> GetRawListAsync(object state = null)
		{
			object[] args = new object[3];
			args[2] = new OperationState(state);
			return CreateTask<string[]>(this, cda.fblrh, state, args);
		}

		/// <summary>
		/// Takes path and filter from grttl as GetList does, but stores only those two and the
		/// operation state.
		/// </summary>
		internal IAsyncResult BeginGetRawList(string path, AsyncCallback callback, object state)
		{
			Regex filter;
			path = grttl(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new OperationState(state);
			return jygnl(false, this, cda.fblrh, callback, state, args);
		}

		public Task<string[]> GetRawListAsync(string path, object state = null)
		{
			Regex filter;
			path = grttl(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new OperationState(state);
			return CreateTask<string[]>(this, cda.fblrh, state, args);
		}

		/// <summary>
		/// Casts the result to a string array; it ends operations started with cda.fblrh.
		/// </summary>
		internal string[] EndGetRawList(IAsyncResult asyncResult)
		{
			return (string[])EndOperation(asyncResult, this, "GetRawList", new Enum[] { cda.fblrh });
		}

		/// <summary>
		/// Name listing has the same three-slot layout as raw listing; only the cda value differs.
		/// </summary>
		internal IAsyncResult BeginGetNameList(AsyncCallback callback, object state)
		{
			object[] args = new object[3];
			args[2] = new OperationState(state);
			return jygnl(false, this, cda.zxwsv, callback, state, args);
		}

		public Task<string[]> GetNameListAsync(object state = null)
		{
			object[] args = new object[3];
			args[2] = new OperationState(state);
			return CreateTask<string[]>(this, cda.zxwsv, state, args);
		}

		/// <summary>
		/// Same grttl handling and slot order as BeginGetRawList with a path.
		/// </summary>
		internal IAsyncResult BeginGetNameList(string path, AsyncCallback callback, object state)
		{
			Regex filter;
			path = grttl(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new OperationState(state);
			return jygnl(false, this, cda.zxwsv, callback, state, args);
		}

		public Task<string[]> GetNameListAsync(string path, object state = null)
		{
			Regex filter;
			path = grttl(path, out filter);
			object[] args = new object[3];
			args[0] = path;
			args[1] = filter;
			args[2] = new OperationState(state);
			return CreateTask<string[]>(this, cda.zxwsv, state, args);
		}

		/// <summary>
		/// Casts the result to a string array for operations started with cda.zxwsv.
		/// </summary>
		internal string[] EndGetNameList(IAsyncResult asyncResult)
		{
			return (string[])EndOperation(asyncResult, this, "GetNameList", new Enum[] { cda.zxwsv });
		}

		/// <summary>
		/// The path is checked by zxvug and stored first; here the operation state is at index 1, a
		/// different position from the listing methods.
		/// </summary>
		internal IAsyncResult BeginFileExists(string remotePath, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			object[] args = new object[2];
			args[0] = remotePath;
			args[1] = new OperationState(state);
			return jygnl(false, this, cda.hzenv, callback, state, args);
		}

		public Task<bool> FileExistsAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			object[] args = new object[2];
			args[0] = remotePath;
			args[1] = new OperationState(state);
			return CreateTask<bool>(this, cda.hzenv, state, args);
		}

		/// <summary>
		/// Unboxes the result, so EndOperation must return a boxed bool for cda.hzenv.
		/// </summary>
		internal bool EndFileExists(IAsyncResult asyncResult)
		{
			return (bool)EndOperation(asyncResult, this, "FileExists", new Enum[] { cda.hzenv });
		}
	}
}
