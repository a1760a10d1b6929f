using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Rebex.IO;
using Rebex.Security.Authentication;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	using IO = System.IO;

	public partial class Sftp : NetworkSession, IFtp
	{
		internal static readonly char[] SftpReservedDirChars = new char[] { '\0', '\x08', '\x10', '\x11', '\x12', '\x14', '\x15', '\x16', '\x17', '\x18', '\x19' };
		private static readonly char[] SftpReservedChars = SftpHelpers.GetReservedChars();

		/// <summary>
		/// Begins an asynchronous operation to return true if a file or directory specified by the path, false if not.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndDirectoryExists(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>
		internal IAsyncResult BeginDirectoryExists(string remotePath, AsyncCallback callback, object state)
		{
			// The path is checked before the operation is queued, so an invalid path throws here
			// rather than from EndDirectoryExists.
			EnsureValidPath(remotePath);
			// Every call gets its own AsyncState wrapping the caller's state object, so concurrent
			// operations do not share progress state.
			return BeginAsyncOperation(false, this, AsyncOperation.DirectoryExists, callback, state, remotePath, new AsyncState(state));
		}


		/// <summary>
		/// Returns true if a file or directory specified by the path, false if not.
		/// </summary>
		public Task<bool> DirectoryExistsAsync(string remotePath, object state = null)
		{
			EnsureValidPath(remotePath);
			return RunAsyncOperation<bool>(this, AsyncOperation.DirectoryExists, state, remotePath, new AsyncState(state));
		}

		/// <summary>
		/// Called by the NetworkSession after the async operation has completed, does some cleanup and returns the original result.
		/// </summary>
		internal bool EndDirectoryExists(IAsyncResult ar)
		{
			// The operation must produce a boxed bool, otherwise this unboxing cast throws
			// InvalidCastException.
			return (bool)EndAsyncOperation(ar, this, "DirectoryExists", AsyncOperation.DirectoryExists);
		}

		/// <summary>
		/// Begins an asynchronous operation to create a specified <paramref name="algorithm"/> checksum for the entire contents of the file.
		/// <para>
		/// The <paramref name="callback"/> method will be called when the operation is completed.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndGetChecksum(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </para>
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="algorithm">The checksum algorithm.</param>
		/// <param name="callback">The 
		/// <see cref="T:System.AsyncCallback"/> 
		/// delegate.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns>
		/// An <see cref="T:System.IAsyncResult"/> that references the asynchronous operation.
		/// </returns>
		internal IAsyncResult BeginGetChecksum(string remotePath, ChecksumAlgorithm algorithm, AsyncCallback callback, object state)
		{
			// Only the single identifier of a known algorithm is passed on; the whole file is
			// covered by offset 0 and count -1, with flags 0.
			string alg = ChecksumHelper.ToIdentifier(algorithm);
			// this overload does not support custom algorithms
			string[] algorithms = new string[] { alg };
			return BeginGetChecksum(new RemotePathInfo(remotePath), algorithms, 0, -1, 0, callback, state);
		}


		/// <summary>
		/// Begins an asynchronous operation to create a specified <paramref name="algorithm"/> checksum for the entire contents of the file.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndGetChecksum(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="algorithm">The checksum algorithm.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns></returns>
		public Task<Checksum> GetChecksumAsync(string remotePath, ChecksumAlgorithm algorithm, object state = null)
		{
			string alg = ChecksumHelper.ToIdentifier(algorithm);
			// this overload does not support custom algorithms
			string[] algorithms = new string[] { alg };
			return GetChecksumAsync(new RemotePathInfo(remotePath), algorithms, 0, -1, 0, state);
		}


		/// <summary>
		/// Begins an asynchronous operation to create a specified <paramref name="algorithm"/> checksum for the partial contents of the file.
		/// <para>
		/// The <paramref name="callback"/> method will be called when the operation is completed.
		/// </para>
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndGetChecksum(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="algorithm">The checksum algorithm.</param>
		/// <param name="offset">the starting point in the file from where computation will be done</param>
		/// <param name="count">the maximum number of bytes to compute, or -1 for the rest of the file</param>
		/// <param name="callback">The 
		/// <see cref="T:System.AsyncCallback"/> 
		/// delegate.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns>
		/// An <see cref="T:System.IAsyncResult"/> that references the asynchronous operation.
		/// </returns>
		internal IAsyncResult BeginGetChecksum(string remotePath, ChecksumAlgorithm algorithm, long offset, long count, AsyncCallback callback, object state)
		{
			// A single known algorithm over a byte range; count -1 means the rest of the file and
			// 0 is rejected by the overload called here.
			string alg = ChecksumHelper.ToIdentifier(algorithm);
			// this overload does not support custom algorithms
			string[] algorithms = new string[] { alg };
			return BeginGetChecksum(new RemotePathInfo(remotePath), algorithms, offset, count, 0, callback, state);
		}


		/// <summary>
		/// Begins an asynchronous operation to create a specified <paramref name="algorithm"/> checksum for the partial contents of the file.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndGetChecksum(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="algorithm">The checksum algorithm.</param>
		/// <param name="offset">the starting point in the file from where computation will be done</param>
		/// <param name="count">the maximum number of bytes to compute, or -1 for the rest of the file</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns></returns>
		public Task<Checksum> GetChecksumAsync(string remotePath, ChecksumAlgorithm algorithm, long offset, long count, object state = null)
		{
			string alg = ChecksumHelper.ToIdentifier(algorithm);
			// this overload does not support custom algorithms
			string[] algorithms = new string[] { alg };
			return GetChecksumAsync(new RemotePathInfo(remotePath), algorithms, offset, count, 0, state);
		}


		/// <summary>
		/// Called by the NetworkSession after the async operation has completed, does some cleanup and returns the computed checksum.
		/// </summary>
		internal Checksum EndGetChecksum(IAsyncResult ar)
		{
			return EndGetChecksum(ar, "GetChecksum");
		}


		/// <summary>
		/// Begins an asynchronous operation to return the computed checksum
		/// </summary>
		/// <param name="path">The remote file to process.</param>
		/// <param name="algorithms">array of checksum algorithm identifers</param>
		/// <param name="offset">the starting point in the file from where computation will be done</param>
		/// <param name="count">the maximum number of bytes to compute, or -1 for the rest of the file</param>
		/// <param name="flags">
		/// the checksum flags.
		/// </param>
		/// <param name="callback">The AsyncCallback delegate.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns>An IAsyncResult that references the asynchronous operation.</returns>
		internal IAsyncResult BeginGetChecksum(RemotePathInfo path, string[] algorithms, long offset, long count, int flags, AsyncCallback callback, object state)
		{
			// Paths marked as not needing validation skip EnsureValidPath; all other argument
			// checks still apply.
			if (path.NeedsValidation)
			{
				EnsureValidPath(path.Path);
			}


			// All arguments are checked before the operation is started, so bad input throws
			// directly on the calling thread instead of surfacing later from End or the task.
			if (offset < 0)
			{
				throw ExceptionFactory.CreateArgumentOutOfRangeException("offset", offset, "Argument is out of range of valid values.");
			}
			// Zero is rejected here, before negative counts are rewritten below, so a zero
			// reaching the operation always means "rest of the file". For example count -1 becomes
			// 0, while a caller's own 0 throws.
			if (count == 0)
			{
				throw ExceptionFactory.CreateArgumentOutOfRangeException("count", count, "Argument is out of range of valid values.");
			}
			if (algorithms == null)
			{
				throw new ArgumentNullException("algorithms");
			}
			if (algorithms.Length == 0)
			{
				throw new ArgumentException("Algorithms cannot be an empty array", "algorithms");
			}
			// Any negative count, not only -1, is treated as "to the end of the file".
			if (count < 0)
			{
				count = 0;
			}

			return BeginAsyncOperation(false, this, AsyncOperation.GetChecksum, callback, state, path, algorithms, offset, count, flags, true, new AsyncState(state));
		}


		/// <summary>
		/// Returns the computed checksum
		/// </summary>
		/// <param name="path">The remote file to process.</param>
		/// <param name="algorithms">array of checksum algorithm identifers</param>
		/// <param name="offset">the starting point in the file from where computation will be done</param>
		/// <param name="count">the maximum number of bytes to compute, or -1 for the rest of the file</param>
		/// <param name="flags">
		/// the checksum flags.
		/// </param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns></returns>
		internal Task<Checksum> GetChecksumAsync(RemotePathInfo path, string[] algorithms, long offset, long count, int flags, object state = null)
		{
			// Same checks and normalisation as BeginGetChecksum; keep the two in step so both
			// entry points accept identical input.
			if (path.NeedsValidation)
			{
				EnsureValidPath(path.Path);
			}

			if (offset < 0)
			{
				throw ExceptionFactory.CreateArgumentOutOfRangeException("offset", offset, "Argument is out of range of valid values.");
			}
			if (count == 0)
			{
				throw ExceptionFactory.CreateArgumentOutOfRangeException("count", count, "Argument is out of range of valid values.");
			}
			if (algorithms == null)
			{
				throw new ArgumentNullException("algorithms");
			}
			if (algorithms.Length == 0)
			{
				throw new ArgumentException("Algorithms cannot be an empty array", "algorithms");
			}
			if (count < 0)
			{
				count = 0;
			}

			// The operation yields a nullable Checksum and the converter unwraps it; a null result
			// makes Value throw InvalidOperationException.
			return RunAsyncOperation<Checksum, Checksum?>(this, AsyncOperation.GetChecksum, source => source.Value, state, path, algorithms, offset, count, flags, true, new AsyncState(state));
		}


        /// <summary>
        /// Called by the NetworkSession after the async operation has completed, does some cleanup and throws if there was an exception.
        /// </summary>
        [Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private Checksum EndGetChecksum(IAsyncResult ar, string methodName)
		{
			// Unwraps the nullable result the same way as the task variant, so a null result
			// throws here as well.
			return ((Checksum?)EndAsyncOperation(ar, this, methodName, AsyncOperation.GetChecksum)).Value;
		}


		/// <summary>
		/// Begins an asynchronous operation to open the specified file for random access.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndOpen(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="origin">A value of type SeekOrigin, which acts as the seek reference point.</param>
		/// <param name="offset">A long value that is the seek offset relative to the origin parameter.</param>
		/// <param name="callback">The 
		/// <see cref="T:System.AsyncCallback"/> 
		/// delegate.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns>
		/// An <see cref="T:System.IAsyncResult"/> that references the asynchronous operation.
		/// </returns>
		internal IAsyncResult BeginOpen(string remotePath, IO.SeekOrigin origin, long offset, AsyncCallback callback, object state)
		{
			// The path is validated before the origin and offset, so a call with both a bad path
			// and bad arguments reports the path.
			EnsureValidPath(remotePath);

			// The same argument check as OpenAsync and the create variants, so all four entry
			// points reject the same origin and offset pairs.
			CheckOpenArguments(origin, offset);
			return BeginAsyncOperation(false, this, AsyncOperation.Open, callback, state, remotePath, origin, offset, new AsyncState(state));
		}


		/// <summary>		
		/// Opens the specified file for random access.
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="origin">A value of type SeekOrigin, which acts as the seek reference point.</param>
		/// <param name="offset">A long value that is the seek offset relative to the origin parameter.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns></returns>
		internal Task<IO.Stream> OpenAsync(string remotePath, IO.SeekOrigin origin, long offset, object state = null)
		{
			EnsureValidPath(remotePath);

			CheckOpenArguments(origin, offset);
			return RunAsyncOperation<IO.Stream>(this, AsyncOperation.Open, state, remotePath, origin, offset, new AsyncState(state));
		}

		/// <summary>
		/// Called by the NetworkSession after the async operation has completed, does some cleanup and throws if there was an exception.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		private IO.Stream EndOpen(IAsyncResult ar, string methodName)
		{
			// The result is cast, not converted; the Open operation must yield a Stream or null.
			return (IO.Stream)EndAsyncOperation(ar, this, methodName, AsyncOperation.Open);
		}


		/// <summary>
		/// Begins an asynchronous operation to create the specified file for random access.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndCreate(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="origin">A value of type SeekOrigin, which acts as the seek reference point.</param>
		/// <param name="offset">A long value that is the seek offset relative to the origin parameter.</param>
		/// <param name="callback">The 
		/// <see cref="T:System.AsyncCallback"/> 
		/// delegate.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns>
		/// An <see cref="T:System.IAsyncResult"/> that references the asynchronous operation.
		/// </returns>
		internal IAsyncResult BeginCreate(string remotePath, IO.SeekOrigin origin, long offset, AsyncCallback callback, object state)
		{
			EnsureValidPath(remotePath);

			CheckOpenArguments(origin, offset);
			// Differs from BeginOpen only in the operation code; the arguments are passed in the
			// same order.
			return BeginAsyncOperation(false, this, AsyncOperation.Create, callback, state, remotePath, origin, offset, new AsyncState(state));
		}


		/// <summary>
		/// Creates the specified file for random access.
		/// </summary>
		/// <param name="remotePath">The remote file to process.</param>
		/// <param name="origin">A value of type SeekOrigin, which acts as the seek reference point.</param>
		/// <param name="offset">A long value that is the seek offset relative to the origin parameter.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns></returns>
		internal Task<IO.Stream> CreateAsync(string remotePath, IO.SeekOrigin origin, long offset, object state = null)
		{
			EnsureValidPath(remotePath);

			CheckOpenArguments(origin, offset);
			return RunAsyncOperation<IO.Stream>(this, AsyncOperation.Create, state, remotePath, origin, offset, new AsyncState(state));
		}

		/// <summary>
		/// Called by the NetworkSession after the async operation has completed, does some cleanup and throws if there was an exception.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		private IO.Stream EndCreate(IAsyncResult ar, string methodName)
		{
			return (IO.Stream)EndAsyncOperation(ar, this, methodName, AsyncOperation.Create);
		}

		/// <summary>
		/// Begins an asynchronous operation to keepalive SFTP session.
		/// <para>
		/// The return value is an <see cref="System.IAsyncResult"/> which references the asynchronous operation.
		/// The <see cref="M:Rebex.Net.Sftp.EndKeepAlive(System.IAsyncResult)"/> method should be called to obtain the actual result of the operation and to cleanup its resources.
		/// </para>
		/// </summary>		
		/// <param name="callback">The 
		/// <see cref="T:System.AsyncCallback"/> 
		/// delegate.</param>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns>
		/// An <see cref="T:System.IAsyncResult"/> that references the asynchronous operation.
		/// </returns>
		internal IAsyncResult BeginKeepAlive(AsyncCallback callback, object state)
		{
			return BeginAsyncOperation(false, this, AsyncOperation.KeepAlive, callback, state, new AsyncState(state));
		}


		/// <summary>
		/// Keeps the SFTP session alive.
		/// </summary>
		/// <param name="state">A user-defined object containing information about the operation.</param>
		/// <returns></returns>
		public Task KeepAliveAsync(object state = null)
		{
			// The operation's object result is discarded; the returned Task only reports
			// completion or failure.
			return RunAsyncOperation<object>(this, AsyncOperation.KeepAlive, state, new AsyncState(state));
		}


		/// <summary>
		/// Called by the NetworkSession after the async operation has completed, does some cleanup and throws if there was an exception.
		/// </summary>
		internal void EndKeepAlive(IAsyncResult ar)
		{
			// The result is discarded, but calling End is still needed to observe a failure and
			// release the operation.
			EndAsyncOperation(ar, this, "KeepAlive", AsyncOperation.KeepAlive);
		}

		/// <summary>
		/// Turns an operation's raw result into the task's result type, as in the Checksum? to
		/// Checksum unwrap used by GetChecksumAsync.
		/// </summary>
		private delegate TResult ResultConverter<out TResult, TSource>(TSource source);

		/// <summary>
		/// Each Begin or Run call and its matching End call must pass the same member, since End is
		/// given the operation code to check against the one that was started.
		/// </summary>
		private enum AsyncOperation : int
		{
			Connect = 0,
			Login = 1,
			Disconnect = 2,
			GetFile = 3,
			PutFile = 4,
			GetList = 5,
			GetRawList = 6,
			GetItems = 7,
			DeleteFile = 8,
			CreateDirectory = 9,
			RemoveDirectory = 10,
			ChangeDirectory = 11,
			GetCurrentDirectory = 12,
			Rename = 13,
			GetFileLength = 14,
			GetFileDateTime = 15,
			SetFileDateTime = 16,
			FileExists = 17,
			GetInfo = 18,
			SetInfo = 19,
			Download = 20,
			Upload = 21,
			Delete = 22,
			Traverse = 23,
			CreateSymlink = 24,
			ResolveSymlink = 25,
			CreateHardlink = 26,
			GetSpaceAvailable = 27,
			Transfer = 28,
			GetItemInfo = 29,
			DirectoryExists = 30,
			GetChecksum = 31,
			Open = 32,
			Create = 33,
			KeepAlive = 34,
		}
	}
}
