using System;
using System.Runtime.Serialization;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Exception thrown by <see cref="SshSession"/> and <see cref="SshChannel"/>. An SSH error code
	/// (RFC 4253 §11.1) is kept as <see cref="NetworkSessionException.ProtocolCode"/>, and
	/// Data["SshRemote"] tells whether the server sent it.
	/// </summary>
	[Serializable]
	public class SshException : NetworkSessionException
	{
		/// <summary>
		/// Gets the status of the exception.
		/// </summary>
		public new SshExceptionStatus Status
		{
			get { return Data["SshStatus"] is SshExceptionStatus ? (SshExceptionStatus)Data["SshStatus"] : SshExceptionStatus.UnclassifiableError; }
			private set
			{
				Data["SshStatus"] = value;
				NetworkSessionExceptionStatus status;
				switch (value)
				{
					case SshExceptionStatus.ConnectFailure: status = NetworkSessionExceptionStatus.ConnectFailure; break;
					case SshExceptionStatus.ConnectionClosed: status = NetworkSessionExceptionStatus.ConnectionClosed; break;
					case SshExceptionStatus.ProtocolError: status = NetworkSessionExceptionStatus.ProtocolError; break;
					case SshExceptionStatus.UnexpectedMessage: status = NetworkSessionExceptionStatus.ServerProtocolViolation; break;
					case SshExceptionStatus.Timeout: status = NetworkSessionExceptionStatus.Timeout; break;
					case SshExceptionStatus.OperationFailure: status = NetworkSessionExceptionStatus.OperationFailure; break;
					case SshExceptionStatus.SocketError: status = NetworkSessionExceptionStatus.SocketError; break;
					default: status = NetworkSessionExceptionStatus.UnclassifiableError; break;
				}
				base.Status = status;
			}
		}

		/// <summary>
		/// The cause tag a key exchange sets when its key material deriver may be at fault.
		/// </summary>
		internal string jvlxd
		{
			get { return Data["SshCause"] as string; }
			set { Data["SshCause"] = value; }
		}

		internal SshException(usjdr code, string message)
			: this(code, message, null)
		{
		}

		internal SshException(usjdr code, string message, Exception innerException)
			: this(code, message, innerException, false)
		{
		}

		internal SshException(usjdr code, string message, Exception innerException, bool remote)
			: base(message, innerException)
		{
			ProtocolCode = ((int)code).ToString(System.Globalization.CultureInfo.InvariantCulture);
			Data["SshRemote"] = remote;
			switch (code)
			{
				case usjdr.AuthCancelledByUser:
				case usjdr.NoMoreAuthMethodsAvailable:
				case usjdr.IllegalUserName:
					Status = SshExceptionStatus.OperationFailure;
					break;
				case usjdr.ConnectionLost:
				case usjdr.ByApplication:
				case usjdr.TooManyConnections:
				case usjdr.HostNotAllowedToConnect:
					Status = remote ? SshExceptionStatus.ConnectionClosed : SshExceptionStatus.ProtocolError;
					break;
				default:
					Status = SshExceptionStatus.ProtocolError;
					break;
			}
		}

		internal SshException(SshExceptionStatus status, string message)
			: this(status, message, null)
		{
		}

		internal SshException(SshExceptionStatus status, string message, Exception innerException)
			: base(message, innerException)
		{
			Data["SshRemote"] = false;
			Status = status;
		}

		/// <summary>
		/// Initializes an instance of the exception using serialization data.
		/// </summary>
		protected SshException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The message to show: the server's own words are marked as such.
		/// </summary>
		internal string lcxcc()
		{
			if (Data["SshRemote"] is bool && (bool)Data["SshRemote"])
				return "The server closed the connection: " + Message;
			return Message;
		}

		internal string GenerateMessage()
		{
			return lcxcc();
		}
	}
}
