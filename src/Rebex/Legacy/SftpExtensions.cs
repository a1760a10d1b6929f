/*
 * Exposes the Sftp class's Begin/End asynchronous pairs as extension methods in the Rebex.Legacy
 * namespace, so code that imports this namespace can call them in the IAsyncResult style. Each
 * Begin method passes its arguments, callback and state to the Sftp member with the same name and
 * returns that member's IAsyncResult. Each End method takes that object back and returns whatever
 * the matching Sftp End member returns. No state is kept in this class, so any ordering rules
 * between calls are those of Sftp itself; each End method expects the IAsyncResult produced by one
 * of its own Begin counterparts.
 */
using System;
using System.ComponentModel;
using System.IO;
using Rebex.IO;
using Rebex.Net;

namespace Rebex.Legacy
{
	/// <summary>
	/// Contains extension methods for <see cref="Sftp"/>.
	/// </summary>
	public static class SftpExtensions
	{
#pragma warning disable 1591 // undocumented


		// *** BeginConnect
		public static IAsyncResult BeginConnect(this Sftp instance, string serverName, AsyncCallback callback, object state)
		{
			// Each method here only forwards to the matching internal Begin/End member of the same Sftp
			// instance and adds no checks. The callback and state follow the begin/end pattern,
			// and the IAsyncResult returned is what the matching End method expects.
			return instance.BeginConnect(serverName, callback, state);
		}

		/// <summary>
		/// This overload adds an explicit port. The port value goes to Sftp without any range check
		/// here, so a value such as 0 or one above 65535 is handled, or rejected, inside Sftp.
		/// </summary>
		public static IAsyncResult BeginConnect(this Sftp instance, string serverName, int serverPort, AsyncCallback callback, object state)
		{
			// C# picks an accessible instance method with a matching signature before any
			// extension method, so this call binds to Sftp's own member and does not call back
			// into this extension.
			return instance.BeginConnect(serverName, serverPort, callback, state);
		}

		/// <summary>
		/// Browsable and EditorBrowsable hide this overload from designers and IntelliSense.
		/// Obsolete, with its error flag set to true, turns any newly compiled call to it into a
		/// build error. The flag acts only at compile time, so already compiled callers still bind
		/// to it.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings.SshParameters instead.", true)]
		public static IAsyncResult BeginConnect(this Sftp instance, string serverName, int serverPort, SshParameters parameters, AsyncCallback callback, object state)
		{
			// The SshParameters object is passed on as given. This is the only BeginConnect
			// overload here that accepts one.
			return instance.BeginConnect(serverName, serverPort, parameters, callback, state);
		}

		/// <summary>
		/// Pass the IAsyncResult that one of the BeginConnect overloads above returned.
		/// </summary>
		public static void EndConnect(this Sftp instance, IAsyncResult asyncResult)
		{
			// Calling this extension on a null Sftp does not fail at the call site, because
			// extension methods are static. The NullReferenceException is raised here instead,
			// when the forwarded member is accessed. The same holds for every method in this
			// class.
			instance.EndConnect(asyncResult);
		}

		// *** BeginDisconnect
		public static IAsyncResult BeginDisconnect(this Sftp instance, AsyncCallback callback, object state)
		{
			// The callback and state are handed on untouched, and state is not read here.
			return instance.BeginDisconnect(callback, state);
		}

		public static void EndDisconnect(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns void; this call only finishes the operation that BeginDisconnect started.
			instance.EndDisconnect(asyncResult);
		}


		// *** BeginLogin
		public static IAsyncResult BeginLogin(this Sftp instance, AsyncCallback callback, object state)
		{
			// Six BeginLogin overloads follow and differ only in the credential arguments they
			// pass on. This one forwards no credentials at all.
			return instance.BeginLogin(callback, state);
		}

		public static IAsyncResult BeginLogin(this Sftp instance, String userName, AsyncCallback callback, object state)
		{
			return instance.BeginLogin(userName, callback, state);
		}

