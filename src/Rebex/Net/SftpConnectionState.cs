using System;

namespace Rebex.Net
{
	/// <summary>
	/// Represents the SFTP connection state.
	/// </summary>
	[Serializable]
	public class SftpConnectionState
	{
		/// <summary>
		/// One shared connected instance with error code 0.
		/// </summary>
		internal static readonly SftpConnectionState ConnectedInstance = new SftpConnectionState(true, 0);
		private readonly bool connected;
		private readonly int errorCode;

		/// <summary>
		/// Gets a value indicating whether the SFTP connection is established.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the SFTP connection is established; otherwise, <see langword="false" />.
		/// </value>
		public bool Connected
		{
			get { return connected; }
		}

		/// <summary>
		/// Gets a value representing the native error code returned by underlying operating system call.
		/// </summary>
		/// <remarks>
		/// Value of this property is only valid when connection is not established 
		/// (<see cref="Connected"/> property is false).
		/// </remarks>
		/// <seealso cref="Connected"/>
		public int NativeErrorCode
		{
			get { return errorCode; }
		}

		internal SftpConnectionState(bool connected, int errorCode)
		{
			this.connected = connected;
			this.errorCode = errorCode;
		}
	}
}
