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
		/// Each method forwards its arguments unchanged and in the same order to one member of Ftp,
		/// and returns that member's result. Because these are extension methods, the compiler
		/// skips them whenever Ftp has an accessible instance method with the same name and
		/// applicable parameters, so adding such a method there reroutes every caller. Pass each
		/// End call the IAsyncResult returned by the matching Begin call on the same instance.
		/// </summary>
		public static IAsyncResult BeginGetDownloadStream(this Rebex.Net.Ftp instance, string remotePath, SeekOrigin origin, Int64 offset, AsyncCallback callback, Object state)
		{
			return instance.qpmwx(
	remotePath,
	origin,
	offset,
	callback,
	state
);
		}

		public static Stream EndGetDownloadStream(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.elkpg(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetUploadStream

		public static IAsyncResult BeginGetUploadStream(this Rebex.Net.Ftp instance, string remotePath, SeekOrigin origin, Int64 offset, AsyncCallback callback, Object state)
		{
			return instance.cciix(
	remotePath,
	origin,
	offset,
	callback,
	state
);
		}
		
		public static Stream EndGetUploadStream(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.huyhh(
	asyncResult
);
		}

		#endregion

		#region Begin/EndConnect

		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, AsyncCallback callback, Object state)
		{
			return instance.rysxz(
	serverName,
	callback,
	state
);
		}
		
		/// <summary>
		/// Keep this int-port overload: a literal 0 converts implicitly to any enum, so without it
		/// BeginConnect(host, 0, callback, state) would bind to the SslMode overload below.
		/// </summary>
		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, int serverPort, AsyncCallback callback, Object state)
		{
			return instance.vkgpr(
	serverName,
	serverPort,
	callback,
	state
);
		}

		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, int serverPort, Rebex.Net.SslMode security, AsyncCallback callback, Object state)
		{
			return instance.imtmd(
	serverName,
	serverPort,
	security,
	callback,
	state
);
		}

		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, Rebex.Net.SslMode security, AsyncCallback callback, Object state)
		{
			return instance.gcwvp(
	serverName,
	security,
	callback,
	state
);
		}

		/// <summary>
		/// Obsolete with error set to true makes every call site fail to compile, while this body
		/// itself still builds. EditorBrowsable and Browsable only hide the member from the editor
		/// and designers.
		/// </summary>
		[Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings object instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public static IAsyncResult BeginConnect(this Rebex.Net.Ftp instance, string serverName, int serverPort, Net.TlsParameters parameters, Net.FtpSecurity security, AsyncCallback callback, Object state)
		{
			return instance.edutf(
	serverName,
	serverPort,
	parameters,
	security,
	callback,
	state
);
		}

		public static String EndConnect(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.wiimc(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDisconnect
		public static IAsyncResult BeginDisconnect(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.qivfq(
	callback,
	state
);
		}
		
		public static string EndDisconnect(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.eydrc(
	asyncResult
);
		}
		#endregion

		#region Begin/EndSecure

		/// <summary>
		/// Same compile-time block as the obsolete BeginConnect overload. EndSecure stays callable
		/// because the supported BeginSecure overload below also uses it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		[Obsolete("This overload of the Secure method has been deprecated and will be removed. Please use another variant and specify parameters using Settings object instead.", true)]
		public static IAsyncResult BeginSecure(this Rebex.Net.Ftp instance, Net.TlsParameters parameters, Rebex.Net.FtpSecureUpgradeType type, AsyncCallback callback, Object state)
		{
			return instance.ndzsd(
	parameters,
	type,
	callback,
	state
);
		}

		public static IAsyncResult BeginSecure(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.nctnw(
	callback,
	state
);
		}

		public static void EndSecure(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.uegzk(
	asyncResult
);
		}

		#endregion

		#region Begin/EndCopyToAnotherServer

		public static IAsyncResult BeginCopyToAnotherServer(this Rebex.Net.Ftp instance, Rebex.Net.Ftp destinationServer, string sourcePath, string destinationPath, AsyncCallback callback, Object state)
		{
			return instance.vlqky(
	destinationServer,
	sourcePath,
	destinationPath,
	callback,
	state
);
		}

		public static void EndCopyToAnotherServer(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.oyxto(
	asyncResult
);
		}

		#endregion

		#region Begin/EndClearCommandChannel

		public static IAsyncResult BeginClearCommandChannel(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.rmhbd(
	callback,
	state
);
		}

		public static void EndClearCommandChannel(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.lcvuh(
	asyncResult
);
		}

		#endregion

		#region Begin/EndRename

		public static IAsyncResult BeginRename(this Rebex.Net.Ftp instance, string fromPath, string toPath, AsyncCallback callback, Object state)
		{
			return instance.rzjvd(
	fromPath,
	toPath,
	callback,
	state
);
		}

		public static void EndRename(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.ehedp(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetRawList

		/// <summary>
		/// The three BeginGetRawList overloads all complete through EndGetRawList.
		/// </summary>
		public static IAsyncResult BeginGetRawList(this Rebex.Net.Ftp instance, string arguments, Rebex.Net.FtpListingType listingType, AsyncCallback callback, object state)
		{
			return instance.zzwpa(
	arguments, 
	listingType,
	callback,
	state
);
		}

		public static IAsyncResult BeginGetRawList(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.kqfff(
	callback,
	state
);
		}

		public static IAsyncResult BeginGetRawList(this Rebex.Net.Ftp instance, string arguments, AsyncCallback callback, Object state)
		{
			return instance.nburd(
	arguments,
	callback,
	state
);
		}

		public static String[] EndGetRawList(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.lrjpg(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetList

		public static IAsyncResult BeginGetList(this Rebex.Net.Ftp instance, string arguments, AsyncCallback callback, Object state)
		{
			return instance.wbuhu(
	arguments,
	callback,
	state
);
		}

		public static IAsyncResult BeginGetList(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.guteo(
	callback,
	state
);
		}

		public static Rebex.Net.FtpItemCollection EndGetList(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.rpsau(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetItems
		public static IAsyncResult BeginGetItems(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.TraversalMode traversalMode, AsyncCallback callback, Object state)
		{
			return instance.yguxw(
	remotePath,
	traversalMode,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetItems(this Rebex.Net.Ftp instance, Rebex.IO.FileSet set, AsyncCallback callback, Object state)
		{
			return instance.btdqq(
	set,
	callback,
	state
);
		}
		
		public static Rebex.Net.FtpItemCollection EndGetItems(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.cnnad(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetFile

		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, Stream outputStream, Int64 remoteOffset, AsyncCallback callback, Object state)
		{
			return instance.hqhjd(
	remotePath,
	outputStream,
	remoteOffset,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, string localPath, Int64 remoteOffset, Int64 localOffset, AsyncCallback callback, Object state)
		{
			return instance.htogp(
	remotePath,
	localPath,
	remoteOffset,
	localOffset,
	callback,
	state
);
		}

		/// <summary>
		/// A bare null second argument matches both this Stream overload and the string overload
		/// below, so such a call fails to compile as ambiguous. Cast the null to pick one.
		/// </summary>
		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, Stream outputStream, AsyncCallback callback, Object state)
		{
			return instance.qwbrn(
	remotePath,
	outputStream,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetFile(this Rebex.Net.Ftp instance, string remotePath, string localPath, AsyncCallback callback, Object state)
		{
			return instance.xjtwe(
	remotePath,
	localPath,
	callback,
	state
);
		}
		
		public static Int64 EndGetFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.fxlse(
	asyncResult
);
		}

		#endregion

		#region Begin/EndPutFiles

		/// <summary>
		/// Begin and End carry the same Obsolete error, so neither half of the pair remains
		/// callable alone. Keep their attributes in step.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		public static IAsyncResult BeginPutFiles(this Rebex.Net.Ftp instance, string localPath, string remoteDirectoryPath, Rebex.Net.FtpBatchTransferOptions transferOptions, Rebex.Net.FtpActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.dxerr(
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
			instance.thtbg(
	asyncResult
);
		}

		#endregion

		#region Begin/EndUpload

		public static IAsyncResult BeginUpload(this Rebex.Net.Ftp instance, string localPath, string remoteDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.bhiwn(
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
			return instance.esnhf(
	set,
	remoteDirectoryPath,
	transferMethod,
	existingFileMode,
	callback,
	state
);
		}

		public static void EndUpload(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.kfpea(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetFiles

		/// <summary>
		/// Blocked at compile time together with EndGetFiles. Keep both attributes in step.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static IAsyncResult BeginGetFiles(this Rebex.Net.Ftp instance, string remotePath, string localDirectoryPath, Rebex.Net.FtpBatchTransferOptions transferOptions, Rebex.Net.FtpActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.jpxpw(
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
			instance.jdakm(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDownload

		public static IAsyncResult BeginDownload(this Rebex.Net.Ftp instance, string remotePath, string localDirectoryPath, Rebex.IO.TraversalMode traversalMode, Rebex.IO.TransferMethod transferMethod, Rebex.IO.ActionOnExistingFiles existingFileMode, AsyncCallback callback, Object state)
		{
			return instance.qbxia(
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
			return instance.mjdna(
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
			instance.wsdwd(
	asyncResult
);
		}

		#endregion

		#region Begin/EndCreateDirectory

		public static IAsyncResult BeginCreateDirectory(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.pvylw(
	remotePath,
	callback,
	state
);
		}
		
		public static string EndCreateDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.brbqb(
	asyncResult
);
		}

		#endregion

		#region Begin/EndLogin

		public static IAsyncResult BeginLogin(this Rebex.Net.Ftp instance, string userName, string password, string account, AsyncCallback callback, Object state)
		{
			return instance.rvivl(
	userName,
	password,
	account,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginLogin(this Rebex.Net.Ftp instance, string userName, string password, AsyncCallback callback, Object state)
		{
			return instance.abceo(
	userName,
	password,
	callback,
	state
);
		}
		
		public static string EndLogin(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.yoyrv(
	asyncResult
);
		}

		#endregion

		#region Begin/EndReinitialize

		/// <summary>
		/// Blocked at compile time together with EndReinitialize. Keep both attributes in step.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static IAsyncResult BeginReinitialize(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.tfxpp(
	callback,
	state
);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public static void EndReinitialize(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.yxafk(
	asyncResult
);
		}

		#endregion

		#region Begin/EndSetFileDateTime
		
		public static IAsyncResult BeginSetFileDateTime(this Rebex.Net.Ftp instance, string remotePath, DateTime newDateTime, AsyncCallback callback, Object state)
		{
			return instance.rlrqy(
	remotePath,
	newDateTime,
	callback,
	state
);
		}

		public static void EndSetFileDateTime(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.ujjxg(
	asyncResult
);
		}

		#endregion
		
		#region Begin/EndGetFileLength

		public static IAsyncResult BeginGetFileLength(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.eicrv(
	remotePath,
	callback,
	state
);
		}
		
		public static Int64 EndGetFileLength(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.uqzhf(
	asyncResult
);
		}

		#endregion

		#region Begin/EndFileExists

		public static IAsyncResult BeginFileExists(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.bxgpd(
	remotePath,
	callback,
	state
);
		}
		
		public static bool EndFileExists(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.wtmbd(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDirectoryExists

		public static IAsyncResult BeginDirectoryExists(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.uvdku(
	remotePath,
	callback,
	state
);
		}
		
		public static bool EndDirectoryExists(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.ojlfu(
	asyncResult
);
		}

		#endregion

		#region Begin/EndSendCommand

		public static IAsyncResult BeginSendCommand(this Rebex.Net.Ftp instance, string command, AsyncCallback callback, Object state)
		{
			return instance.oeakr(
	command,
	callback,
	state
);
		}
		
		public static void EndSendCommand(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.kcgtv(
	asyncResult
);
		}


		#endregion

		#region Begin/EndReadResponse

		public static IAsyncResult BeginReadResponse(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.hysai(
	callback,
	state
);
		}
		
		public static Rebex.Net.FtpResponse EndReadResponse(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.tfbnc(
	asyncResult
);
		}

		#endregion

		#region Begin/EndPutUniqueFile

		/// <summary>
		/// A bare null argument is ambiguous between this Stream overload and the string overload
		/// below.
		/// </summary>
		public static IAsyncResult BeginPutUniqueFile(this Rebex.Net.Ftp instance, Stream sourceStream, AsyncCallback callback, Object state)
		{
			return instance.axitl(
	sourceStream,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginPutUniqueFile(this Rebex.Net.Ftp instance, string localPath, AsyncCallback callback, Object state)
		{
			return instance.jfrwg(
	localPath,
	callback,
	state
);
		}
		
		public static string EndPutUniqueFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.kftnq(
	asyncResult
);
		}

		#endregion

		#region Begin/EndKeepAlive

		public static IAsyncResult BeginKeepAlive(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.xwwys(
	callback,
	state
);
		}
		
		public static void EndKeepAlive(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.tnsfv(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetNameList

		public static IAsyncResult BeginGetNameList(this Rebex.Net.Ftp instance, string arguments, AsyncCallback callback, Object state)
		{
			return instance.wcdca(
	arguments,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginGetNameList(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.jhxdt(
	callback,
	state
);
		}
		
		public static String[] EndGetNameList(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.rvhyh(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetSystemName

		public static IAsyncResult BeginGetSystemName(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.fkjnk(
	callback,
	state
);
		}
		
		public static String EndGetSystemName(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.cefjl(
	asyncResult
);
		}

		#endregion

		#region Begin/EndSite

		public static IAsyncResult BeginSite(this Rebex.Net.Ftp instance, string command, AsyncCallback callback, Object state)
		{
			return instance.xidvi(
	command,
	callback,
	state
);
		}
		
		public static String EndSite(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.mfcxp(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDeleteFile

		public static IAsyncResult BeginDeleteFile(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.hcpww(
	remotePath,
	callback,
	state
);
		}

		public static void EndDeleteFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.chqtz(
	asyncResult
);
		}

		#endregion

		#region Begin/EndDelete

		public static IAsyncResult BeginDelete(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.TraversalMode traversalMode, AsyncCallback callback, Object state)
		{
			return instance.coxrm(
	remotePath,
	traversalMode,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginDelete(this Rebex.Net.Ftp instance, Rebex.IO.FileSet set, AsyncCallback callback, Object state)
		{
			return instance.jdevt(
	set,
	callback,
	state
);
		}
		
		public static void EndDelete(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.swtqd(
	asyncResult
);
		}

		#endregion

		#region Begin/EndChangeDirectory

		public static IAsyncResult BeginChangeDirectory(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.aecuh(
	remotePath,
	callback,
	state
);
		}
		
		public static void EndChangeDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.lskja(
	asyncResult
);
		}

		#endregion

		#region Begin/EndRemoveDirectory

		public static IAsyncResult BeginRemoveDirectory(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.dunqh(
	remotePath,
	callback,
	state
);
		}
		
		public static void EndRemoveDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			instance.vnlkj(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetCurrentDirectory

		public static IAsyncResult BeginGetCurrentDirectory(this Rebex.Net.Ftp instance, AsyncCallback callback, Object state)
		{
			return instance.illjz(
	callback,
	state
);
		}
		
		public static string EndGetCurrentDirectory(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.iahex(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetFileDateTime

		public static IAsyncResult BeginGetFileDateTime(this Rebex.Net.Ftp instance, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.kizsv(
	remotePath,
	callback,
	state
);
		}
		
		public static DateTime EndGetFileDateTime(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.yfwmn(
	asyncResult
);
		}

		#endregion
		
		#region Begin/EndPutFile

		/// <summary>
		/// A bare null first argument is ambiguous between the Stream and string overloads here.
		/// Cast it to select one.
		/// </summary>
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.jenqi(
	sourceStream,
	remotePath,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.oqnoy(
	localPath,
	remotePath,
	callback,
	state
);
		}
		
		
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, Int64 remoteOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.elihu(
	sourceStream,
	remotePath,
	remoteOffset,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// localOffset, remoteOffset and length are all Int64, so the compiler cannot catch a
		/// swapped order. The Stream overload above takes only remoteOffset and length.
		/// </summary>
		public static IAsyncResult BeginPutFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, Int64 localOffset, Int64 remoteOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.ptsuy(
	localPath,
	remotePath,
	localOffset,
	remoteOffset,
	length,
	callback,
	state
);
		}
		
		public static Int64 EndPutFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.llfmp(
	asyncResult
);
		}

		#endregion

		#region Begin/EndAppendFile
		
		/// <summary>
		/// As with BeginPutFile, a bare null first argument makes the Stream and string overloads
		/// ambiguous.
		/// </summary>
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.vvuvj(
	sourceStream,
	remotePath,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.przwz(
	localPath,
	remotePath,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, Stream sourceStream, string remotePath, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.dyvak(
	sourceStream,
	remotePath,
	length,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginAppendFile(this Rebex.Net.Ftp instance, string localPath, string remotePath, Int64 localOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return instance.smsft(
	localPath,
	remotePath,
	localOffset,
	length,
	callback,
	state
);
		}
		
		public static Int64 EndAppendFile(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.zzryg(
	asyncResult
);
		}
		
		#endregion

		#region Begin/EndGetRemoteChecksum

		public static IAsyncResult BeginGetRemoteChecksum(this Rebex.Net.Ftp instance, Rebex.Net.FtpChecksumType type, string remotePath, AsyncCallback callback, Object state)
		{
			return instance.emboc(
	type,
	remotePath,
	callback,
	state
);
		}

		/// <summary>
		/// offset is an int while count is an Int64, and both are passed on unconverted, so this
		/// overload cannot express an offset above Int32.MaxValue.
		/// </summary>
		public static IAsyncResult BeginGetRemoteChecksum(this Rebex.Net.Ftp instance, Rebex.Net.FtpChecksumType type, string remotePath, int offset, Int64 count, AsyncCallback callback, Object state)
		{
			return instance.yyaan(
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
			return instance.tvsei(
	asyncResult
);
		}

		#endregion

		#region Begin/EndGetChecksum

		public static IAsyncResult BeginGetChecksum(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, AsyncCallback callback, Object state)
		{
			return instance.mmlhq(
	remotePath,
	algorithm,
	callback,
	state
);
		}

		/// <summary>
		/// Unlike BeginGetRemoteChecksum, both offset and count are long here.
		/// </summary>
		public static IAsyncResult BeginGetChecksum(this Rebex.Net.Ftp instance, string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, long offset, long count, AsyncCallback callback, Object state)
		{
			return instance.qysjf(
	remotePath,
	algorithm,
	offset,
	count,
	callback,
	state
);
		}

		
		public static Rebex.IO.Checksum EndGetChecksum(this Rebex.Net.Ftp instance, IAsyncResult asyncResult)
		{
			return instance.ysatq(
	asyncResult
);
		}

		#endregion

		#region Begin/EndCalculateLocalChecksum

		/// <summary>
		/// This is not an extension method, since no Ftp instance is involved. Call it through
		/// FtpExtensionMethods directly and complete it with EndCalculateLocalChecksum below.
		/// </summary>
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, string localPath, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.vdwoe(
	type,
	localPath,
	callback,
	state
);
		}
		
		/// <summary>
		/// localOffset is an int here, so offsets above Int32.MaxValue cannot go through this
		/// overload. length stays Int64.
		/// </summary>
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, string localPath, int localOffset, Int64 length, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.cpkub(
	type,
	localPath,
	localOffset,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// A bare null second argument is ambiguous between the Stream and string overloads of this
		/// method.
		/// </summary>
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, Stream sourceStream, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.exunr(
	type,
	sourceStream,
	callback,
	state
);
		}
		
		public static IAsyncResult BeginCalculateLocalChecksum(Net.FtpChecksumType type, Stream sourceStream, Int64 length, AsyncCallback callback, Object state)
		{
			return Rebex.Net.Ftp.xunxg(
	type,
	sourceStream,
	length,
	callback,
	state
);
		}
		
		/// <summary>
		/// Forwards to the public static Ftp.EndCalculateLocalChecksum. Pass it the IAsyncResult
		/// from one of the BeginCalculateLocalChecksum overloads above.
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
