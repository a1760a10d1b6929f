using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading.Tasks;
using Rebex;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// Provides client-side SFTP communication.
	/// </summary>
	public partial class Sftp : NetworkSession, IFtp, IDisposable
	{
		#region Connect

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private void rykmu(IAsyncResult asyncResult, string methodName)
		{
			// Unlike most End methods below, the name handed to EndOperation comes from the caller,
			// together with a single cda value.
			EndOperation(asyncResult, this, methodName, new Enum[] { Sftp.cda.fhnaz });
		}

		#endregion

		#region Disconnect

		/// <summary>
		/// Begins an asynchronous Disconnect operation.
		/// </summary>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		internal IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
		{
			// Disconnect has no arguments to validate, so nothing throws before the operation
			// starts. The state is passed on directly and also wrapped in an OperationState as the only
			// array element.
			return jygnl(false, this, Sftp.cda.nagih, callback, state, new object[] { new OperationState(state) });
		}

		/// <summary>
		/// Disconnects from a remote server.
		/// </summary>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		public Task DisconnectAsync(object state = null)
		{
			// Must stay paired with BeginDisconnect, using the same cda value and one-element
			// array. CreateTask<object> is used because the operation yields no value.
			return CreateTask<object>(this, Sftp.cda.nagih, state, new object[] { new OperationState(state) });
		}

		/// <summary>
		/// One End method serves Disconnect, with the name fixed here rather than taken from the
		/// caller.
		/// </summary>
		internal void EndDisconnect(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, this, "Disconnect", new Enum[] { Sftp.cda.nagih });
		}

		#endregion

		#region Login

		/// <summary>
		/// Begins an asynchronous interactive Login operation.
		/// </summary>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="InvalidOperationException">AuthenticationRequest event must be registered first.</exception>
		internal IAsyncResult BeginLogin(AsyncCallback callback, object state)
		{
			if (vrokq is null) throw new InvalidOperationException("AuthenticationRequest event must be registered first.");
			// Checked before anything is started, so a missing handler surfaces as a synchronous
			// InvalidOperationException on the calling thread instead of through the returned
			// IAsyncResult. The test is on vrokq; the message names the AuthenticationRequest
			// event.
			return jygnl(false, this, Sftp.cda.fszjj, callback, state, new object[] { null, null, null, new OperationState(state) });
		}

		/// <summary>
		/// Starts interactive authentication to the server.
		/// </summary>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="InvalidOperationException">AuthenticationRequest event must be registered first.</exception>
		public Task LoginAsync(object state = null)
		{
			// Same check as BeginLogin. LoginAsync is not an async method, so the exception is
			// thrown by the call itself rather than stored in a faulted Task.
			if (vrokq is null) throw new InvalidOperationException("AuthenticationRequest event must be registered first.");
			return CreateTask<object>(this, Sftp.cda.fszjj, state, new object[] { null, null, null, new OperationState(state) });
		}

		/// <summary>
		/// Begins an asynchronous interactive Login operation for the specified user.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="InvalidOperationException">AuthenticationRequest event must be registered first.</exception>
		internal IAsyncResult BeginLogin(string userName, AsyncCallback callback, object state)
		{
			// Only vrokq is checked here; the user name is passed through as given, so null and
			// empty are both accepted, unlike in the password and key overloads.
			if (vrokq is null) throw new InvalidOperationException("AuthenticationRequest event must be registered first.");
			return jygnl(false, this, Sftp.cda.fszjj, callback, state, new object[] { userName, null, null, new OperationState(state) });
		}

		/// <summary>
		/// Authenticates to the server.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="InvalidOperationException">AuthenticationRequest event must be registered first.</exception>
		public Task LoginAsync(string userName, object state = null)
		{
			// Same rule as the Begin overload: only vrokq is checked, and userName may be null or
			// empty.
			if (vrokq is null) throw new InvalidOperationException("AuthenticationRequest event must be registered first.");
			return CreateTask<object>(this, Sftp.cda.fszjj, state, new object[] { userName, null, null, new OperationState(state) });
		}

		/// <summary>
		/// Begins an asynchronous password Login operation.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user. This cannot be null or empty string.</param>
		/// <param name="password">A String that contains the password to be used to verify the identity of the user. This cannot be null.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentException">The argument is an empty string.</exception>
		internal IAsyncResult BeginLogin(string userName, string password, AsyncCallback callback, object state)
		{
			// Null is tested before Length so that an absent name gives ArgumentNullException
			// rather than a NullReferenceException from the length test.
			if (userName is null) throw new ArgumentNullException("userName");
			if (userName.Length == 0) throw new ArgumentException("String cannot have zero length.", "userName");
			// Only null is rejected: an empty password string passes and is placed in the password
			// slot.
			if (password is null) throw new ArgumentNullException("password");
			// The private key slot stays null, so this is the password-only shape of the niBxE
			// argument array.
			return jygnl(false, this, Sftp.cda.fszjj, callback, state, new object[] { userName, password, null, new OperationState(state) });
		}

		/// <summary>
		/// Authenticates to the server using a password.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user. This cannot be null or an empty string.</param>
		/// <param name="password">A String that contains the password to be used to verify the identity of the user. This cannot be null.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentException">The argument is an empty string.</exception>
		public Task LoginAsync(string userName, string password, object state = null)
		{
			if (userName is null) throw new ArgumentNullException("userName");
			if (userName.Length == 0) throw new ArgumentException("String cannot have zero length.", "userName");
			// Same three checks, in the same order, as the password BeginLogin. Keep both in step
			// so the two call styles reject the same inputs.
			if (password is null) throw new ArgumentNullException("password");
			return CreateTask<object>(this, Sftp.cda.fszjj, state, new object[] { userName, password, null, new OperationState(state) });
		}

		/// <summary>
		/// Begins an asynchronous private key Login operation.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user. This cannot be null or empty string.</param>
		/// <param name="privateKey">The key to be used to verify the client's identity.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentException">The argument is an empty string.</exception>
		internal IAsyncResult BeginLogin(string userName, SshPrivateKey privateKey, AsyncCallback callback, object state)
		{
			if (userName is null) throw new ArgumentNullException("userName");
			if (userName.Length == 0) throw new ArgumentException("String cannot have zero length.", "userName");
			// The key takes the place of the password check, and the password slot is left null in
			// the array below.
			if (privateKey is null) throw new ArgumentNullException("privateKey");
			return jygnl(false, this, Sftp.cda.fszjj, callback, state, new object[] { userName, null, privateKey, new OperationState(state) });
		}

		/// <summary>
		/// Authenticates to the server using a private key.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user. This cannot be null or an empty string.</param>
		/// <param name="privateKey">The key to be used to verify the client's identity.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentException">The argument is an empty string.</exception>
		public Task LoginAsync(string userName, SshPrivateKey privateKey, object state = null)
		{
			if (userName is null) throw new ArgumentNullException("userName");
			if (userName.Length == 0) throw new ArgumentException("String cannot have zero length.", "userName");
			if (privateKey is null) throw new ArgumentNullException("privateKey");
			return CreateTask<object>(this, Sftp.cda.fszjj, state, new object[] { userName, null, privateKey, new OperationState(state) });
		}

		/// <summary>
		/// Begins an asynchronous Login operation using a password and/or a private key.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user. This cannot be null or empty string.</param>
		/// <param name="password">A String that contains the password to be used to verify the identity of the client.</param>
		/// <param name="privateKey">The key to be used to verify the client's identity.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentException">The argument is an empty string, or neither password nor private key is specified.</exception>
		internal IAsyncResult BeginLogin(string userName, string password, SshPrivateKey privateKey, AsyncCallback callback, object state)
		{
			if (userName is null) throw new ArgumentNullException("userName");
			if (userName.Length == 0) throw new ArgumentException("String cannot have zero length.", "userName");
			// At least one credential is required, and both may be given. The test is on null
			// only: ("", null) is accepted, (null, key) is accepted, (null, null) throws. The
			// exception carries no parameter name because it concerns two arguments.
			if (password is null && privateKey is null) throw new ArgumentException("Either private key or password must be specified.");
			return jygnl(false, this, Sftp.cda.fszjj, callback, state, new object[] { userName, password, privateKey, new OperationState(state) });
		}

		/// <summary>
		/// Authenticates to the server using a password and/or a private key.
		/// </summary>
		/// <param name="userName">A String that contains the name of the user. This cannot be null or an empty string.</param>
		/// <param name="password">A String that contains the password to be used to verify the identity of the client.</param>
		/// <param name="privateKey">The key to be used to verify the client's identity.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentException">The argument is an empty string, or neither password nor private key is specified.</exception>
		public Task LoginAsync(string userName, string password, SshPrivateKey privateKey, object state = null)
		{
			if (userName is null) throw new ArgumentNullException("userName");
			if (userName.Length == 0) throw new ArgumentException("String cannot have zero length.", "userName");
			// Same rule as the Begin overload: (null, null) throws, while ("", null) and (null,
			// key) are accepted.
			if (password is null && privateKey is null) throw new ArgumentException("Either private key or password must be specified.");
			return CreateTask<object>(this, Sftp.cda.fszjj, state, new object[] { userName, password, privateKey, new OperationState(state) });
		}

		/// <summary>
		/// Begins an asynchronous GSS-API Login operation.
		/// </summary>
		/// <param name="credentials">The GSS-API credentials.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		internal IAsyncResult BeginLogin(SshGssApiCredentials credentials, AsyncCallback callback, object state)
		{
			// GSS-API login starts mngbM rather than niBxE, with a two-slot array of credentials
			// and wrapped state. It does not share the four-slot layout of the other Login
			// overloads, and no user name is taken.
			if (credentials is null) throw new ArgumentNullException("credentials");
			return jygnl(false, this, Sftp.cda.eikmk, callback, state, new object[] { credentials, new OperationState(state) });
		}

		/// <summary>
		/// Authenticates to the server using GSS-API.
		/// </summary>
		/// <param name="credentials">The GSS-API credentials.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		public Task LoginAsync(SshGssApiCredentials credentials, object state = null)
		{
			if (credentials is null) throw new ArgumentNullException("credentials");
			return CreateTask<object>(this, Sftp.cda.eikmk, state, new object[] { credentials, new OperationState(state) });
		}

		/// <summary>
		/// This is the only End method in the Login region. It passes two cda values to EndOperation where
		/// the other End methods pass one.
		/// </summary>
		internal void EndLogin(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, this, "Login", new Enum[] { Sftp.cda.fszjj, Sftp.cda.eikmk });
		}

		#endregion

		#region Bind

		/// <summary>
		/// Begins an asynchronous Bind operation.
		/// </summary>
		/// <param name="session">An established <see cref="SshSession"/> with which to bind.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="InvalidOperationException">Not authenticated to the server.</exception>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		internal IAsyncResult BeginBind(SshSession session, AsyncCallback callback, object state)
		{
			// The null test must come before IsAuthenticated is read; otherwise a null session
			// would raise NullReferenceException instead of ArgumentNullException.
			if (session is null) throw new ArgumentNullException("session");
			// Binding requires a session that has already authenticated. An unauthenticated one is
			// rejected before bbcau runs or any operation starts.
			if (!session.IsAuthenticated) throw new InvalidOperationException("Not authenticated to the server.");
			// bbcau is called only after both checks pass and before the operation is started, so
			// it never runs for a rejected session.
			bbcau();
			return jygnl(false, this, Sftp.cda.xrqwt, callback, state, new object[] { session, new OperationState(state) });
		}

		/// <summary>
		/// Binds to an existing <see cref="SshSession"/> and starts an SFTP session.
		/// </summary>
		/// <param name="session">An established <see cref="SshSession"/> with which to bind.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="InvalidOperationException">Not authenticated to the server.</exception>
		/// <exception cref="ArgumentNullException">Argument cannot be null.</exception>
		public Task BindAsync(SshSession session, object state = null)
		{
			if (session is null) throw new ArgumentNullException("session");
			if (!session.IsAuthenticated) throw new InvalidOperationException("Not authenticated to the server.");
			// Same order as BeginBind: check for null, check authentication, call bbcau, then
			// start.
			bbcau();
			return CreateTask<object>(this, Sftp.cda.xrqwt, state, new object[] { session, new OperationState(state) });
		}

		internal void EndBind(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, this, "Bind", new Enum[] { Sftp.cda.xrqwt });
		}

		#endregion

		#region UploadFile

		/// <summary>
		/// Begins an asynchronous upload of a local file to the server.
		/// </summary>
		/// <param name="openMode">The mode in which to open the remote file.</param>
		/// <param name="remotePath">The name and path of the remote file.</param>
		/// <param name="localPath">The name and path of the local file.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="localOffset">The position in the local file.</param>
		/// <param name="length">The number of bytes to transfer or -1 to transfer the whole file.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private IAsyncResult BeginUploadFile(draralor.stgmo openMode, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc options, AsyncCallback callback, object state)
		{
			// Local arguments are checked before remote ones here, while the download methods
			// check the remote path first. When several arguments are bad, the reported exception
			// depends on this order.
			kdqsk(localPath);
			if (localOffset < 0) throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");
			zxvug(remotePath);
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			// -1 is the only allowed negative length and means the whole file, and 0 passes. For
			// example, -1 and 0 are accepted while -2 throws ArgumentOutOfRangeException. Offsets,
			// by contrast, must be 0 or more.
			if (length < -1L) throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");
			// Upload-to-file layout is open mode, wrapped state, remote path, local path, remote
			// offset, local offset, length, options. The Task variant below must build the
			// identical array for OTIzH.
			return jygnl(false, this, Sftp.cda.agucr, callback, state, new object[] { openMode, new OperationState(state), remotePath, localPath, remoteOffset, localOffset, length, options });
		}

		/// <summary>
		/// Uploads a local file to the server.
		/// </summary>
		/// <param name="openMode">The mode in which to open the remote file.</param>
		/// <param name="remotePath">The name and path of the remote file.</param>
		/// <param name="localPath">The name and path of the local file.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="localOffset">The position in the local file.</param>
		/// <param name="length">The number of bytes to transfer or -1 to transfer the whole file.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private Task<long> UploadFileAsync(draralor.stgmo openMode, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc options, object state = null)
		{
			kdqsk(localPath);
			if (localOffset < 0) throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");
			zxvug(remotePath);
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			if (length < -1L) throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");
			// CreateTask<long> matches the long that EndUploadFile unboxes. The result type and the
			// argument array must match BeginUploadFile.
			return CreateTask<long>(this, Sftp.cda.agucr, state, new object[] { openMode, new OperationState(state), remotePath, localPath, remoteOffset, localOffset, length, options });
		}

		/// <summary>
		/// Begins an asynchronous upload of a stream to the server.
		/// </summary>
		/// <param name="openMode">The mode in which to open the remote file.</param>
		/// <param name="remotePath">The remote path to save.</param>
		/// <param name="sourceStream">Source stream.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="length">Number of bytes to transfer. Use -1 to transfer the whole stream.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private IAsyncResult BeginUploadFile(draralor.stgmo openMode, string remotePath, Stream sourceStream, long remoteOffset, long length, draralor.iifoc options, AsyncCallback callback, object state)
		{
			// The remote path is checked before the stream, so with both bad the remote path error
			// is reported.
			zxvug(remotePath);
			if (sourceStream is null) throw new ArgumentNullException("sourceStream", "Stream cannot be null.");
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			// Same length rule as the file upload: -1 for the whole stream, anything below -1
			// throws.
			if (length < -1L) throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");
			// Stream upload starts IZtGL with a seven-slot array that has no local path or local
			// offset, so it is not interchangeable with the OTIzH layout.
			return jygnl(false, this, Sftp.cda.osgle, callback, state, new object[] { openMode, new OperationState(state), remotePath, sourceStream, remoteOffset, length, options });
		}

		/// <summary>
		/// Uploads a stream to the server.
		/// </summary>
		/// <param name="openMode">The mode in which to open the remote file.</param>
		/// <param name="remotePath">The remote path to save.</param>
		/// <param name="sourceStream">Source stream.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="length">Number of bytes to transfer. Use -1 to transfer the whole stream.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private Task<long> UploadFileAsync(draralor.stgmo openMode, string remotePath, Stream sourceStream, long remoteOffset, long length, draralor.iifoc options, object state = null)
		{
			zxvug(remotePath);
			if (sourceStream is null) throw new ArgumentNullException("sourceStream", "Stream cannot be null.");
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			if (length < -1L) throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");
			return CreateTask<long>(this, Sftp.cda.osgle, state, new object[] { openMode, new OperationState(state), remotePath, sourceStream, remoteOffset, length, options });
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private long EndUploadFile(IAsyncResult asyncResult, string methodName)
		{
			// The cast unboxes whatever EndOperation returns and requires a boxed long; a null or another
			// type throws here. The caller names the method through methodName, and both cda
			// values are passed with it.
			return (long)EndOperation(asyncResult, this, methodName, new Enum[] { Sftp.cda.agucr, Sftp.cda.osgle });
		}

		#endregion

		#region DownloadFile

		/// <summary>
		/// Begins an asynchronous download of a remote file to a local file.
		/// </summary>
		/// <param name="openMode">The mode in which to open the local file.</param>
		/// <param name="remotePath">The name and path of the remote file.</param>
		/// <param name="localPath">The name and path of the local file.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="localOffset">The position in the local file.</param>
		/// <param name="length">The number of bytes to transfer.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private IAsyncResult BeginDownloadFile(FileMode openMode, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc options, AsyncCallback callback, object state)
		{
			// Remote path first, then local path, then offsets: the reverse of the upload order
			// for the two paths.
			zxvug(remotePath);
			kdqsk(localPath);
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			if (localOffset < 0) throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");
			// Same eight-slot order as the file upload. Here, though, the open mode is a FileMode
			// for the local file, whereas upload passes a draralor.stgmo for the remote one.
			return jygnl(false, this, Sftp.cda.spopf, callback, state, new object[] { openMode, new OperationState(state), remotePath, localPath, remoteOffset, localOffset, length, options });
		}

		/// <summary>
		/// Downloads a remote file to a local file.
		/// </summary>
		/// <param name="openMode">The mode in which to open the local file.</param>
		/// <param name="remotePath">The name and path of the remote file.</param>
		/// <param name="localPath">The name and path of the local file.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="localOffset">The position in the local file.</param>
		/// <param name="length">The number of bytes to transfer.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private Task<long> DownloadFileAsync(FileMode openMode, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc options, object state = null)
		{
			zxvug(remotePath);
			kdqsk(localPath);
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			if (localOffset < 0) throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");
			// Must build the same array as BeginDownloadFile for AhAOU; only the start call
			// differs.
			return CreateTask<long>(this, Sftp.cda.spopf, state, new object[] { openMode, new OperationState(state), remotePath, localPath, remoteOffset, localOffset, length, options });
		}

		/// <summary>
		/// Begins an asynchronous download of a remote file to a stream.
		/// </summary>
		/// <param name="remotePath">The remote path of the source file.</param>
		/// <param name="outputStream">Destination stream.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="length">Number of bytes to transfer.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private IAsyncResult BeginDownloadFile(string remotePath, Stream outputStream, long remoteOffset, long length, draralor.iifoc options, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			if (outputStream is null) throw new ArgumentNullException("outputStream", "Stream cannot be null.");
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			// Stream download has no open mode, so the wrapped state moves to the first slot:
			// state, remote path, stream, remote offset, length, options.
			return jygnl(false, this, Sftp.cda.hjhps, callback, state, new object[] { new OperationState(state), remotePath, outputStream, remoteOffset, length, options });
		}

		/// <summary>
		/// Downloads a remote file to a stream.
		/// </summary>
		/// <param name="remotePath">The remote path of the source file.</param>
		/// <param name="outputStream">Destination stream.</param>
		/// <param name="remoteOffset">The position in the remote file.</param>
		/// <param name="length">Number of bytes to transfer.</param>
		/// <param name="options">Transfer options.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The argument is out of range of valid values.</exception>
		private Task<long> DownloadFileAsync(string remotePath, Stream outputStream, long remoteOffset, long length, draralor.iifoc options, object state = null)
		{
			zxvug(remotePath);
			if (outputStream is null) throw new ArgumentNullException("outputStream", "Stream cannot be null.");
			if (remoteOffset < 0) throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");
			return CreateTask<long>(this, Sftp.cda.hjhps, state, new object[] { new OperationState(state), remotePath, outputStream, remoteOffset, length, options });
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		private long EndDownloadFile(IAsyncResult asyncResult, string methodName)
		{
			// As with EndUploadFile, the result must be a boxed long to survive the cast. It is
			// the value that DownloadFileAsync exposes as Task<long>.
			return (long)EndOperation(asyncResult, this, methodName, new Enum[] { Sftp.cda.spopf, Sftp.cda.hjhps });
		}

		#endregion

		#region Rename

		/// <summary>
		/// Begins an asynchronous Rename operation.
		/// </summary>
		/// <param name="fromPath">The remote path of the source.</param>
		/// <param name="toPath">The remote path of the destination.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		internal IAsyncResult BeginRename(string fromPath, string toPath, AsyncCallback callback, object state)
		{
			// Both paths go through exubb with the same uzlkm and their own parameter name.
			// fromPath is checked first, so if both are bad the exception names fromPath.
			exubb(fromPath, "fromPath", uzlkm);
			exubb(toPath, "toPath", uzlkm);
			// Unlike the transfers, the wrapped state sits in the last slot here, after the two
			// paths.
			return jygnl(false, this, Sftp.cda.nwaoo, callback, state, new object[] { fromPath, toPath, new OperationState(state) });
		}

		/// <summary>
		/// Renames a file or directory on the remote server.
		/// </summary>
		/// <param name="fromPath">The remote path of the source.</param>
		/// <param name="toPath">The remote path of the destination.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		public Task RenameAsync(string fromPath, string toPath, object state = null)
		{
			exubb(fromPath, "fromPath", uzlkm);
			exubb(toPath, "toPath", uzlkm);
			return CreateTask<object>(this, Sftp.cda.nwaoo, state, new object[] { fromPath, toPath, new OperationState(state) });
		}

		internal void EndRename(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, this, "Rename", new Enum[] { Sftp.cda.nwaoo });
		}

		#endregion

		#region DeleteFile

		/// <summary>
		/// Begins an asynchronous DeleteFile operation.
		/// </summary>
		/// <param name="remotePath">The remote path to delete.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		internal IAsyncResult BeginDeleteFile(string remotePath, AsyncCallback callback, object state)
		{
			// The path is validated before kdyom sees it, so kdyom is never called with an input
			// that zxvug rejects.
			zxvug(remotePath);
			// The array holds the path twice, as given and as returned by kdyom, both taken from
			// the same argument at call time.
			return jygnl(false, this, Sftp.cda.mbzhr, callback, state, new object[] { new OperationState(state), remotePath, kdyom(remotePath) });
		}

		/// <summary>
		/// Deletes a file on the remote server.
		/// </summary>
		/// <param name="remotePath">The remote path to delete.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		public Task DeleteFileAsync(string remotePath, object state = null)
		{
			zxvug(remotePath);
			// Must match BeginDeleteFile slot for slot, with the same zxvug check run first.
			return CreateTask<object>(this, Sftp.cda.mbzhr, state, new object[] { new OperationState(state), remotePath, kdyom(remotePath) });
		}

		internal void EndDeleteFile(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, this, "DeleteFile", new Enum[] { Sftp.cda.mbzhr });
		}

		#endregion

		#region Delete

		/// <summary>
		/// Begins an asynchronous deletion of a file or directory tree.
		/// </summary>
		/// <param name="remotePath">The remote path to delete.</param>
		/// <param name="traversalMode">Directory structure traversal mode.</param>
		/// <param name="callback">The AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		internal IAsyncResult BeginDelete(string remotePath, TraversalMode traversalMode, AsyncCallback callback, object state)
		{
			zxvug(remotePath);
			// Checks run in order: path, traversal mode, then eorwz with both values and the
			// result of xwqbw(). A bad mode is therefore reported before any combined check.
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			// The log entry is written only after all checks pass, so rejected calls leave no
			// "Calling Delete" line.
			labne(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			// Deleting appears twice, as the first slot and inside the scqtq, and the two must
			// agree. xwqbw() is called again here, separately from the check above.
			// Settings.MultiFileLinkMode is read at call time and that value goes into the array.
			// Existing files are fixed to ThrowException.
			object[] arguments = { Rebex.IO.TransferAction.Deleting, new OperationState(state), new draralor.scqtq(xwqbw(), remotePath, traversalMode, Rebex.IO.TransferAction.Deleting, false), null, Rebex.IO.TransferMethod.Copy, Rebex.IO.MoveMode.All, Settings.MultiFileLinkMode, Rebex.IO.ActionOnExistingFiles.ThrowException };
			return jygnl(false, this, Sftp.cda.triox, callback, state, arguments);
		}

		/// <summary>
		/// Deletes a file or whole directory tree on the remote server.
		/// </summary>
		/// <param name="remotePath">The remote path to delete.</param>
		/// <param name="traversalMode">Directory structure traversal mode.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>A Task object that represents the currently executing operation.</returns>
		public Task DeleteAsync(string remotePath, TraversalMode traversalMode, object state = null)
		{
			zxvug(remotePath);
			draralor.adwnc.dhibo(traversalMode, "traversalMode");
			draralor.upqhc.eorwz(remotePath, traversalMode, xwqbw(), "remotePath");
			labne(LogLevel.Info, "Batch", "Calling Delete(string = '{0}', TraversalMode = '{1}').", new object[] { remotePath, traversalMode });
			object[] arguments = { Rebex.IO.TransferAction.Deleting, new OperationState(state), new draralor.scqtq(xwqbw(), remotePath, traversalMode, Rebex.IO.TransferAction.Deleting, false), null, Rebex.IO.TransferMethod.Copy, Rebex.IO.MoveMode.All, Settings.MultiFileLinkMode, Rebex.IO.ActionOnExistingFiles.ThrowException };
			// Same array and the same hdaGl start as BeginDelete; only the start call differs.
			return CreateTask<object>(this, Sftp.cda.triox, state, arguments);
		}

		/// <summary>
		/// Begins an asynchronous deletion of a set of remote files.
		/// </summary>
		/// <param name="set">The set of remote files to be deleted.</param>
		/// <param name="callback">An AsyncCallback delegate.</param>
		/// <param name="state">An object that contains state information for this request.</param>
		/// <returns>An IAsyncResult object that references the asynchronous request.</returns>
		/// <exception cref="ArgumentNullException">The argument is a null reference.</exception>
		internal IAsyncResult BeginDelete(FileSet set, AsyncCallback callback, object state)
		{
			// The null check must precede the log call, which reads set.BasePath.
			if (set is null) throw new ArgumentNullException("set", "Set cannot be null.");
			labne(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", new object[] { set.BasePath });
			// No path or traversal-mode checks are made for a set; only set.BasePath is read, for
			// the log. Every slot except the third matches the path-based Delete.
			object[] arguments = { Rebex.IO.TransferAction.Deleting, new OperationState(state), new draralor.scqtq(set), null, Rebex.IO.TransferMethod.Copy, Rebex.IO.MoveMode.All, Settings.MultiFileLinkMode, Rebex.IO.ActionOnExistingFiles.ThrowException };
			return jygnl(false, this, Sftp.cda.triox, callback, state, arguments);
		}
		#endregion
		
	}
}