		public static IAsyncResult BeginLogin(this Sftp instance, String userName, String password, AsyncCallback callback, object state)
		{
			// The password string is forwarded as is, and this class keeps nothing of it after the
			// call.
			return instance.BeginLogin(userName, password, callback, state);
		}

		public static IAsyncResult BeginLogin(this Sftp instance, String userName, SshPrivateKey privateKey, AsyncCallback callback, object state)
		{
			// The private key is passed straight to Sftp, and this class holds no field that could
			// keep it.
			return instance.BeginLogin(userName, privateKey, callback, state);
		}

		public static IAsyncResult BeginLogin(this Sftp instance, String userName, String password, SshPrivateKey privateKey, AsyncCallback callback, object state)
		{
			// Passes a password and a private key together in one call. How Sftp combines or
			// orders them is decided inside Sftp.
			return instance.BeginLogin(userName, password, privateKey, callback, state);
		}

		public static IAsyncResult BeginLogin(this Sftp instance, SshGssApiCredentials credentials, AsyncCallback callback, object state)
		{
			// In this overload, GSS-API credentials take the place of the user name, password and
			// key arguments.
			return instance.BeginLogin(credentials, callback, state);
		}

		public static void EndLogin(this Sftp instance, IAsyncResult asyncResult)
		{
			// Every BeginLogin overload above pairs with this single EndLogin, and the End call
			// takes no credentials.
			instance.EndLogin(asyncResult);
		}

		// *** BeginBind
		public static IAsyncResult BeginBind(this Sftp instance, SshSession session, AsyncCallback callback, object state)
		{
			// BeginBind hands an existing SshSession to Sftp instead of naming a server. The
			// session is not checked for null here.
			return instance.BeginBind(session, callback, state);
		}

		public static void EndBind(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndBind(asyncResult);
		}


		// *** BeginRename
		public static IAsyncResult BeginRename(this Sftp instance, String fromPath, String toPath, AsyncCallback callback, object state)
		{
			// Both paths reach Sftp unchanged; relative paths are not resolved against any
			// directory in this class.
			return instance.BeginRename(fromPath, toPath, callback, state);
		}

		public static void EndRename(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndRename(asyncResult);
		}

		// *** BeginDeleteFile
		public static IAsyncResult BeginDeleteFile(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			// BeginDeleteFile takes a single path. The BeginDelete overloads below take either a
			// traversal mode or a FileSet instead.
			return instance.BeginDeleteFile(remotePath, callback, state);
		}

		public static void EndDeleteFile(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndDeleteFile(asyncResult);
		}


		// *** BeginDelete
		public static IAsyncResult BeginDelete(this Sftp instance, String remotePath, TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			// The TraversalMode value is not inspected here. How far below remotePath the delete
			// reaches is up to Sftp.
			return instance.BeginDelete(remotePath, traversalMode, callback, state);
		}

		public static IAsyncResult BeginDelete(this Sftp instance, FileSet set, AsyncCallback callback, object state)
		{
			// A FileSet describes the items to delete in place of a path plus a traversal mode.
			return instance.BeginDelete(set, callback, state);
		}

		public static void EndDelete(this Sftp instance, IAsyncResult asyncResult)
		{
			// Completes either BeginDelete overload.
			instance.EndDelete(asyncResult);
		}

		// *** BeginCreateSymlink
		public static IAsyncResult BeginCreateSymlink(this Sftp instance, String newLinkPath, String existingPath, AsyncCallback callback, object state)
		{
			// The new link path comes first and the existing target second, the same order
			// BeginCreateLink uses below. Swapping the two would pass the target as the link name.
			return instance.BeginCreateSymlink(newLinkPath, existingPath, callback, state);
		}

		public static void EndCreateSymlink(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndCreateSymlink(asyncResult);
		}

		// *** BeginCreateLink
		public static IAsyncResult BeginCreateLink(this Sftp instance, String newLinkPath, String existingPath, LinkType linkType, AsyncCallback callback, object state)
		{
			// The LinkType value is forwarded unchanged alongside the two paths.
			return instance.BeginCreateLink(newLinkPath, existingPath, linkType, callback, state);
		}

