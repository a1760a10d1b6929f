using System;
using System.Runtime.Serialization;

namespace Rebex.Net
{
	/// <summary>
	/// The base of the FTP, SFTP, SCP and HTTP session exceptions. Like its subclasses it keeps its
	/// values in <see cref="Exception.Data"/> ("Status", "ProtocolCode", "ProtocolMessage"), so they
	/// travel with the exception.
	/// </summary>
	[Serializable]
	public class NetworkSessionException : Exception
	{
		/// <summary>
		/// Gets the session-independent status. A missing entry reads as UnclassifiableError.
		/// </summary>
		public NetworkSessionExceptionStatus Status
		{
			get { return Data["Status"] as NetworkSessionExceptionStatus? ?? NetworkSessionExceptionStatus.UnclassifiableError; }
			protected set { Data["Status"] = value; }
		}

		/// <summary>
		/// Gets the protocol error code sent by the server, or null.
		/// </summary>
		public string ProtocolCode
		{
			get { return Data["ProtocolCode"] as string; }
			protected set { Data["ProtocolCode"] = value; }
		}

		/// <summary>
		/// Gets the protocol error message sent by the server, or null.
		/// </summary>
		public string ProtocolMessage
		{
			get { return Data["ProtocolMessage"] as string; }
			protected set { Data["ProtocolMessage"] = value; }
		}

		public NetworkSessionException() { }

		public NetworkSessionException(string message) : base(message) { }

		public NetworkSessionException(string message, Exception innerException) : base(message, innerException) { }

		protected NetworkSessionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
