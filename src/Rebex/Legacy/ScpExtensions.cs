using System;
using System.IO;
using System.ComponentModel;
using Rebex.Net;

namespace Rebex.Legacy
{
	/// <summary>
	/// Provides extensions for the <see cref="Scp" /> class.
	/// </summary>
    public static class ScpExtensions
    {
		/// <summary>
		/// Begins an asynchronous operation to establish a connection to the SSH-2 server on the default port.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="serverName">The name of the SSH-2 server to connect to (host or IP address).</param>
		/// <param name="callback">Method to be called when the asynchronous connection is established.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginConnect(this Scp instance, string serverName, AsyncCallback callback, object state)
		{
		    // Each extension only forwards to the instance's own member, so argument checks and
		    // errors come from that member. A null instance fails here with a
		    // NullReferenceException, because an extension call does no null check of its own.
		    return instance.BeginConnect(serverName, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to establish a connection to the SSH-2 server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="serverName">The name of the SSH-2 server to connect to (host or IP address).</param>
		/// <param name="serverPort">Specifies the port on the server to connect to. Typically the standard port is 22.</param>
		/// <param name="callback">Method to be called when the asynchronous connection is established.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginConnect(this Scp instance, string serverName, int serverPort, AsyncCallback callback, object state)
		{
		    // Same as the default-port overload, but with an explicit port. Pass the returned
		    // IAsyncResult to EndConnect on the same instance to finish the call.
		    return instance.BeginConnect(serverName, serverPort, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to establish a connection to the SSH-2 server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="serverName">The name of the SSH-2 server to connect to (host or IP address).</param>
		/// <param name="serverPort">Specifies the port on the server to connect to. Typically the standard port is 22.</param>
		/// <param name="parameters">Connection parameters.</param>
		/// <param name="callback">Method to be called when the asynchronous connection is established.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings.SshParameters instead.", true)]
		public static IAsyncResult BeginConnect(this Scp instance, string serverName, int serverPort, SshParameters parameters, AsyncCallback callback, object state)
		{
		    // Obsolete as an error, so new code calling this overload does not compile. Assemblies
		    // already built against it still bind to it at run time, which is why the body keeps
		    // forwarding.
		    return instance.BeginConnect(serverName, serverPort, parameters, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous connection attempt.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to the <B>BeginConnect</B> method.</param>
		public static void EndConnect(this Scp instance, IAsyncResult asyncResult)
		{
		    // Under the begin/end pattern, a failed connection attempt surfaces when this End call
		    // runs. Call it even when only the callback is of interest.
		    instance.EndConnect(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous disconnection operation.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="callback">Method to be called when the close operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginDisconnect(this Scp instance, AsyncCallback callback, object state)
		{
		    // Pair each BeginDisconnect with exactly one EndDisconnect that receives its result.
		    return instance.BeginDisconnect(callback, state);
		}

		/// <summary>
		/// Ends an asynchronous disconnection operation.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to the <B>BeginDisconnect</B> method.</param>
		public static void EndDisconnect(this Scp instance, IAsyncResult asyncResult)
		{
		    // Completes the disconnect and surfaces its failure, if any.
		    instance.EndDisconnect(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to log in.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginLogin(this Scp instance, AsyncCallback callback, object state)
		{
		    // The login overloads differ only in which credentials they hand on. This one passes
		    // none of its own.
		    return instance.BeginLogin(callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to log in.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="userName">User-name for authentication.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginLogin(this Scp instance, string userName, AsyncCallback callback, object state)
		{
		    // Forwards only the user name, with no password or key.
		    return instance.BeginLogin(userName, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to log in.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="userName">User-name for authentication.</param>
		/// <param name="password">Password for authentication, or <B>null</B> to specify an empty password.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginLogin(this Scp instance, string userName, string password, AsyncCallback callback, object state)
		{
		    // A null password stands for an empty one; this forwarder passes it on unchanged.
		    return instance.BeginLogin(userName, password, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to log in.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="userName">User-name for authentication.</param>
		/// <param name="privateKey">Private key for the specified user.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginLogin(this Scp instance, string userName, SshPrivateKey privateKey, AsyncCallback callback, object state)
		{
		    // Key-based login; no password is forwarded.
		    return instance.BeginLogin(userName, privateKey, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to log in.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="userName">User-name for authentication.</param>
		/// <param name="password">Password for the given user.</param>
		/// <param name="privateKey">Private key for the specified user.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginLogin(this Scp instance, string userName, string password, SshPrivateKey privateKey, AsyncCallback callback, object state)
		{
		    // Password and private key are forwarded together in one call.
		    return instance.BeginLogin(userName, password, privateKey, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to log in via GSSAPI/SSPI.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="credentials">GSSAPI/SSPI credentials to authenticate with.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginLogin(this Scp instance, SshGssApiCredentials credentials, AsyncCallback callback, object state)
		{
		    // GSSAPI/SSPI login; no user name argument is taken here.
		    return instance.BeginLogin(credentials, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous login attempt.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>Login</B> method.</param>
		public static void EndLogin(this Scp instance, IAsyncResult asyncResult)
		{
		    // One EndLogin serves every BeginLogin overload above.
		    instance.EndLogin(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to put one or multiple files on the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="localPath">Path to local file(s).</param>
		/// <param name="remotePath">Path to remote file(s).</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public static IAsyncResult BeginPutFiles(this Scp instance, string localPath, string remotePath, AsyncCallback callback, object state)
		{
		    // Obsolete as an error, like the deprecated connect overload. BeginUpload takes the
		    // same arguments in the same order.
		    return instance.BeginPutFiles(localPath, remotePath, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous operation to upload one or multiple files on the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>PutFiles</B> method.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		[Browsable(false)]
		public static void EndPutFiles(this Scp instance, IAsyncResult asyncResult)
		{
		    // Pairs only with BeginPutFiles.
		    instance.EndPutFiles(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to upload one or multiple files on the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="localPath">Path to local file(s).</param>
		/// <param name="remotePath">Path to remote file(s).</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginUpload(this Scp instance, string localPath, string remotePath, AsyncCallback callback, object state)
		{
		    // Local path first, remote path second. Downloads use the opposite order.
		    return instance.BeginUpload(localPath, remotePath, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous operation to upload one or multiple files on the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>Upload</B> method.</param>
		public static void EndUpload(this Scp instance, IAsyncResult asyncResult)
		{
		    // Returns nothing, unlike EndPutFile, so no byte count is available for a multi-file
		    // upload.
		    instance.EndUpload(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to download one or multiple files from the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="remotePath">Path to remote file(s).</param>
		/// <param name="localPath">Path to local file(s).</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		[Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public static IAsyncResult BeginGetFiles(this Scp instance, string remotePath, string localPath, AsyncCallback callback, object state)
		{
		    // Obsolete as an error. Here the remote path comes before the local one, the reverse
		    // of uploads.
		    return instance.BeginGetFiles(remotePath, localPath, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous operation to download one or multiple files from the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>GetFiles</B> method.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		public static void EndGetFiles(this Scp instance, IAsyncResult asyncResult)
		{
		    // Pairs only with BeginGetFiles.
		    instance.EndGetFiles(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to download one or multiple files from the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="remotePath">Path to remote file(s).</param>
		/// <param name="localPath">Path to local file(s).</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginDownload(this Scp instance, string remotePath, string localPath, AsyncCallback callback, object state)
		{
		    // Remote path first, local path second. Both are strings, so swapping them still
		    // compiles and only fails at run time.
		    return instance.BeginDownload(remotePath, localPath, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous operation to download one or multiple files from the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>Download</B> method.</param>
		public static void EndDownload(this Scp instance, IAsyncResult asyncResult)
		{
		    // Completes the download started by BeginDownload.
		    instance.EndDownload(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to create a directory.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="remotePath">Path to the directory to be created.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginCreateDirectory(this Scp instance, string remotePath, AsyncCallback callback, object state)
		{
		    // Forwards the directory path unchanged.
		    return instance.BeginCreateDirectory(remotePath, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous operation to create a directory.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>CreateDirectory</B> method.</param>
		public static void EndCreateDirectory(this Scp instance, IAsyncResult asyncResult)
		{
		    // Pairs with BeginCreateDirectory.
		    instance.EndCreateDirectory(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to put a file on the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="sourceStream">Source data stream.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="callback">The callback used when the upload is complete.</param>
		/// <param name="state">A user object to be passed to the callback method.</param>
		/// <returns>IAsyncResult object used to identify the operation.</returns>
		public static IAsyncResult BeginPutFile(this Scp instance, Stream sourceStream, string remotePath, AsyncCallback callback, object state)
		{
		    // This method neither opens nor closes sourceStream; it only hands it on.
		    return instance.BeginPutFile(sourceStream, remotePath, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to put a file on the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="localPath">The local file path to be uploaded.</param>
		/// <param name="remotePath">Path to the remote file.</param>
		/// <param name="callback">The callback used when the upload is complete.</param>
		/// <param name="state">A user object to be passed to the callback method.</param>
		/// <returns>IAsyncResult object used to identify the operation.</returns>
		public static IAsyncResult BeginPutFile(this Scp instance, string localPath, string remotePath, AsyncCallback callback, object state)
		{
		    // The overload is chosen by the static type of the first argument, so a bare null
		    // literal there matches both the Stream and the string overload and does not compile.
		    return instance.BeginPutFile(localPath, remotePath, callback, state);
		}

		/// <summary>
		/// Ends a pending operation to upload a file.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>PutFile</B> method.</param>
		/// <returns>The number of bytes uploaded.</returns>
		public static long EndPutFile(this Scp instance, IAsyncResult asyncResult)
		{
		    // Returns a long, so byte counts above int.MaxValue (2,147,483,647) can be reported.
		    return instance.EndPutFile(asyncResult);
		}

		/// <summary>
		/// Begins an asynchronous operation to get a file from the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="remotePath">Path to remote file.</param>
		/// <param name="localPath">Path to local file.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginGetFile(this Scp instance, string remotePath, string localPath, AsyncCallback callback, object state)
		{
		    // Path overload; the local file is named by path rather than supplied as a stream.
		    return instance.BeginGetFile(remotePath, localPath, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous operation to get a file from the server.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="remotePath">Path to remote file.</param>
		/// <param name="outputStream">Stream where to write the content to.</param>
		/// <param name="callback">Method to be called when the asynchronous operation is completed.</param>
		/// <param name="state">User-defined object passed to the target method.</param>
		public static IAsyncResult BeginGetFile(this Scp instance, string remotePath, Stream outputStream, AsyncCallback callback, object state)
		{
		    // This method neither opens nor closes outputStream; it only hands it on.
		    return instance.BeginGetFile(remotePath, outputStream, callback, state);
		}

		/// <summary>
		/// Ends a pending operation to download a file.
		/// </summary>
		/// <param name="instance">Instance to be used for the operation.</param>
		/// <param name="asyncResult">The result of the asynchronous operation, returned by a call to 
		/// the <B>GetFile</B> method.</param>
		/// <returns>The number of bytes downloaded.</returns>
		public static long EndGetFile(this Scp instance, IAsyncResult asyncResult)
		{
		    // A long, like EndPutFile, so files larger than 2 GiB report their full size.
		    return instance.EndGetFile(asyncResult);
		}
    }
}