		public static void EndCreateLink(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndCreateLink(asyncResult);
		}

		// *** BeginChangeDirectory
		public static IAsyncResult BeginChangeDirectory(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			// The new directory path goes to Sftp as given.
			return instance.BeginChangeDirectory(remotePath, callback, state);
		}

		public static void EndChangeDirectory(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndChangeDirectory(asyncResult);
		}

		// *** BeginCreateDirectory
		public static IAsyncResult BeginCreateDirectory(this Sftp instance, string remotePath, AsyncCallback callback, object state)
		{
			// Unlike the remove pair below, this pair has a result: EndCreateDirectory returns a
			// string.
			return instance.BeginCreateDirectory(remotePath, callback, state);
		}

		public static String EndCreateDirectory(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns the string from Sftp's EndCreateDirectory unchanged.
			return instance.EndCreateDirectory(asyncResult);
		}

		// *** BeginRemoveDirectory
		public static IAsyncResult BeginRemoveDirectory(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			return instance.BeginRemoveDirectory(remotePath, callback, state);
		}

		public static void EndRemoveDirectory(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndRemoveDirectory(asyncResult);
		}

		// *** BeginResolveSymlink
		public static IAsyncResult BeginResolveSymlink(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			// The path to resolve is forwarded as is.
			return instance.BeginResolveSymlink(remotePath, callback, state);
		}

		public static String EndResolveSymlink(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns the string from Sftp's EndResolveSymlink unchanged.
			return instance.EndResolveSymlink(asyncResult);
		}

		// *** BeginGetInfo
		public static IAsyncResult BeginGetInfo(this Sftp instance, String remotePath, bool failIfNotFound, AsyncCallback callback, object state)
		{
			// failIfNotFound is a plain flag passed through. This wrapper does not act on it, so
			// its effect on a missing path depends only on Sftp.
			return instance.BeginGetInfo(remotePath, failIfNotFound, callback, state);
		}

		public static SftpItem EndGetInfo(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns the SftpItem that Sftp's EndGetInfo produces.
			return instance.EndGetInfo(asyncResult);
		}

		// *** BeginSetAttributes
		public static IAsyncResult BeginSetAttributes(this Sftp instance, String remotePath, SftpAttributes attributes, AsyncCallback callback, object state)
		{
			// The SftpAttributes object is sent on as given.
			return instance.BeginSetAttributes(remotePath, attributes, callback, state);
		}

		public static void EndSetAttributes(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndSetAttributes(asyncResult);
		}

		// *** BeginSetFileDateTime
		public static IAsyncResult BeginSetFileDateTime(this Sftp instance, String remotePath, DateTime newDateTime, AsyncCallback callback, object state)
		{
			// newDateTime is forwarded without conversion; this wrapper does not change its
			// DateTimeKind.
			return instance.BeginSetFileDateTime(remotePath, newDateTime, callback, state);
		}

		public static void EndSetFileDateTime(this Sftp instance, IAsyncResult asyncResult)
		{
			instance.EndSetFileDateTime(asyncResult);
		}

		// *** BeginGetFileSystemInfo
		public static IAsyncResult BeginGetFileSystemInfo(this Sftp instance, String path, AsyncCallback callback, object state)
		{
			// The path is forwarded, and the result comes back through EndGetFileSystemInfo.
			return instance.BeginGetFileSystemInfo(path, callback, state);
		}

		public static SftpFileSystemInfo EndGetFileSystemInfo(this Sftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetFileSystemInfo(asyncResult);
		}

		// *** BeginGetStream
		public static IAsyncResult BeginGetStream(this Sftp instance, String remotePath, FileMode mode, AsyncCallback callback, object state)
		{
			// This overload leaves out FileAccess; the next overload adds it.
			return instance.BeginGetStream(remotePath, mode, callback, state);
		}

