using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// The exception thrown when a TLS/SSL operation fails. It may carry the alert that was sent or
	/// received.
	/// </summary>
	[Serializable]
	public class TlsException : NetworkSessionException
	{
		/// <summary>
		/// The alert's level and description, or null when there is no alert.
		/// </summary>
		internal vmoua? abwfo;

		/// <summary>
		/// True when the alert came from the peer.
		/// </summary>
		internal bool ahjpr;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public TlsException()
		{
			Status = NetworkSessionExceptionStatus.ProtocolError;
		}

		/// <summary>
		/// Creates a new instance with the specified message.
		/// </summary>
		public TlsException(string message) : this(message, (Exception)null)
		{
		}

		/// <summary>
		/// Creates a new instance with the specified message and inner exception.
		/// </summary>
		public TlsException(string message, Exception innerException) : base(message, innerException)
		{
			Status = NetworkSessionExceptionStatus.ProtocolError;
		}

		internal TlsException(qgcxo description) : this(cdlnx.Fatal, description, null, null)
		{
		}

		internal TlsException(qgcxo description, string message) : this(cdlnx.Fatal, description, message, null)
		{
		}

		internal TlsException(qgcxo description, Exception innerException) : this(cdlnx.Fatal, description, null, innerException)
		{
		}

		/// <summary>
		/// An alert of the given level and description, sent by this side. A null message becomes
		/// the alert's name.
		/// </summary>
		internal TlsException(cdlnx level, qgcxo description, string message, Exception innerException)
			: base(message ?? licmh.cubxy("TLS alert: {0}.", new object[] { description }), innerException)
		{
			abwfo = new vmoua((byte)level, (byte)description);
			Status = NetworkSessionExceptionStatus.ProtocolError;
		}

		/// <summary>
		/// Creates a new instance from serialized data.
		/// </summary>
		protected TlsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Turns a cancelled operation into a timeout failure, as the synchronous members report it.
		/// </summary>
		internal static TlsException debzo(TaskCanceledException exception)
		{
			return new TlsException("The operation was not completed within the specified time limit.", exception)
			{
				Status = NetworkSessionExceptionStatus.Timeout
			};
		}
	}
}
