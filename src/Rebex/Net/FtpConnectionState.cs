using System;
using System.Net.Sockets;

namespace Rebex.Net
{
	/// <summary>
	/// Represents the FTP connection state.
	/// </summary>
	[Serializable]
	public class FtpConnectionState
	{
		/// <summary>
		/// One shared connected instance with error code 0. Its fields are readonly, so sharing it
		/// cannot leak changes.
		/// </summary>
		internal static readonly FtpConnectionState ConnectedState = new FtpConnectionState(true, 0);
		private readonly bool connected;
		private readonly int errorCode;

		/// <summary>
		/// Gets a value indicating whether the FTP connection is established.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the FTP connection is established; otherwise, <see langword="false" />.
		/// </value>
		public bool Connected
		{
			get { return connected; }
		}
		/// <summary>
		/// Gets a value representing the native error code returned by underlying operating system call.
		/// </summary>
		/// <value>
		/// A numerical value representing the native error code returned by underlying operating system call.
		/// </value>
		/// <remarks>
		/// Value of this property is only valid when connection is not established 
		/// (<see cref="Connected"/> property is false).
		/// </remarks>
		/// <seealso cref="Connected"/>
		public int NativeErrorCode
		{
			// This value means something only when Connected is false.
			get { return errorCode; }
		}

		internal FtpConnectionState(bool connected, int errorCode)
		{
			this.connected = connected;
			this.errorCode = errorCode;
		}
	}
}