		public static IAsyncResult BeginGetStream(this Sftp instance, String remotePath, FileMode mode, FileAccess access, AsyncCallback callback, object state)
		{
			return instance.BeginGetStream(remotePath, mode, access, callback, state);
		}

		public static Stream EndGetStream(this Sftp instance, IAsyncResult asyncResult)
		{
			// The Stream from Sftp's EndGetStream is returned directly. This wrapper neither wraps
			// it nor disposes of it.
			return instance.EndGetStream(asyncResult);
		}

		// *** BeginGetFileLength
		public static IAsyncResult BeginGetFileLength(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			return instance.BeginGetFileLength(remotePath, callback, state);
		}

		public static long EndGetFileLength(this Sftp instance, IAsyncResult asyncResult)
		{
			// The length comes back as a long, so sizes above Int32.MaxValue fit.
			return instance.EndGetFileLength(asyncResult);
		}

		// *** BeginGetFileDateTime
		public static IAsyncResult BeginGetFileDateTime(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			return instance.BeginGetFileDateTime(remotePath, callback, state);
		}

		public static DateTime EndGetFileDateTime(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns the DateTime from Sftp's EndGetFileDateTime.
			return instance.EndGetFileDateTime(asyncResult);
		}

		// *** BeginPutFile
		public static IAsyncResult BeginPutFile(this Sftp instance, Stream sourceStream, String remotePath, AsyncCallback callback, object state)
		{
			// The four BeginPutFile overloads differ in their source, which is a stream or a local
			// path, and in whether offsets and a length are given.
			return instance.BeginPutFile(sourceStream, remotePath, callback, state);
		}

		public static IAsyncResult BeginPutFile(this Sftp instance, String localPath, String remotePath, AsyncCallback callback, object state)
		{
			return instance.BeginPutFile(localPath, remotePath, callback, state);
		}

		public static IAsyncResult BeginPutFile(this Sftp instance, Stream sourceStream, String remotePath, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			// remoteOffset and length are forwarded as longs, in the order received.
			return instance.BeginPutFile(sourceStream, remotePath, remoteOffset, length, callback, state);
		}

		public static IAsyncResult BeginPutFile(this Sftp instance, String localPath, String remotePath, long localOffset, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			// The order here is localOffset, remoteOffset, length. The matching BeginGetFile
			// overload takes remoteOffset before localOffset, and both forward in the order they
			// receive.
			return instance.BeginPutFile(localPath, remotePath, localOffset, remoteOffset, length, callback, state);
		}

		public static long EndPutFile(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns the long from Sftp's EndPutFile unchanged, for any of the four BeginPutFile
			// overloads.
			return instance.EndPutFile(asyncResult);
		}

		/// <summary>
		/// This member is hidden and carries the obsolete error flag like the others, so new code
		/// cannot compile against it. Its parameters use SftpBatchTransferOptions and
		/// SftpActionOnExistingFiles rather than the types that BeginUpload takes.
		/// </summary>
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static IAsyncResult BeginPutFiles(this Sftp instance, String localPath, string remoteDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			return instance.BeginPutFiles(localPath, remoteDirectoryPath, transferOptions, existingFileMode, callback, state);
		}

		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static void EndPutFiles(this Sftp instance, IAsyncResult asyncResult)
		{
			// Pairs only with BeginPutFiles, and the same compile-time error applies to it.
			instance.EndPutFiles(asyncResult);
		}

		// *** BeginUpload
		public static IAsyncResult BeginUpload(this Sftp instance, String localPath, String remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// The traversal mode, transfer method and action for existing files are forwarded in
			// the order received.
			return instance.BeginUpload(localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode, callback, state);
		}

		public static IAsyncResult BeginUpload(this Sftp instance, FileSet set, String remoteDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// The FileSet variant leaves out the traversal mode, because the set itself selects
			// the items.
			return instance.BeginUpload(set, remoteDirectoryPath, transferMethod, existingFileMode, callback, state);
		}

