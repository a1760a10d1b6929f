/*
 * Exposes FTP operations in two asynchronous styles: Begin/End pairs built on IAsyncResult, and
 * Task-returning Async methods. Each starting method checks its arguments on the caller's thread,
 * packs them into an object array and passes that array to rxspb (Begin) or pnpve<T> (Async),
 * together with a bme value that names the operation. Each End method passes the IAsyncResult back
 * to mxaja with an operation name and the bme values it accepts, then casts the returned object to
 * the result type. A Begin method and its Async twin build the same array in the same order, so
 * both styles start the same operation.
 */
namespace Rebex.Net
{
	using Rebex;
	using Rebex.IO;
	using System;
	using draralor;
	using System.ComponentModel;
	using System.IO;
	using System.Threading.Tasks;

	public partial class Ftp : NetworkSession, IFtp, INetworkApplicationProtocol, IDisposable
	{
		/// <summary>
		/// Passes bme.Disconnect as the single accepted tag and casts mxaja's object result to
		/// string, so this End call hands back text where most End methods here return nothing.
		/// </summary>
		internal string EndDisconnect(IAsyncResult asyncResult) => 
			(string) mxaja(asyncResult, this, "Disconnect", new Enum[] { bme.Disconnect });

		/// <summary>
		/// The true flag on Obsolete makes any compiled call to this overload an error. Unlike the
		/// overload below, it puts the caller's parameters and upgradeType into the array instead
		/// of null and the configured upgrade type.
		/// </summary>
		[Obsolete("This overload of the Secure method has been deprecated and will be removed. Please use another variant and specify parameters using Settings object instead.", true), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		internal IAsyncResult BeginSecure(TlsParameters parameters, FtpSecureUpgradeType upgradeType, AsyncCallback callback, object state) => 
			rxspb(false, this, bme.Secure, callback, state, new object[] { parameters, upgradeType });

		/// <summary>
		/// The first array slot is null, and the second is read from szaru.SslUpgradeType at the
		/// moment of the call.
		/// </summary>
		internal IAsyncResult BeginSecure(AsyncCallback callback, object state) => 
			rxspb(false, this, bme.Secure, callback, state, new object[] { null, this.szaru.SslUpgradeType });

		/// <summary>
		/// Builds the same array as BeginSecure. The object type argument is used because the
		/// operation yields no value, and the method exposes the result as a plain Task.
		/// </summary>
		public Task SecureAsync(object state = null) => 
			pnpve<object>(this, bme.Secure, state, new object[] { null, this.szaru.SslUpgradeType });

		internal void EndSecure(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "Secure", new Enum[] { bme.Secure });
		}

		/// <summary>
		/// fxdya checks the path before anything is queued, so a bad path throws here directly
		/// instead of surfacing later through the End call.
		/// </summary>
		internal IAsyncResult BeginChangeDirectory(string path, bool createDirectoryIfNotExists, AsyncCallback callback, object state)
		{
			fxdya(path);
			return rxspb(false, this, bme.ChangeDirectory, callback, state, new object[] { path, createDirectoryIfNotExists });
		}

		/// <summary>
		/// Runs the same check and builds the same array as BeginChangeDirectory. Because this
		/// method is not async, an exception from fxdya is thrown to the caller rather than stored
		/// in the returned Task.
		/// </summary>
		internal Task<FtpItem> ChangeDirectoryCoreAsync(string path, bool createDirectoryIfNotExists, object state = null)
		{
			fxdya(path);
			return pnpve<FtpItem>(this, bme.ChangeDirectory, state, new object[] { path, createDirectoryIfNotExists });
		}

		/// <summary>
		/// Unlike the other End methods, the name given to mxaja comes from the caller through
		/// methodName, while the accepted tag stays fixed at bme.ChangeDirectory.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		private FtpItem EndChangeDirectoryCore(IAsyncResult asyncResult, string methodName) => 
			(FtpItem)mxaja(asyncResult, this, methodName, new Enum[] { bme.ChangeDirectory });

		/// <summary>
		/// A null destination is rejected before either path is checked, so that error wins when
		/// several arguments are bad.
		/// </summary>
		internal IAsyncResult BeginCopyToAnotherServer(Ftp destinationServer, string sourcePath, string destinationPath, AsyncCallback callback, object state)
		{
			if (destinationServer == null)
			{
				throw new ArgumentNullException("destinationServer");
			}
			// txoqj receives each path with its parameter name and the unkpk character set, which
			// is the same set that Rename tests inline with IndexOfAny.
			txoqj(sourcePath, "sourcePath", unkpk);
			txoqj(destinationPath, "destinationPath", unkpk);
			// Ftp is a class, so the array holds a reference to the destination session itself,
			// not a snapshot of its state.
			object[] args = new object[] { destinationServer, sourcePath, destinationPath };
			return rxspb(false, this, bme.CopyToAnotherServer, callback, state, args);
		}

