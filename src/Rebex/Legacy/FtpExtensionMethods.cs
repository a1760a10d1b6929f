/*
 * Exposes the asynchronous Begin/End (APM) operations of Rebex.Net.Ftp as static extension
 * methods, so outside code can start an FTP operation, keep the IAsyncResult it gets back, and
 * later pass that IAsyncResult to the matching End method to collect the result. Every method is a
 * single statement that passes its arguments through unchanged and in the same order. Most of them
 * call the same-named member on the Ftp instance, while the regions from Delete onward mostly call
 * members with a Core suffix. Nothing is stored here: all operation state lives in the Ftp object
 * and in the IAsyncResult it returns. The local checksum methods are not extensions; they call
 * static members of Ftp.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Rebex.Legacy
{
	/// <summary>
	/// Provides internal access to FTP APM (Begin*/End*) methods and other internally hidden members.
	/// </summary>
	public static class FtpExtensionMethods
	{
		#region Begin/EndGetDownloadStream

		/// <summary>
		/// C# binds instance.BeginGetDownloadStream to an accessible instance member of Ftp before
		/// it considers extension methods, so this forwards to Ftp's own member rather than to
		/// itself; if that member is renamed or its signature changes, the call binds back to this
		/// extension. A null instance does not fail at the extension call itself but with a
		/// NullReferenceException on this first dereference. The origin and offset are passed on
		/// without any check, so range handling is whatever Ftp does.
		/// </summary>
		public static IAsyncResult BeginGetDownloadStream(this Rebex.Net.Ftp instance, string remotePath, SeekOrigin origin, Int64 offset, AsyncCallback callback, Object state)
		{
			return instance.BeginGetDownloadStream(
	remotePath,
	origin,
	offset,
	callback,
	state
);
		}

		/// <summary>
		/// Give it the IAsyncResult returned by BeginGetDownloadStream on this same Ftp instance.
		/// The Stream comes straight from Ftp; this wrapper neither wraps nor disposes it.
		/// </summary>
		public static Stream EndGetDownloadStream(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetDownloadStream(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetUploadStream

		/// <summary>
		/// Takes the same SeekOrigin and Int64 offset pair as the download variant, and like it
		/// passes them on unvalidated; the result is collected with EndGetUploadStream.
		/// </summary>
		public static IAsyncResult BeginGetUploadStream(this Rebex.Net.Ftp instance, string remotePath, SeekOrigin origin, Int64 offset, AsyncCallback callback, Object state)
		{
			return instance.BeginGetUploadStream(
	remotePath,
	origin,
	offset,
	callback,
	state
);
		}
		
		public static Stream EndGetUploadStream(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetUploadStream(
	asyncResult
);
		}

		#endregion

		#region Begin/EndConnect

		/// <summary>
		/// None of the BeginConnect overloads fills in a missing port or SslMode. Each one calls
		/// the Ftp overload with the same parameter list, so any defaults come from Ftp.
		/// </summary>
		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, AsyncCallback callback, Object state)
		{
			return instance.BeginConnect(
	serverName,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, int serverPort, AsyncCallback callback, Object state)
		{
			return instance.BeginConnect(
	serverName,
	serverPort,
	callback,
	state
);
		}

		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, int serverPort, Rebex.Net.SslMode security, AsyncCallback callback, Object state)
		{
			return instance.BeginConnect(
	serverName,
	serverPort,
	security,
	callback,
	state
);
		}

		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, Rebex.Net.SslMode security, AsyncCallback callback, Object state)
		{
			return instance.BeginConnect(
	serverName,
	security,
	callback,
	state
);
		}

		/// <summary>
		/// Obsolete with error set to true makes every call to this overload a compile error.
		/// EditorBrowsable(Never) and Browsable(false) hide it from IntelliSense and designers, so
		/// it exists only for source that references it by signature.
		/// </summary>
		[Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings object instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, int serverPort, Net.TlsParameters parameters, Net.FtpSecurity security, AsyncCallback callback, Object state)
		{
			return instance.BeginConnect(
	serverName,
	serverPort,
	parameters,
	security,
	callback,
	state
);
		}

		/// <summary>
		/// One EndConnect serves all five BeginConnect overloads; it returns the String produced by
		/// Ftp unchanged.
		/// </summary>
		public static String EndConnect(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndConnect(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDisconnect
		/// <summary>
		/// Disconnect follows the same pattern, and EndDisconnect returns Ftp's string unchanged.
		/// </summary>
		public static IAsyncResult BeginDisconnect(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginDisconnect(
	callback,
	state
);
		}
		
		public static string EndDisconnect(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndDisconnect(
	asyncResult
);
		}
		#endregion

		#region Begin/EndSecure

		/// <summary>
		/// Compiling a call to this TlsParameters/FtpSecureUpgradeType overload is an error, so the
		/// parameterless BeginSecure below is the only usable way to start securing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		[Obsolete("This overload of the Secure method has been deprecated and will be removed. Please use another variant and specify parameters using Settings object instead.", true)]
		public static IAsyncResult BeginSecure(this Rebex.Net.Ftp instance, Net.TlsParameters parameters, Rebex.Net.FtpSecureUpgradeType type, AsyncCallback callback, Object state)
		{
			return instance.BeginSecure(
	parameters,
	type,
	callback,
	state
);
		}

		public static IAsyncResult BeginSecure(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginSecure(
	callback,
	state
);
		}

		/// <summary>
		/// Returns nothing; its only job is to finish the operation started by BeginSecure on this
		/// instance.
		/// </summary>
		public static void EndSecure(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndSecure(
	asyncResult
);
		}

		#endregion

		#region Begin/EndCopyToAnotherServer

		/// <summary>
		/// Two Ftp objects take part: this instance is the source, and destinationServer is passed
		/// through as is. EndCopyToAnotherServer must be called on this source instance, not on the
		/// destination.
		/// </summary>
		public static IAsyncResult BeginCopyToAnotherServer(this Rebex.Net.Ftp instance, Rebex.Net.Ftp destinationServer, string sourcePath, string destinationPath, AsyncCallback callback, Object state)
		{
			return instance.BeginCopyToAnotherServer(
	destinationServer,
	sourcePath,
	destinationPath,
	callback,
	state
);
		}

		public static void EndCopyToAnotherServer(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndCopyToAnotherServer(
	asyncResult
);
		}

		#endregion

		#region Begin/EndClearCommandChannel

		/// <summary>
		/// BeginClearCommandChannel and EndClearCommandChannel take no operation arguments beyond
		/// the APM callback and state.
		/// </summary>
		public static IAsyncResult BeginClearCommandChannel(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginClearCommandChannel(
	callback,
	state
);
		}

		public static void EndClearCommandChannel(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndClearCommandChannel(
	asyncResult
);
		}

		#endregion

		#region Begin/EndRename

		/// <summary>
		/// Both paths go to Ftp untouched, without normalisation or null checks.
		/// </summary>
		public static IAsyncResult BeginRename(this Rebex.Net.Ftp instance, string fromPath, string toPath, AsyncCallback callback, Object state)
		{
			return instance.BeginRename(
	fromPath,
	toPath,
	callback,
	state
);
		}

		public static void EndRename(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndRename(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetRawList

		/// <summary>
		/// This is the only GetRawList overload that takes an FtpListingType; the other two leave
		/// the listing type to Ftp.
		/// </summary>
		public static IAsyncResult BeginGetRawList(this Rebex.Net.Ftp instance, string arguments, Rebex.Net.FtpListingType listingType, AsyncCallback callback, object state)
		{
			return instance.BeginGetRawList(
	arguments, 
	listingType,
	callback,
	state
);
		}

		public static IAsyncResult BeginGetRawList(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginGetRawList(
	callback,
	state
);
		}

		public static IAsyncResult BeginGetRawList(this Rebex.Net.Ftp instance, string arguments, AsyncCallback callback, Object state)
		{
			return instance.BeginGetRawList(
	arguments,
	callback,
	state
);
		}

		/// <summary>
		/// Ends any of the three GetRawList overloads and returns Ftp's String[] as is.
		/// </summary>
		public static String[] EndGetRawList(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetRawList(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetList

		/// <summary>
		/// Like GetRawList, this has overloads with and without an arguments string, but EndGetList
		/// returns a parsed FtpItemCollection rather than raw lines.
		/// </summary>
		public static IAsyncResult BeginGetList(this Rebex.Net.Ftp instance, string arguments, AsyncCallback callback, Object state)
		{
			return instance.BeginGetList(
	arguments,
	callback,
	state
);
		}

		public static IAsyncResult BeginGetList(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginGetList(
	callback,
	state
);
		}

		public static Rebex.Net.FtpItemCollection EndGetList(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetList(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetItems
		/// <summary>
		/// Items are chosen either by a path plus TraversalMode or by a FileSet, and EndGetItems
		/// ends both overloads.
		/// </summary>
		public static IAsyncResult BeginGetItems(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.TraversalMode traversalMode, AsyncCallback callback, Object state)
		{
			return instance.BeginGetItems(
	remotePath,
	traversalMode,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetItems(this Rebex.Net.Ftp instance, Rebex.IO.FileSet set, AsyncCallback callback, Object state)
		{
			return instance.BeginGetItems(
	set,
	callback,
	state
);
		}
		
		public static Rebex.Net.FtpItemCollection EndGetItems(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetItems(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetFile

		/// <summary>
		/// The Stream overloads write into a caller-supplied outputStream, which stays the caller's
		/// to open and close; the string overloads name a local file instead.
		/// </summary>
		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, Stream outputStream, Int64 remoteOffset, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFile(
	remotePath,
	outputStream,
	remoteOffset,
	callback,
	state
);
		}
		
		/// <summary>
		/// The order here is remoteOffset then localOffset, the reverse of the path-based
		/// BeginPutFile below. Both are Int64, so a swapped pair still compiles.
		/// </summary>
		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, string localPath, Int64 remoteOffset, Int64 localOffset, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFile(
	remotePath,
	localPath,
	remoteOffset,
	localOffset,
	callback,
	state
);
		}

		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, Stream outputStream, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFile(
	remotePath,
	outputStream,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, string localPath, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFile(
	remotePath,
	localPath,
	callback,
	state
);
		}
		
		/// <summary>
		/// Ends all four GetFile overloads and returns the Int64 value from Ftp.
		/// </summary>
		public static Int64 EndGetFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetFile(
	asyncResult
);
		}

		#endregion

		#region Begin/EndPutFiles

		/// <summary>
		/// PutFiles still compiles into the assembly but cannot be called from new code because of
		/// the error flag; its message points to Upload.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		public static IAsyncResult BeginPutFiles(this Rebex.Net.Ftp instance, string localPath, string remoteDirectoryPath, Rebex.Net.FtpBatchTransferOptions transferOptions, Rebex.Net.FtpActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.BeginPutFiles(
	localPath,
	remoteDirectoryPath,
	transferOptions,
	existingFileMode,
	callback,
	state
);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static void EndPutFiles(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndPutFiles(
	asyncResult
);
		}

		#endregion

		#region Begin/EndUpload

		/// <summary>
		/// The path overload takes a TraversalMode. The FileSet overload below has none, because
		/// the set itself decides which files are included.
		/// </summary>
		public static IAsyncResult BeginUpload(this Rebex.Net.Ftp instance, string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.BeginUpload(
	localPath,
	remoteDirectoryPath,
	traversalMode,
	transferMethod,
	existingFileMode,
	callback,
	state
);
		}

		public static IAsyncResult BeginUpload(this Rebex.Net.Ftp instance, Rebex.IO.FileSet set, string remoteDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.BeginUpload(
	set,
	remoteDirectoryPath,
	transferMethod,
	existingFileMode,
	callback,
	state
);
		}

		/// <summary>
		/// One EndUpload completes both BeginUpload overloads.
		/// </summary>
		public static void EndUpload(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndUpload(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetFiles

		/// <summary>
		/// GetFiles, like PutFiles, is blocked at compile time and points to Download; both take
		/// the Net-namespace option types rather than the Rebex.IO ones used by Upload and
		/// Download.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static IAsyncResult BeginGetFiles(this Rebex.Net.Ftp instance, string remotePath, string localDirectoryPath, Rebex.Net.FtpBatchTransferOptions transferOptions, Rebex.Net.FtpActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFiles(
	remotePath,
	localDirectoryPath,
	transferOptions,
	existingFileMode,
	callback,
	state
);
		}


		[Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void EndGetFiles(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndGetFiles(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDownload

		/// <summary>
		/// Mirrors BeginUpload with local and remote roles swapped: path plus TraversalMode here,
		/// FileSet in the overload below.
		/// </summary>
		public static IAsyncResult BeginDownload(this Rebex.Net.Ftp instance, string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.BeginDownload(
	remotePath,
	localDirectoryPath,
	traversalMode,
	transferMethod,
	existingFileMode,
	callback,
	state
);
		}

		public static IAsyncResult BeginDownload(this Rebex.Net.Ftp instance, Rebex.IO.FileSet set, string localDirectoryPath, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.BeginDownload(
	set,
	localDirectoryPath,
	transferMethod,
	existingFileMode,
	callback,
	state
);
		}

		public static void EndDownload(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndDownload(
	asyncResult
);
		}

		#endregion

		#region Begin/EndCreateDirectory

		/// <summary>
		/// EndCreateDirectory returns a string from Ftp, passed on unchanged.
		/// </summary>
		public static IAsyncResult BeginCreateDirectory(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginCreateDirectory(
	remotePath,
	callback,
	state
);
		}
		
		public static string EndCreateDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndCreateDirectory(
	asyncResult
);
		}

		#endregion

		#region Begin/EndLogin

		/// <summary>
		/// This three-string overload adds an account argument; the two-string one below leaves it
		/// to Ftp. Both end with EndLogin.
		/// </summary>
		public static IAsyncResult BeginLogin(this Rebex.Net.Ftp instance, string userName, string password, string account, AsyncCallback callback, Object state)
		{
			return instance.BeginLogin(
	userName,
	password,
	account,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginLogin(this Rebex.Net.Ftp instance, string userName, string password, AsyncCallback callback, Object state)
		{
			return instance.BeginLogin(
	userName,
	password,
	callback,
	state
);
		}
		
		public static string EndLogin(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndLogin(
	asyncResult
);
		}

		#endregion

		#region Begin/EndReinitialize

		/// <summary>
		/// Any call to either Reinitialize member is a compile error; the message directs callers
		/// to disconnect and reconnect instead.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static IAsyncResult BeginReinitialize(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginReinitialize(
	callback,
	state
);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static void EndReinitialize(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndReinitialize(
	asyncResult
);
		}

		#endregion

		#region Begin/EndSetFileDateTime
		
		/// <summary>
		/// The DateTime is forwarded with no Kind or time-zone conversion, so any adjustment
		/// happens in Ftp.
		/// </summary>
		public static IAsyncResult BeginSetFileDateTime(this Rebex.Net.Ftp instance, string remotePath, DateTime newDateTime, AsyncCallback callback, Object state)
		{
			return instance.BeginSetFileDateTime(
	remotePath,
	newDateTime,
	callback,
	state
);
		}

		public static void EndSetFileDateTime(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndSetFileDateTime(
	asyncResult
);
		}

		#endregion
		
		#region Begin/EndGetFileLength

		/// <summary>
		/// EndGetFileLength returns the Int64 length from Ftp.
		/// </summary>
		public static IAsyncResult BeginGetFileLength(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFileLength(
	remotePath,
	callback,
	state
);
		}
		
		public static Int64 EndGetFileLength(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetFileLength(
	asyncResult
);
		}

		#endregion

		#region Begin/EndFileExists

		/// <summary>
		/// FileExists and DirectoryExists are separate pairs, and each End returns the bool from
		/// Ftp.
		/// </summary>
		public static IAsyncResult BeginFileExists(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginFileExists(
	remotePath,
	callback,
	state
);
		}
		
		public static bool EndFileExists(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndFileExists(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDirectoryExists

		public static IAsyncResult BeginDirectoryExists(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginDirectoryExists(
	remotePath,
	callback,
	state
);
		}
		
		public static bool EndDirectoryExists(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndDirectoryExists(
	asyncResult
);
		}

		#endregion

		#region Begin/EndSendCommand

		/// <summary>
		/// EndSendCommand returns nothing; the only member here that returns an FtpResponse is
		/// EndReadResponse.
		/// </summary>
		public static IAsyncResult BeginSendCommand(this Rebex.Net.Ftp instance, string command, AsyncCallback callback, Object state)
		{
			return instance.BeginSendCommand(
	command,
	callback,
	state
);
		}
		
		public static void EndSendCommand(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndSendCommand(
	asyncResult
);
		}


		#endregion

		#region Begin/EndReadResponse

		public static IAsyncResult BeginReadResponse(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginReadResponse(
	callback,
	state
);
		}
		
		/// <summary>
		/// Give it the IAsyncResult from BeginReadResponse on this instance; the FtpResponse is
		/// returned unchanged.
		/// </summary>
		public static Rebex.Net.FtpResponse EndReadResponse(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndReadResponse(
	asyncResult
);
		}

		#endregion

		#region Begin/EndPutUniqueFile

		/// <summary>
		/// Neither PutUniqueFile overload takes a remote path. The name chosen on the server comes
		/// back as the string from EndPutUniqueFile.
		/// </summary>
		public static IAsyncResult BeginPutUniqueFile(this Rebex.Net.Ftp instance, Stream sourceStream, AsyncCallback callback, Object state)
		{
			return instance.BeginPutUniqueFile(
	sourceStream,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginPutUniqueFile(this Rebex.Net.Ftp instance, string localPath, AsyncCallback callback, Object state)
		{
			return instance.BeginPutUniqueFile(
	localPath,
	callback,
	state
);
		}
		
		public static string EndPutUniqueFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndPutUniqueFile(
	asyncResult
);
		}

		#endregion

		#region Begin/EndKeepAlive

		/// <summary>
		/// The KeepAlive pair takes no arguments and returns nothing.
		/// </summary>
		public static IAsyncResult BeginKeepAlive(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginKeepAlive(
	callback,
	state
);
		}
		
		public static void EndKeepAlive(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndKeepAlive(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetNameList

		/// <summary>
		/// NameList has overloads with and without an arguments string, like GetRawList, and
		/// EndGetNameList returns a String[].
		/// </summary>
		public static IAsyncResult BeginGetNameList(this Rebex.Net.Ftp instance, string arguments, AsyncCallback callback, Object state)
		{
			return instance.BeginGetNameList(
	arguments,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetNameList(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginGetNameList(
	callback,
	state
);
		}
		
		public static String[] EndGetNameList(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetNameList(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetSystemName

		/// <summary>
		/// EndGetSystemName returns Ftp's String unchanged.
		/// </summary>
		public static IAsyncResult BeginGetSystemName(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginGetSystemName(
	callback,
	state
);
		}
		
		public static String EndGetSystemName(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetSystemName(
	asyncResult
);
		}

		#endregion

		#region Begin/EndSite

		/// <summary>
		/// The command text is passed on exactly as given, and EndSite returns Ftp's String.
		/// </summary>
		public static IAsyncResult BeginSite(this Rebex.Net.Ftp instance, string command, AsyncCallback callback, Object state)
		{
			return instance.BeginSite(
	command,
	callback,
	state
);
		}
		
		public static String EndSite(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndSite(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDeleteFile

		/// <summary>
		/// DeleteFile takes a single remote path with no TraversalMode, unlike the Delete pair
		/// below.
		/// </summary>
		public static IAsyncResult BeginDeleteFile(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginDeleteFile(
	remotePath,
	callback,
	state
);
		}

		public static void EndDeleteFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndDeleteFile(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDelete

		/// <summary>
		/// This path overload calls Ftp.BeginDelete, while the FileSet overload and EndDelete call
		/// the Core-suffixed members.
		/// </summary>
		public static IAsyncResult BeginDelete(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.TraversalMode traversalMode, AsyncCallback callback, Object state)
		{
			return instance.BeginDelete(
	remotePath,
	traversalMode,
	callback,
	state
);
		}
		
		/// <summary>
		/// This is the first point where a wrapper keeps its public name but calls a Core member.
		/// Callers see the same Begin/End name either way.
		/// </summary>
		public static IAsyncResult BeginDelete(this Rebex.Net.Ftp instance, Rebex.IO.FileSet set, AsyncCallback callback, Object state)
		{
			return instance.BeginDeleteCore(
	set,
	callback,
	state
);
		}
		
		public static void EndDelete(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndDeleteCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndChangeDirectory

		/// <summary>
		/// From here on, ChangeDirectory, RemoveDirectory, GetCurrentDirectory and GetFileDateTime
		/// each forward both halves of their pair to the Core-suffixed members.
		/// </summary>
		public static IAsyncResult BeginChangeDirectory(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginChangeDirectoryCore(
	remotePath,
	callback,
	state
);
		}
		
		public static void EndChangeDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndChangeDirectoryCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndRemoveDirectory

		public static IAsyncResult BeginRemoveDirectory(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginRemoveDirectoryCore(
	remotePath,
	callback,
	state
);
		}
		
		public static void EndRemoveDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.EndRemoveDirectoryCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetCurrentDirectory

		public static IAsyncResult BeginGetCurrentDirectory(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.BeginGetCurrentDirectoryCore(
	callback,
	state
);
		}
		
		public static string EndGetCurrentDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetCurrentDirectoryCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetFileDateTime

		/// <summary>
		/// EndGetFileDateTime returns the DateTime from Ftp with no conversion.
		/// </summary>
		public static IAsyncResult BeginGetFileDateTime(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginGetFileDateTimeCore(
	remotePath,
	callback,
	state
);
		}
		
		public static DateTime EndGetFileDateTime(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetFileDateTimeCore(
	asyncResult
);
		}

		#endregion
		
		#region Begin/EndPutFile

		/// <summary>
		/// All four PutFile overloads go to BeginPutFileCore, and the Core overload is chosen only
		/// by the argument types.
		/// </summary>
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginPutFileCore(
	sourceStream,
	remotePath,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginPutFileCore(
	localPath,
	remotePath,
	callback,
	state
);
		}
		
		
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, Int64 remoteOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.BeginPutFileCore(
	sourceStream,
	remotePath,
	remoteOffset,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// Here the order is localOffset, remoteOffset, length, the reverse of the offsets in
		/// BeginGetFile. All three are Int64, so reordering them compiles without error.
		/// </summary>
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, Int64 localOffset, Int64 remoteOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.BeginPutFileCore(
	localPath,
	remotePath,
	localOffset,
	remoteOffset,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// Ends every PutFile overload and returns the Int64 from EndPutFileCore.
		/// </summary>
		public static Int64 EndPutFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndPutFileCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndAppendFile
		
		/// <summary>
		/// None of the AppendFile overloads has a remoteOffset parameter; only the source side
		/// takes an offset and length.
		/// </summary>
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginAppendFileCore(
	sourceStream,
	remotePath,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginAppendFileCore(
	localPath,
	remotePath,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.BeginAppendFileCore(
	sourceStream,
	remotePath,
	length,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, Int64 localOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.BeginAppendFileCore(
	localPath,
	remotePath,
	localOffset,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// Returns the Int64 from EndAppendFileCore for all four overloads.
		/// </summary>
		public static Int64 EndAppendFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndAppendFileCore(
	asyncResult
);
		}
		
		#endregion

		#region Begin/EndGetRemoteChecksum

		public static IAsyncResult BeginGetRemoteChecksum(this Rebex.Net.Ftp instance, Rebex.Net.FtpChecksumType type, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.BeginGetRemoteChecksumCore(
	type,
	remotePath,
	callback,
	state
);
		}

		/// <summary>
		/// The offset is declared int while count is Int64, so this overload cannot express an
		/// offset above int.MaxValue (2,147,483,647). BeginGetChecksum below takes a long offset.
		/// </summary>
		public static IAsyncResult BeginGetRemoteChecksum(this Rebex.Net.Ftp instance, Rebex.Net.FtpChecksumType type, string remotePath, int offset, Int64 count, AsyncCallback callback, Object state)
		{
			return instance.BeginGetRemoteChecksumCore(
	type,
	remotePath,
	offset,
	count,
	callback,
	state
);
		}
		
		public static string EndGetRemoteChecksum(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetRemoteChecksumCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetChecksum

		/// <summary>
		/// Uses Rebex.IO.ChecksumAlgorithm, where GetRemoteChecksum uses FtpChecksumType.
		/// </summary>
		public static IAsyncResult BeginGetChecksum(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, AsyncCallback callback, Object state)
		{
			return instance.BeginGetChecksumCore(
	remotePath,
	algorithm,
	callback,
	state
);
		}

		public static IAsyncResult BeginGetChecksum(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, long offset, long count, AsyncCallback callback, Object state)
		{
			return instance.BeginGetChecksumCore(
	remotePath,
	algorithm,
	offset,
	count,
	callback,
	state
);
		}

		
		/// <summary>
		/// Returns a Rebex.IO.Checksum object, whereas EndGetRemoteChecksum returns a string.
		/// </summary>
		public static Rebex.IO.Checksum EndGetChecksum(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetChecksumCore(
	asyncResult
);
		}

		#endregion

		#region Begin/EndCalculateLocalChecksum

		/// <summary>
		/// These methods have no this parameter, so they are called as
		/// FtpExtensionMethods.BeginCalculateLocalChecksum and never touch an Ftp instance. They
		/// call static Core members on the Ftp type.
		/// </summary>
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, string localPath, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.BeginCalculateLocalChecksumCore(
	type,
	localPath,
	callback,
	state
);
		}
		
		/// <summary>
		/// localOffset is int here too, capping the offset at int.MaxValue, while length is Int64.
		/// </summary>
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, string localPath, int localOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.BeginCalculateLocalChecksumCore(
	type,
	localPath,
	localOffset,
	length,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, Stream sourceStream, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.BeginCalculateLocalChecksumCore(
	type,
	sourceStream,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, Stream sourceStream, Int64 length, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.BeginCalculateLocalChecksumCore(
	type,
	sourceStream,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// Unlike the Begin overloads, this calls Ftp.EndCalculateLocalChecksum, which has no Core
		/// suffix, and returns its String.
		/// </summary>
		public static String EndCalculateLocalChecksum(IAsyncResult asyncResult)
		{
			return Rebex.Net.Ftp.EndCalculateLocalChecksum(
	asyncResult
);
		}

		#endregion
	}
}