		public static void EndUpload(this Sftp instance, IAsyncResult asyncResult)
		{
			// Completes either BeginUpload overload.
			instance.EndUpload(asyncResult);
		}

		// *** BeginGetFile
		public static IAsyncResult BeginGetFile(this Sftp instance, String remotePath, Stream outputStream, AsyncCallback callback, object state)
		{
			// The four BeginGetFile overloads differ in their destination, which is a stream or a
			// local path, and in whether offsets and a length are given.
			return instance.BeginGetFile(remotePath, outputStream, callback, state);
		}

		public static IAsyncResult BeginGetFile(this Sftp instance, String remotePath, String localPath, AsyncCallback callback, object state)
		{
			return instance.BeginGetFile(remotePath, localPath, callback, state);
		}

		public static IAsyncResult BeginGetFile(this Sftp instance, String remotePath, Stream outputStream, long remoteOffset, long length, AsyncCallback callback, object state)
		{
			return instance.BeginGetFile(remotePath, outputStream, remoteOffset, length, callback, state);
		}

		public static IAsyncResult BeginGetFile(this Sftp instance, String remotePath, String localPath, long remoteOffset, long localOffset, long length, AsyncCallback callback, object state)
		{
			// Here remoteOffset comes before localOffset, the reverse of BeginPutFile's order.
			// Mixing the two up at a call site still compiles, because both are long.
			return instance.BeginGetFile(remotePath, localPath, remoteOffset, localOffset, length, callback, state);
		}

		/// <summary>
		/// The long returned here comes from EndGetFile unchanged.
		/// </summary>
		public static long EndGetFile(this Sftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetFile(asyncResult);
		}


