/*
 * Exposes FTP operations in two asynchronous styles: Begin/End pairs built on IAsyncResult, and
 * Task-returning Async methods. Each starting method checks its arguments on the caller's thread,
 * may log the call, and packs the arguments into an object array in a fixed slot order. It then
 * hands the array, with a bme value naming the operation, to rxspb for Begin or to pnpve/yrqjk for
 * Task. Each End method passes the IAsyncResult to mxaja with an operation name and the bme value
 * or values, then casts the returned object to that operation's result type. Because the arrays
 * are positional, a Begin method and its Task twin must keep the same slot order for the same bme
 * value.
 */
using System;
using draralor;
using System.IO;
using Rebex;
using Rebex.IO;
using Rebex.Net;
#pragma warning disable 1591

namespace Rebex.Net
{
	public partial class Ftp : NetworkSession, IFtp, draralor.djfhz
	{
		/// <summary>
		/// Marked obsolete with the error flag set to true, so any call to it fails to compile; the
		/// two browsable attributes also hide it from designers and IntelliSense.
		/// </summary>
		[System.Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal IAsyncResult BeginGetFiles(string remotePath, string localDirectoryPath, FtpBatchTransferOptions options, FtpActionOnExistingFiles actionOnExistingFiles, AsyncCallback callback, object state)
		{
			// Logs the four arguments at Info level under the "Batch" category before queuing. No
			// argument checks run in this method, so the values reach rxspb exactly as given under
			// bme.xzrrx.
			labne(LogLevel.Info, "Batch", "Calling GetFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", new object[4] { remotePath, localDirectoryPath, options, actionOnExistingFiles });
			return rxspb(false, this, bme.xzrrx, callback, state, new object[4] { remotePath, localDirectoryPath, options, actionOnExistingFiles });
		}

		[System.Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal void EndGetFiles(IAsyncResult asyncResult)
		{
			// The object returned by mxaja is discarded; the call is made for its effect of
			// completing the GetFiles operation started under bme.xzrrx.
			mxaja(asyncResult, this, "GetFiles", new Enum[1] { bme.xzrrx });
		}

		internal IAsyncResult BeginDownload(string remotePath, string localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// Logging happens here, before BeginDownloadInternal checks anything, so a call with
			// bad arguments is still logged before those checks run.
			labne(LogLevel.Info, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[5] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			// Move mode and link mode are not parameters here; they are read from Settings at call
			// time, and supportsTraversalMode is fixed to false for this overload.
			return BeginDownloadInternal(remotePath, localDirectoryPath, traversalMode, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode, supportsTraversalMode: false, callback, state);
		}

		public System.Threading.Tasks.Task DownloadAsync(string remotePath, string localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, object state = null)
		{
			labne(LogLevel.Info, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[5] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			// Task twin of the Begin overload above, with the same logging order, the same
			// Settings values and the same false traversal flag.
			return DownloadInternalAsync(remotePath, localDirectoryPath, traversalMode, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode, supportsTraversalMode: false, state);
		}

		internal IAsyncResult BeginDownload(FileSet set, string localDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// The null check must come before the log call, because the log reads set.BasePath and
			// would otherwise fail on a null set.
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			zxlan(localDirectoryPath);
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne(LogLevel.Info, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[4] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			// Fills the same six slots as BeginDownloadInternal under the same bme.ptjct, but slot
			// 0 wraps the FileSet in ygftc. Because the operation value matches, EndDownload
			// completes either overload.
			return rxspb(false, this, bme.ptjct, callback, state, new object[6] { new draralor.ygftc(set), localDirectoryPath, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode });
		}

		/// <summary>
		/// Same checks, log and six-slot array as the FileSet Begin overload, queued through pnpve
		/// instead of rxspb.
		/// </summary>
		public System.Threading.Tasks.Task DownloadAsync(FileSet set, string localDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, object state = null)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			zxlan(localDirectoryPath);
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne(LogLevel.Info, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[4] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			return pnpve<object>(this, bme.ptjct, state, new object[6] { new draralor.ygftc(set), localDirectoryPath, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode });
		}

		/// <summary>
		/// Shared by the path-based Begin overload. It checks the remote path, the local directory
		/// and the three enums, then validates the path against the traversal mode. Slot 0 is a
		/// ygftc built for a download; slots 1 to 5 are the local directory, transfer method, move
		/// mode, link mode and existing-file mode. For example, ("/a", @"C:\x", ...) gives slot 0 a
		/// wrapper over "/a" and slot 1 @"C:\x".
		/// </summary>
		private IAsyncResult BeginDownloadInternal(string remotePath, string localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkProcessingMode, ActionOnExistingFiles existingFileMode, bool supportsTraversalMode, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			zxlan(localDirectoryPath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			// The value from rrghc() goes both to the validator and, on the next call, to the
			// ygftc constructor, so the check and the queued operation see the same kind of input.
			draralor.PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			object[] array = new object[6];
			array[0] = new draralor.ygftc(rrghc(), remotePath, traversalMode, TransferAction.Downloading, supportsTraversalMode);
			array[1] = localDirectoryPath;
			array[2] = transferMethod;
			array[3] = moveMode;
			array[4] = linkProcessingMode;
			array[5] = existingFileMode;
			return rxspb(false, this, bme.ptjct, callback, state, array);
		}

		/// <summary>
		/// Task counterpart of BeginDownloadInternal. It runs the same checks in the same order and
		/// builds the array inline, keeping the same slot order so both reach bme.ptjct with
		/// identical layouts.
		/// </summary>
		private System.Threading.Tasks.Task DownloadInternalAsync(string remotePath, string localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkProcessingMode, ActionOnExistingFiles existingFileMode, bool supportsTraversalMode, object state = null)
		{
			fxdya(remotePath);
			zxlan(localDirectoryPath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.adwnc.gnmwr(transferMethod, "transferMethod");
			draralor.adwnc.aqgpm(existingFileMode, "existingFileMode");
			draralor.PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			return pnpve<object>(this, bme.ptjct, state, new object[6] { new draralor.ygftc(rrghc(), remotePath, traversalMode, TransferAction.Downloading, supportsTraversalMode), localDirectoryPath, transferMethod, moveMode, linkProcessingMode, existingFileMode });
		}

		/// <summary>
		/// Uses bme.ptjct, the value shared by every download starter in this file, so it ends
		/// path-based and FileSet-based downloads alike.
		/// </summary>
		internal void EndDownload(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "Download", new Enum[1] { bme.ptjct });
		}

		internal IAsyncResult BeginCreateDirectory(string remotePath, AsyncCallback callback, object state)
		{
			// Only the remote path is checked; it becomes the single slot of the array.
			fxdya(remotePath);
			return rxspb(false, this, bme.gemvc, callback, state, new object[1] { remotePath });
		}

		public System.Threading.Tasks.Task<string> CreateDirectoryAsync(string remotePath, object state = null)
		{
			fxdya(remotePath);
			return pnpve<string>(this, bme.gemvc, state, new object[1] { remotePath });
		}

		internal string EndCreateDirectory(IAsyncResult asyncResult)
		{
			// The result object is cast to string, so a null result comes back as null.
			return (string)mxaja(asyncResult, this, "CreateDirectory", new Enum[1] { bme.gemvc });
		}

		internal IAsyncResult BeginLogin(string userName, string password, string account, AsyncCallback callback, object state)
		{
			// No argument checks run here; user name, password and account go into the array in
			// that order.
			return rxspb(false, this, bme.bbxng, callback, state, new object[3] { userName, password, account });
		}

		public System.Threading.Tasks.Task<string> LoginAsync(string userName, string password, string account, object state = null)
		{
			return pnpve<string>(this, bme.bbxng, state, new object[3] { userName, password, account });
		}

		internal IAsyncResult BeginLogin(string userName, string password, AsyncCallback callback, object state)
		{
			// The two-argument overload passes null for the account and delegates to the
			// three-argument version, keeping one array layout.
			return BeginLogin(userName, password, null, callback, state);
		}

		public System.Threading.Tasks.Task<string> LoginAsync(string userName, string password, object state = null)
		{
			// Task form of the same null-account shortcut.
			return LoginAsync(userName, password, null, state);
		}

		internal string EndLogin(IAsyncResult asyncResult)
		{
			return (string)mxaja(asyncResult, this, "Login", new Enum[1] { bme.bbxng });
		}

		[System.ComponentModel.Browsable(false)]
		[System.Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal IAsyncResult BeginReinitialize(AsyncCallback callback, object state)
		{
			// Deprecated with a compile-time error; it queues bme.ryvyz with an empty argument
			// array.
			return rxspb(false, this, bme.ryvyz, callback, state, new object[0]);
		}

		[System.Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal void EndReinitialize(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "Reinitialize", new Enum[1] { bme.ryvyz });
		}

		internal IAsyncResult BeginSetFileDateTime(string remotePath, DateTime newDateTime, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			// Slot 2 is always false from these public paths, alongside the path and the new date
			// and time.
			return rxspb(false, this, bme.uavmk, callback, state, new object[3] { remotePath, newDateTime, false });
		}

		public System.Threading.Tasks.Task SetFileDateTimeAsync(string remotePath, DateTime newDateTime, object state = null)
		{
			fxdya(remotePath);
			// Task twin with the same three slots, including the fixed false.
			return pnpve<object>(this, bme.uavmk, state, new object[3] { remotePath, newDateTime, false });
		}

		internal void EndSetFileDateTime(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "SetFileDateTime", new Enum[1] { bme.uavmk });
		}

		internal IAsyncResult BeginGetFileLength(string remotePath, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			return rxspb(false, this, bme.zdhgs, callback, state, new object[1] { remotePath });
		}

		public System.Threading.Tasks.Task<long> GetFileLengthAsync(string remotePath, object state = null)
		{
			fxdya(remotePath);
			return pnpve<long>(this, bme.zdhgs, state, new object[1] { remotePath });
		}

		internal long EndGetFileLength(IAsyncResult asyncResult)
		{
			// The result is unboxed to long, so a result object that is not a boxed long would
			// throw InvalidCastException.
			return (long)mxaja(asyncResult, this, "GetFileLength", new Enum[1] { bme.zdhgs });
		}

		internal IAsyncResult BeginFileExists(string remotePath, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			// Checks the path, then queues bme.lxszf with the path as the only slot.
			return rxspb(false, this, bme.lxszf, callback, state, new object[1] { remotePath });
		}

		public System.Threading.Tasks.Task<bool> FileExistsAsync(string remotePath, object state = null)
		{
			fxdya(remotePath);
			return pnpve<bool>(this, bme.lxszf, state, new object[1] { remotePath });
		}

		internal bool EndFileExists(IAsyncResult asyncResult)
		{
			// Unboxed to bool in the same way as the file length result.
			return (bool)mxaja(asyncResult, this, "FileExists", new Enum[1] { bme.lxszf });
		}

		internal IAsyncResult BeginDirectoryExists(string remotePath, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			return rxspb(false, this, bme.tvjcb, callback, state, new object[1] { remotePath });
		}

		public System.Threading.Tasks.Task<bool> DirectoryExistsAsync(string remotePath, object state = null)
		{
			fxdya(remotePath);
			return pnpve<bool>(this, bme.tvjcb, state, new object[1] { remotePath });
		}

		internal bool EndDirectoryExists(IAsyncResult asyncResult)
		{
			// Same unboxing to bool as FileExists, under bme.tvjcb.
			return (bool)mxaja(asyncResult, this, "DirectoryExists", new Enum[1] { bme.tvjcb });
		}

		internal IAsyncResult BeginSendCommand(string command, AsyncCallback callback, object state)
		{
			// Rejects null with ArgumentNullException and an empty string with ArgumentException.
			// A whitespace-only command passes both checks.
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (command.Length == 0)
			{
				throw new ArgumentException("Command has zero length.", "command");
			}
			return rxspb(false, this, bme.wttgd, callback, state, new object[1] { command });
		}

		public System.Threading.Tasks.Task SendCommandAsync(string command, object state = null)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (command.Length == 0)
			{
				throw new ArgumentException("Command has zero length.", "command");
			}
			// Same two checks as the Begin form before queuing bme.wttgd.
			return pnpve<object>(this, bme.wttgd, state, new object[1] { command });
		}

		internal void EndSendCommand(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "SendCommand", new Enum[1] { bme.wttgd });
		}

		internal IAsyncResult BeginReadResponse(AsyncCallback callback, object state)
		{
			// Takes no arguments and queues bme.zesrc with an empty array.
			return rxspb(false, this, bme.zesrc, callback, state, new object[0]);
		}

		public System.Threading.Tasks.Task<FtpResponse> ReadResponseAsync(object state = null)
		{
			return pnpve<FtpResponse>(this, bme.zesrc, state, new object[0]);
		}

		internal FtpResponse EndReadResponse(IAsyncResult asyncResult)
		{
			// The result object is cast to FtpResponse.
			return (FtpResponse)mxaja(asyncResult, this, "ReadResponse", new Enum[1] { bme.zesrc });
		}

		internal IAsyncResult BeginPutUniqueFile(Stream sourceStream, AsyncCallback callback, object state)
		{
			// Runs wccep on the stream with offset 0 before building the array.
			wccep(sourceStream, 0L);
			// Slot 0 is STOU, the FTP command that asks the server to store the data under a name
			// it chooses. The operation is given as a raw cast (bme)8 rather than a named member.
			// The last slot is computed by hsrxj on the caller's thread.
			return rxspb(false, this, (bme)8, callback, state, new object[6] { "STOU", null, sourceStream, 0L, -1L, hsrxj(TransferAction.Uploading, null, sourceStream) });
		}

		public System.Threading.Tasks.Task<string> PutUniqueFileAsync(Stream sourceStream, object state = null)
		{
			wccep(sourceStream, 0L);
			// Unlike the Begin path, which unwraps bmd in EndPutUniqueFile, this call names both
			// string and bmd and passes a delegate made from gurjd. The delegate is cached in
			// teqbr on first use, so later calls reuse the same instance.
			return yrqjk<string, bmd>(this, (bme)8, teqbr ?? (teqbr = gurjd), state, new object[6] { "STOU", null, sourceStream, 0L, -1L, hsrxj(TransferAction.Uploading, null, sourceStream) });
		}

		internal IAsyncResult BeginPutUniqueFile(string localPath, AsyncCallback callback, object state)
		{
			uktdo(localPath, 0L, 0L);
			// The local-path form has seven slots rather than six: an extra 0L follows the path,
			// and rqalx replaces hsrxj for the last slot.
			return rxspb(false, this, (bme)7, callback, state, new object[7] { "STOU", null, localPath, 0L, 0L, -1L, rqalx(TransferAction.Uploading, null, localPath) });
		}

		public System.Threading.Tasks.Task<string> PutUniqueFileAsync(string localPath, object state = null)
		{
			uktdo(localPath, 0L, 0L);
			// Same caching pattern as the stream overload, using sexnr and fyhks.
			return yrqjk<string, bmd>(this, (bme)7, sexnr ?? (sexnr = fyhks), state, new object[7] { "STOU", null, localPath, 0L, 0L, -1L, rqalx(TransferAction.Uploading, null, localPath) });
		}

		internal string EndPutUniqueFile(IAsyncResult asyncResult)
		{
			// Passes two bme values to mxaja, then casts the result to bmd and returns its yxehp
			// field as the string result.
			return ((bmd)mxaja(asyncResult, this, "PutUniqueFile", new Enum[2] { bme.uqusn, bme.gxwgy })).yxehp;
		}

		internal IAsyncResult BeginKeepAlive(AsyncCallback callback, object state)
		{
			// No arguments; queues bme.oyxsu with an empty array.
			return rxspb(false, this, bme.oyxsu, callback, state, new object[0]);
		}

		public System.Threading.Tasks.Task KeepAliveAsync(object state = null)
		{
			return pnpve<object>(this, bme.oyxsu, state, new object[0]);
		}

		internal void EndKeepAlive(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "KeepAlive", new Enum[1] { bme.oyxsu });
		}

		internal IAsyncResult BeginGetNameList(string nameListArguments, AsyncCallback callback, object state)
		{
			// The arguments string is passed through without checks, so null is allowed. Slot 1
			// fixes the listing type to NameList.
			return rxspb(false, this, bme.wkrgu, callback, state, new object[2] { nameListArguments, FtpListingType.NameList });
		}

		public System.Threading.Tasks.Task<string[]> GetNameListAsync(string arguments, object state = null)
		{
			return pnpve<string[]>(this, bme.wkrgu, state, new object[2] { arguments, FtpListingType.NameList });
		}

		internal IAsyncResult BeginGetNameList(AsyncCallback callback, object state)
		{
			// Same as the overload above, with null placed in the arguments slot.
			return rxspb(false, this, bme.wkrgu, callback, state, new object[2] { null, FtpListingType.NameList });
		}

		public System.Threading.Tasks.Task<string[]> GetNameListAsync(object state = null)
		{
			return pnpve<string[]>(this, bme.wkrgu, state, new object[2] { null, FtpListingType.NameList });
		}

		internal string[] EndGetNameList(IAsyncResult asyncResult)
		{
			// Cast to string[] from the object returned by mxaja.
			return (string[])mxaja(asyncResult, this, "GetNameList", new Enum[1] { bme.wkrgu });
		}

		internal IAsyncResult BeginGetSystemName(AsyncCallback callback, object state)
		{
			return rxspb(false, this, bme.cwfcr, callback, state, new object[0]);
		}

		public System.Threading.Tasks.Task<string> GetSystemNameAsync(object state = null)
		{
			return pnpve<string>(this, bme.cwfcr, state, new object[0]);
		}

		internal string EndGetSystemName(IAsyncResult asyncResult)
		{
			return (string)mxaja(asyncResult, this, "GetSystemName", new Enum[1] { bme.cwfcr });
		}

		internal IAsyncResult BeginSite(string siteCommand, AsyncCallback callback, object state)
		{
			// Applies the same null and empty checks as SendCommand, then queues bme.eixim with
			// the command text.
			if (siteCommand == null)
			{
				throw new ArgumentNullException("command");
			}
			if (siteCommand.Length == 0)
			{
				throw new ArgumentException("Command has zero length.", "command");
			}
			return rxspb(false, this, bme.eixim, callback, state, new object[1] { siteCommand });
		}

		public System.Threading.Tasks.Task<string> SiteAsync(string command, object state = null)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (command.Length == 0)
			{
				throw new ArgumentException("Command has zero length.", "command");
			}
			return pnpve<string>(this, bme.eixim, state, new object[1] { command });
		}

		internal string EndSite(IAsyncResult asyncResult)
		{
			return (string)mxaja(asyncResult, this, "Site", new Enum[1] { bme.eixim });
		}

		internal IAsyncResult BeginDeleteFile(string remotePath, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			// ueats(remotePath) is evaluated on the caller's thread before queuing and stored in
			// slot 1 beside the path.
			return rxspb(false, this, bme.votwj, callback, state, new object[2] { remotePath, ueats(remotePath) });
		}

		public System.Threading.Tasks.Task DeleteFileAsync(string remotePath, object state = null)
		{
			fxdya(remotePath);
			return pnpve<object>(this, bme.votwj, state, new object[2] { remotePath, ueats(remotePath) });
		}

		internal void EndDeleteFile(IAsyncResult asyncResult)
		{
			mxaja(asyncResult, this, "DeleteFile", new Enum[1] { bme.votwj });
		}

		/// <summary>
		/// Unlike the path-based download, this method checks the path, the traversal mode and
		/// PathValidator before logging, so only accepted arguments reach the log.
		/// </summary>
		internal IAsyncResult BeginDelete(string remotePath, TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			fxdya(remotePath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", new object[2] { remotePath, traversalMode });
			// The single slot wraps the path in ygftc marked as Deleting, with the traversal flag
			// false, under the raw operation value (bme)37.
			return rxspb(false, this, (bme)37, callback, state, new object[1] { new draralor.ygftc(rrghc(), remotePath, traversalMode, TransferAction.Deleting, false) });
		}

		public System.Threading.Tasks.Task DeleteAsync(string remotePath, TraversalMode traversalMode, object state = null)
		{
			fxdya(remotePath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", new object[2] { remotePath, traversalMode });
			// Task twin with identical checks, log and single-slot array under (bme)37.
			return pnpve<object>(this, (bme)37, state, new object[1] { new draralor.ygftc(rrghc(), remotePath, traversalMode, TransferAction.Deleting, false) });
		}
	}
}