		/// <summary>
		/// Mirrors BeginCopyToAnotherServer check for check and exposes completion as a Task.
		/// </summary>
		public Task CopyToAnotherServerAsync(Ftp destinationServer, string sourcePath, string destinationPath, object state = null)
		{
			if (destinationServer == null)
			{
				throw new ArgumentNullException("destinationServer");
			}
			txoqj(sourcePath, "sourcePath", unkpk);
			txoqj(destinationPath, "destinationPath", unkpk);
			object[] args = new object[] { destinationServer, sourcePath, destinationPath };
			return pnpve<object>(this, bme.CopyToAnotherServer, state, args);
		}

		internal void EndCopyToAnotherServer(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "CopyToAnotherServer", new Enum[] { bme.CopyToAnotherServer });
		}

		/// <summary>
		/// The operation takes no inputs, so an empty array is passed, which keeps the same
		/// argument shape as every other call in this file.
		/// </summary>
		internal IAsyncResult BeginClearCommandChannel(AsyncCallback callback, object state) => 
			rxspb(false, this, bme.ClearCommandChannel, callback, state, new object[0]);

		public Task ClearCommandChannelAsync(object state = null) => 
			pnpve<object>(this, bme.ClearCommandChannel, state, new object[0]);

		internal void EndClearCommandChannel(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "ClearCommandChannel", new Enum[] { bme.ClearCommandChannel });
		}

		/// <summary>
		/// Each path goes through three checks in a fixed order: null, then any character from
		/// unkpk, then empty. fromPath is checked fully before toPath, so with fromPath "" and
		/// toPath null the caller gets the empty-path error for fromPath.
		/// </summary>
		internal IAsyncResult BeginRename(string fromPath, string toPath, AsyncCallback callback, object state)
		{
			if (fromPath == null)
			{
				throw new ArgumentNullException("fromPath", "Path cannot be null.");
			}
			if (fromPath.IndexOfAny(unkpk) >= 0)
			{
				throw new ArgumentException("Illegal characters in path.", "fromPath");
			}
			// The empty check comes after the character check. An empty string contains no
			// characters, so IndexOfAny returns -1 and only this test can catch it.
			if (fromPath.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "fromPath");
			}
			if (toPath == null)
			{
				throw new ArgumentNullException("toPath", "Path cannot be null.");
			}
			if (toPath.IndexOfAny(unkpk) >= 0)
			{
				throw new ArgumentException("Illegal characters in path.", "toPath");
			}
			if (toPath.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "toPath");
			}
			// The arguments reach rxspb only after all six checks pass, and they are stored in the
			// order fromPath, toPath.
			return rxspb(false, this, bme.Rename, callback, state, new object[] { fromPath, toPath });
		}

		/// <summary>
		/// Runs the same six checks as BeginRename. They throw directly on the calling thread
		/// because the method is not async.
		/// </summary>
		public Task RenameAsync(string fromPath, string toPath, object state = null)
		{
			if (fromPath == null)
			{
				throw new ArgumentNullException("fromPath", "Path cannot be null.");
			}
			if (fromPath.IndexOfAny(unkpk) >= 0)
			{
				throw new ArgumentException("Illegal characters in path.", "fromPath");
			}
			if (fromPath.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "fromPath");
			}
			if (toPath == null)
			{
				throw new ArgumentNullException("toPath", "Path cannot be null.");
			}
			if (toPath.IndexOfAny(unkpk) >= 0)
			{
				throw new ArgumentException("Illegal characters in path.", "toPath");
			}
			if (toPath.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "toPath");
			}
			return pnpve<object>(this, bme.Rename, state, new object[] { fromPath, toPath });
		}

		internal void EndRename(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "Rename", new Enum[] { bme.Rename });
		}

		/// <summary>
		/// Passes arguments and listingType through without checks. A null arguments string is
		/// accepted, and it is what the shorter overloads send.
		/// </summary>
		internal IAsyncResult BeginGetRawList(string arguments, FtpListingType listingType, AsyncCallback callback, object state) => 
			rxspb(false, this, bme.GetRawList, callback, state, new object[] { arguments, listingType });

		public Task<string[]> GetRawListAsync(string arguments, FtpListingType listingType, object state = null) => 
			pnpve<string[]>(this, bme.GetRawList, state, new object[] { arguments, listingType });

		/// <summary>
		/// Defaults to no arguments and FtpListingType.List, giving the array { null, List }.
		/// </summary>
		internal IAsyncResult BeginGetRawList(AsyncCallback callback, object state) => 
			rxspb(false, this, bme.GetRawList, callback, state, new object[] { null, FtpListingType.List });

		public Task<string[]> GetRawListAsync(object state = null) => 
			pnpve<string[]>(this, bme.GetRawList, state, new object[] { null, FtpListingType.List });

		internal IAsyncResult BeginGetRawList(string arguments, AsyncCallback callback, object state) => 
			rxspb(false, this, bme.GetRawList, callback, state, new object[] { arguments, FtpListingType.List });

		public Task<string[]> GetRawListAsync(string arguments, object state = null) => 
			pnpve<string[]>(this, bme.GetRawList, state, new object[] { arguments, FtpListingType.List });

		internal string[] EndGetRawList(IAsyncResult asyncResult) => 
			(string[])mxaja(asyncResult, this, "GetRawList", new Enum[] { bme.GetRawList });

		/// <summary>
		/// Besides the arguments string, the array carries true as its second element. GetListAsync
		/// sends the same value, so both styles build identical input.
		/// </summary>
		internal IAsyncResult BeginGetList(string arguments, AsyncCallback callback, object state) => 
			rxspb(false, this, bme.GetList, callback, state, new object[] { arguments, true });

		public Task<FtpItemCollection> GetListAsync(string arguments, object state = null) => 
			pnpve<FtpItemCollection>(this, bme.GetList, state, new object[] { arguments, true });

		/// <summary>
		/// Forwards a null arguments string, so the call ends up with the array { null, true }.
		/// </summary>
		internal IAsyncResult BeginGetList(AsyncCallback callback, object state) => 
			this.BeginGetList(null, callback, state);

		/// <summary>
		/// The cast to string binds the call to the arguments-plus-state overload, which then sends
		/// null as the arguments.
		/// </summary>
		public Task<FtpItemCollection> GetListAsync(object state = null) => 
			this.GetListAsync((string) null, state);

		internal FtpItemCollection EndGetList(IAsyncResult asyncResult) => 
			(FtpItemCollection)mxaja(asyncResult, this, "GetList", new Enum[] { bme.GetList });

		/// <summary>
		/// Runs three checks before any work: fxdya on the path, adwnc.dhibo on the traversal mode,
		/// and PathValidator on both together with the rules returned by rrghc().
		/// </summary>
		internal IAsyncResult BeginGetItems(string remotePath, TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			adwnc.dhibo(traversalMode, "traversalMode");
			// The traversal mode is checked first because fxdya takes it as input.
			// GetPathRules is called again below for the search, so both calls must give the same
			// rules for the check to hold.
			PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			// The call is logged at Info level under the Batch category only after every check has
			// passed, so a rejected call leaves no log entry.
			this.labne(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			// rrghc() is called a second time here. Its result goes into the ygftc together with
			// the path, the mode, TransferAction.Listing and false, and that instance is the
			// array's single element.
			return rxspb(false, this, bme.GetItems, callback, state, new object[] { new ygftc(rrghc(), remotePath, traversalMode, TransferAction.Listing, false) });
		}

		/// <summary>
		/// Task twin of the method above, with identical checks, the same log line and the same
		/// ygftc arguments.
		/// </summary>
		public Task<FtpItemCollection> GetItemsAsync(string remotePath, TraversalMode traversalMode, object state = null)
		{
			fxdya(remotePath);
			adwnc.dhibo(traversalMode, "traversalMode");
			PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			this.labne(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			return pnpve<FtpItemCollection>(this, bme.GetItems, state, new object[] { new ygftc(rrghc(), remotePath, traversalMode, TransferAction.Listing, false) });
		}

		/// <summary>
		/// Only a null set is rejected. The set is logged by its BasePath and then wrapped whole in
		/// a ygftc, without any of the path or traversal checks that the string overload runs.
		/// </summary>
		internal IAsyncResult BeginGetItems(FileSet set, AsyncCallback callback, object state)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			this.labne(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", new object[] { set.BasePath });
			return rxspb(false, this, bme.GetItems, callback, state, new object[] { new ygftc(set) });
		}

		public Task<FtpItemCollection> GetItemsAsync(FileSet set, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			this.labne(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", new object[] { set.BasePath });
			return pnpve<FtpItemCollection>(this, bme.GetItems, state, new object[] { new ygftc(set) });
		}

		/// <summary>
		/// Casts mxaja's result to FtpItemCollection. Both GetItems forms use the tag bme.GetItems,
		/// so this one End method serves them.
		/// </summary>
		internal FtpItemCollection EndGetItems(IAsyncResult asyncResult) => 
			(FtpItemCollection)mxaja(asyncResult, this, "GetItems", new Enum[] { bme.GetItems });

		/// <summary>
		/// gkswp checks the remote path and offset before the stream is checked for null, so a bad
		/// path is reported ahead of a missing stream.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, long remoteOffset, AsyncCallback callback, object state)
		{
			gkswp(remotePath, remoteOffset);
			if (outputStream == null)
			{
				throw new ArgumentNullException("outputStream", "Stream cannot be null.");
			}
			// Uses the tag bme.GetFileToStream, while the path-based overload uses
			// bme.GetFileToPath. EndGetFile accepts either tag.
			return rxspb(false, this, bme.GetFileToStream, callback, state, new object[] { remotePath, outputStream, remoteOffset });
		}

		/// <summary>
		/// Returns Task&lt;long&gt; directly, where the Begin form needs EndGetFile to read the
		/// same long result.
		/// </summary>
		public Task<long> GetFileAsync(string remotePath, Stream outputStream, long remoteOffset, object state = null)
		{
			gkswp(remotePath, remoteOffset);
			if (outputStream == null)
			{
				throw new ArgumentNullException("outputStream", "Stream cannot be null.");
			}
			return pnpve<long>(this, bme.GetFileToStream, state, new object[] { remotePath, outputStream, remoteOffset });
		}

		/// <summary>
		/// uktdo checks the local side using the local path, its offset and a fixed 0L third
		/// argument. The array then gets a fifth element from rqalx, built from
		/// TransferAction.Downloading and both paths.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, string localPath, long remoteOffset, long localOffset, AsyncCallback callback, object state)
		{
			gkswp(remotePath, remoteOffset);
			uktdo(localPath, localOffset, 0L);
			// rqalx runs on the calling thread while the array is built, so its value reflects the
			// state at the time of the call.
			return rxspb(false, this, bme.GetFileToPath, callback, state, new object[] { remotePath, localPath, remoteOffset, localOffset, rqalx(TransferAction.Downloading, remotePath, localPath) });
		}

		public Task<long> GetFileAsync(string remotePath, string localPath, long remoteOffset, long localOffset, object state = null)
		{
			gkswp(remotePath, remoteOffset);
			uktdo(localPath, localOffset, 0L);
			return pnpve<long>(this, bme.GetFileToPath, state, new object[] { remotePath, localPath, remoteOffset, localOffset, rqalx(TransferAction.Downloading, remotePath, localPath) });
		}

		/// <summary>
		/// Without an offset the remote offset is 0, so the array becomes { remotePath,
		/// outputStream, 0L }.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, AsyncCallback callback, object state) => 
			this.BeginGetFile(remotePath, outputStream, 0L, callback, state);

		public Task<long> GetFileAsync(string remotePath, Stream outputStream, object state = null) => 
			this.GetFileAsync(remotePath, outputStream, 0L, state);

		/// <summary>
		/// Both offsets default to zero. For example, passing "a.txt" and "b.txt" yields { "a.txt",
		/// "b.txt", 0L, 0L, rqalx(Downloading, "a.txt", "b.txt") }.
		/// </summary>
		internal IAsyncResult BeginGetFile(string remotePath, string localPath, AsyncCallback callback, object state) => 
			this.BeginGetFile(remotePath, localPath, 0L, 0L, callback, state);

		public Task<long> GetFileAsync(string remotePath, string localPath, object state = null) => 
			this.GetFileAsync(remotePath, localPath, 0L, 0L, state);

		/// <summary>
		/// Lists both download tags, so one End method completes a download started by either
		/// BeginGetFile form. The object result is unboxed to long.
		/// </summary>
		internal long EndGetFile(IAsyncResult asyncResult) => 
			(long)mxaja(asyncResult, this, "GetFile", new Enum[] { bme.GetFileToStream, bme.GetFileToPath });

		/// <summary>
		/// The true flag on Obsolete blocks compiled callers. The method runs no argument checks of
		/// its own and forwards its four inputs as given after logging them.
		/// </summary>
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		internal IAsyncResult BeginPutFiles(string localPath, string remotePath, FtpBatchTransferOptions options, FtpActionOnExistingFiles actionOnExistingFiles, AsyncCallback callback, object state)
		{
			this.labne(LogLevel.Info, "Batch", "Calling PutFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", new object[] { localPath, remotePath, options, actionOnExistingFiles });
			return rxspb(false, this, bme.PutFiles, callback, state, new object[] { localPath, remotePath, options, actionOnExistingFiles });
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		internal void EndPutFiles(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "PutFiles", new Enum[] { bme.PutFiles });
		}

		/// <summary>
		/// Logs the call before handing off, and UploadInternal validates afterwards. So even a
		/// call that throws for bad arguments has already written its Info entry.
		/// </summary>
		internal IAsyncResult BeginUpload(string localPath, string remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			this.labne(LogLevel.Info, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			// MultiFileMoveMode and MultiFileLinkMode are read from Settings at this moment and
			// passed along. preferLongFileList is fixed at false for this entry point.
			return this.UploadInternal(localPath, remoteDirectoryPath, traversalMode, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode, false, callback, state);
		}

		public Task UploadAsync(string localPath, string remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, object state = null)
		{
			this.labne(LogLevel.Info, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			return this.UploadInternalAsync(localPath, remoteDirectoryPath, traversalMode, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode, false, state);
		}

		/// <summary>
		/// Unlike the path form, this overload validates before logging, so a rejected call writes
		/// no log entry. The set itself is checked only for null.
		/// </summary>
		internal IAsyncResult BeginUpload(FileSet set, string remoteDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			latux(remoteDirectoryPath);
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			this.labne(LogLevel.Info, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			// The array holds six elements in a fixed order: the wrapped set, the remote
			// directory, the transfer method, the two Settings values and the existing-file
			// action. UploadInternal builds the same layout.
			return rxspb(false, this, bme.Upload, callback, state, new object[] { new ygftc(set), remoteDirectoryPath, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode });
		}

		public Task UploadAsync(FileSet set, string remoteDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			latux(remoteDirectoryPath);
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			this.labne(LogLevel.Info, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			return pnpve<object>(this, bme.Upload, state, new object[] { new ygftc(set), remoteDirectoryPath, transferMethod, this.Settings.MultiFileMoveMode, this.Settings.MultiFileLinkMode, existingFileMode });
		}

		/// <summary>
		/// Takes the move mode, link mode and preferLongFileList as parameters, while the shown
		/// callers pass the two Settings values and false.
		/// </summary>
		private IAsyncResult UploadInternal(string localPath, string remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, MoveMode directoryMoveAction, LinkProcessingMode linkProcessingMode, ActionOnExistingFiles existingFileMode, bool preferLongFileList, AsyncCallback callback, object state)
		{
			wwojb(localPath);
			latux(remoteDirectoryPath);
			adwnc.dhibo(traversalMode, "traversalMode");
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			// This ValidatePath overload receives no rules from rrghc(), unlike the check in
			// GetItems. rrghc() is still called for the ygftc on the next line.
			PathValidator.ValidatePath(localPath, traversalMode, "localPath");
			// The first slot wraps the local path and traversal mode with TransferAction.Uploading
			// and preferLongFileList.
			return rxspb(false, this, bme.Upload, callback, state, new object[] { new ygftc(rrghc(), localPath, traversalMode, TransferAction.Uploading, preferLongFileList), remoteDirectoryPath, transferMethod, directoryMoveAction, linkProcessingMode, existingFileMode });
		}

		/// <summary>
		/// Task counterpart of UploadInternal, running the same checks in the same order and
		/// building the same array.
		/// </summary>
		private Task UploadInternalAsync(string localPath, string remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, MoveMode directoryMoveAction, LinkProcessingMode linkProcessingMode, ActionOnExistingFiles existingFileMode, bool preferLongFileList, object state = null)
		{
			wwojb(localPath);
			latux(remoteDirectoryPath);
			adwnc.dhibo(traversalMode, "traversalMode");
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			PathValidator.ValidatePath(localPath, traversalMode, "localPath");
			return pnpve<object>(this, bme.Upload, state, new object[] { new ygftc(rrghc(), localPath, traversalMode, TransferAction.Uploading, preferLongFileList), remoteDirectoryPath, transferMethod, directoryMoveAction, linkProcessingMode, existingFileMode });
		}

		/// <summary>
		/// Both Upload forms use the tag bme.Upload, so this one End method completes either of
		/// them.
		/// </summary>
		internal void EndUpload(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "Upload", new Enum[] { bme.Upload });
		}
	}
}