		/// <summary>
		/// This member is also hidden and marked obsolete with the error flag. It uses the same
		/// SftpBatchTransferOptions and SftpActionOnExistingFiles types as BeginPutFiles.
		/// </summary>
		[Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static IAsyncResult BeginGetFiles(this Sftp instance, String remotePath, String localDirectoryPath, SftpBatchTransferOptions transferOptions, SftpActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			return instance.BeginGetFiles(remotePath, localDirectoryPath, transferOptions, existingFileMode, callback, state);
		}

		[Obsolete("GetFiles method has been deprecated and will be removed. Use the Upload method instead.", true), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static void EndGetFiles(this Sftp instance, IAsyncResult asyncResult)
		{
			// Pairs only with BeginGetFiles.
			instance.EndGetFiles(asyncResult);
		}

		// *** BeginDownload
		public static IAsyncResult BeginDownload(this Sftp instance, String remotePath, String localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// Same argument layout as BeginUpload, with the remote path first and the local
			// directory second.
			return instance.BeginDownload(remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode, callback, state);
		}

		public static IAsyncResult BeginDownload(this Sftp instance, FileSet set, String localDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode, AsyncCallback callback, object state)
		{
			// The FileSet variant leaves out the traversal mode.
			return instance.BeginDownload(set, localDirectoryPath, transferMethod, existingFileMode, callback, state);
		}

		public static void EndDownload(this Sftp instance, IAsyncResult asyncResult)
		{
			// Completes either BeginDownload overload.
			instance.EndDownload(asyncResult);
		}

		// *** BeginGetList
		public static IAsyncResult BeginGetList(this Sftp instance, AsyncCallback callback, object state)
		{
			// Forwards only the callback and state; which directory is listed is decided inside
			// Sftp.
			return instance.BeginGetList(callback, state);
		}

		public static IAsyncResult BeginGetList(this Sftp instance, String path, AsyncCallback callback, object state)
		{
			return instance.BeginGetList(path, callback, state);
		}

		/// <summary>
		/// Both BeginGetList overloads complete here and yield an SftpItemCollection.
		/// </summary>
		public static SftpItemCollection EndGetList(this Sftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetList(asyncResult);
		}

		// *** BeginGetItems
		public static IAsyncResult BeginGetItems(this Sftp instance, String remotePath, TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			// The traversal mode is forwarded unchanged, as with BeginDelete.
			return instance.BeginGetItems(remotePath, traversalMode, callback, state);
		}

		public static IAsyncResult BeginGetItems(this Sftp instance, FileSet set, AsyncCallback callback, object state)
		{
			return instance.BeginGetItems(set, callback, state);
		}

		/// <summary>
		/// Both BeginGetItems overloads complete here with an SftpItemCollection.
		/// </summary>
		public static SftpItemCollection EndGetItems(this Sftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetItems(asyncResult);
		}

		// *** BeginGetRawList
		public static IAsyncResult BeginGetRawList(this Sftp instance, AsyncCallback callback, object state)
		{
			return instance.BeginGetRawList(callback, state);
		}

		public static IAsyncResult BeginGetRawList(this Sftp instance, String path, AsyncCallback callback, object state)
		{
			return instance.BeginGetRawList(path, callback, state);
		}

		/// <summary>
		/// Returns a string array, whereas EndGetList returns an SftpItemCollection.
		/// </summary>
		public static String[] EndGetRawList(this Sftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetRawList(asyncResult);
		}

		// *** BeginGetNameList
		public static IAsyncResult BeginGetNameList(this Sftp instance, AsyncCallback callback, object state)
		{
			return instance.BeginGetNameList(callback, state);
		}

		public static IAsyncResult BeginGetNameList(this Sftp instance, String path, AsyncCallback callback, object state)
		{
			return instance.BeginGetNameList(path, callback, state);
		}

		/// <summary>
		/// Returns the string array from Sftp's EndGetNameList.
		/// </summary>
		public static String[] EndGetNameList(this Sftp instance, IAsyncResult asyncResult)
		{
			return instance.EndGetNameList(asyncResult);
		}

		// *** BeginFileExists
		public static IAsyncResult BeginFileExists(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			return instance.BeginFileExists(remotePath, callback, state);
		}

		public static bool EndFileExists(this Sftp instance, IAsyncResult asyncResult)
		{
			// The bool result comes straight from Sftp's EndFileExists.
			return instance.EndFileExists(asyncResult);
		}

		// *** BeginDirectoryExists
		public static IAsyncResult BeginDirectoryExists(this Sftp instance, String remotePath, AsyncCallback callback, object state)
		{
			return instance.BeginDirectoryExists(remotePath, callback, state);
		}

		public static bool EndDirectoryExists(this Sftp instance, IAsyncResult asyncResult)
		{
			// The bool result comes straight from Sftp's EndDirectoryExists.
			return instance.EndDirectoryExists(asyncResult);
		}

		// *** BeginGetChecksum
		public static IAsyncResult BeginGetChecksum(this Sftp instance, String remotePath, ChecksumAlgorithm algorithm, AsyncCallback callback, object state)
		{
			// This overload passes no offset or count; the next one adds both as longs.
			return instance.BeginGetChecksum(remotePath, algorithm, callback, state);
		}

		public static IAsyncResult BeginGetChecksum(this Sftp instance, String remotePath, ChecksumAlgorithm algorithm, long offset, long count, AsyncCallback callback, object state)
		{
			return instance.BeginGetChecksum(remotePath, algorithm, offset, count, callback, state);
		}

		public static Checksum EndGetChecksum(this Sftp instance, IAsyncResult asyncResult)
		{
			// Returns the Checksum object that Sftp's EndGetChecksum produces, for either
			// overload.
			return instance.EndGetChecksum(asyncResult);
		}

		// *** BeginKeepAlive
		public static IAsyncResult BeginKeepAlive(this Sftp instance, AsyncCallback callback, object state)
		{
			// BeginKeepAlive takes no operation arguments, only the callback and state.
			return instance.BeginKeepAlive(callback, state);
		}

		public static void EndKeepAlive(this Sftp instance, IAsyncResult asyncResult)
		{
			// Completes BeginKeepAlive and returns nothing.
			instance.EndKeepAlive(asyncResult);
		}

#pragma warning restore 1591 // undocumented
	}
}
