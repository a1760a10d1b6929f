using System.Net.Sockets;
using System.Runtime.Serialization;

namespace Rebex.Net
{
	/// <summary>
	/// Exception thrown by <see cref="Scp" />.
	/// </summary>
	[System.Serializable]
	public class ScpException: NetworkSessionException
	{
		/// <summary>
		/// Status and Transferred live in Exception.Data under these keys. Exception serializes
		/// Data itself, so the serialization constructor needs no extra code to carry them.
		/// </summary>
		const string statusKey = "ScpStatus";
		const string transferredKey = "ScpTransferred";

		/// <summary>
		/// Gets a status code reported by SCP.
		/// </summary>
		public ScpExceptionStatus Status
		{
			get 
			{ 
				object value = Data[statusKey];
				// Data is a public, writable dictionary. A missing entry or an entry of another
				// type reads as UnclassifiableError.
				return value is ScpExceptionStatus ? (ScpExceptionStatus)value : ScpExceptionStatus.UnclassifiableError;
			}
			private set 
			{ 
				Data[statusKey] = value;
				// Every write to Status also rewrites base.Status, which keeps the two in step.
				SetNetworkSessionExceptionStatus();
			}
		}

		/// <summary>
		/// Gets a number of bytes transferred before the exception occured.
		/// </summary>
		public long Transferred
		{
			get
			{
				object value = Data[transferredKey];
				// The entry must be a boxed long. A missing entry, or an int stored under the key,
				// reads as 0.
				return value is long ? (long)value : 0;
			}
			private set
			{
				Data[transferredKey] = value;
			}
		}

		/// <summary>
		/// Initializes an instance of the exception using serialization data.
		/// </summary>
		protected ScpException(SerializationInfo info, StreamingContext context): base(info, context) {}

		/// <summary>
		/// Initializes a new instance of the exception.
		/// </summary>
		public ScpException() : this("Unclassifiable SCP error.", null, ScpExceptionStatus.UnclassifiableError) { }

		/// <summary>
		/// Initializes a new instance of the exception with the specified error message.
		/// </summary>
		/// <param name="message">Error message</param>
		public ScpException(string message) : this(message, null, ScpExceptionStatus.UnclassifiableError) { }

		/// <summary>
		/// Initializes a new instance of the exception with the specified error message and specified status code.
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="status">Exception status</param>		
		public ScpException(string message, ScpExceptionStatus status) : this(message, null, status) { }

		/// <summary>
		/// Order matters here. Setting Status first also sets base.Status through the mapping. The
		/// last line then overwrites base.Status with the source's own base status, which can
		/// differ from the mapped value.
		/// </summary>
		internal ScpException(ScpException e) : base(e.Message, e)
		{
			Status = e.Status;
			Transferred = e.Transferred;
			base.Status = ((NetworkSessionException)e).Status;
		}

		internal ScpException(string message, ScpException inner, ScpExceptionStatus status, long transferred)
			: this(message, inner, status)
		{
			// Set after the chained constructor has already set Status.
			Transferred = transferred;
		}

		/// <summary>
		/// Initializes a new instance of the exception with the specified error message and a reference
		/// to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception</param>
		public ScpException(string message, System.Exception innerException)
			: this(message, innerException, ScpExceptionStatus.UnclassifiableError)
		{
		}

		/// <summary>
		/// Initializes a new instance of the exception with the specified error message, a reference
		/// to the inner exception that is the cause of this exception, and an <see cref="Status"/> error
		/// code.
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception</param>
		/// <param name="status">Exception status</param>		
		public ScpException(string message, System.Exception innerException, ScpExceptionStatus status)
			: base(message, innerException)
		{
			// Every constructor except the serialization one sets Status. That also sets
			// base.Status.
			Status = status;
		}

		/// <summary>
		/// Initializes a new instance of the exception with a reference to the inner exception that is the
		/// cause of this exception, and an <see cref="Status"/> error code.
		/// </summary>
		/// <param name="innerException">Inner exception</param>
		/// <param name="status">Exception status</param>		
		internal ScpException(SocketException innerException, ScpExceptionStatus status)
			: this(draralor.pdnzi.pgssz(innerException), innerException, status) { }

		/// <summary>
		/// Initializes a new instance of the exception with a reference to the inner exception that is the
		/// cause of this exception.
		/// </summary>
		/// <param name="e">Inner exception.</param>
		internal ScpException(SshException e)
			: base(e.GenerateMessage(), e)
		{
			// Only ConnectFailure and Timeout carry over. Every other SshException status is
			// reported as ConnectionClosed.
			switch (e.Status)
			{
				case SshExceptionStatus.ConnectFailure		: Status = ScpExceptionStatus.ConnectFailure;   break;
				case SshExceptionStatus.Timeout				: Status = ScpExceptionStatus.Timeout;          break;
				default										: Status = ScpExceptionStatus.ConnectionClosed; break;
			}
		}

		/// <summary>
		/// The mapping is many-to-one. ProxyNameResolutionFailure folds into NameResolutionFailure,
		/// and unlisted statuses become UnclassifiableError, so the SCP status cannot be recovered
		/// from base.Status.
		/// </summary>
		private void SetNetworkSessionExceptionStatus()
		{
			NetworkSessionExceptionStatus status;
			switch (Status)
			{
				case ScpExceptionStatus.ConnectFailure				: status = NetworkSessionExceptionStatus.ConnectFailure;		break;
				case ScpExceptionStatus.ConnectionClosed			: status = NetworkSessionExceptionStatus.ConnectionClosed;		break;
				case ScpExceptionStatus.SocketError					: status = NetworkSessionExceptionStatus.SocketError;			break;
				case ScpExceptionStatus.NameResolutionFailure		: status = NetworkSessionExceptionStatus.NameResolutionFailure;	break;
				case ScpExceptionStatus.ProtocolError				: status = NetworkSessionExceptionStatus.ProtocolError;			break;
				case ScpExceptionStatus.ProxyNameResolutionFailure	: status = NetworkSessionExceptionStatus.NameResolutionFailure;	break;
				case ScpExceptionStatus.UnclassifiableError			: status = NetworkSessionExceptionStatus.UnclassifiableError;	break;
				case ScpExceptionStatus.ServerProtocolViolation		: status = NetworkSessionExceptionStatus.ServerProtocolViolation;break;
				case ScpExceptionStatus.Timeout						: status = NetworkSessionExceptionStatus.Timeout;				break;
				case ScpExceptionStatus.AsyncError					: status = NetworkSessionExceptionStatus.AsyncError;			break;
				case ScpExceptionStatus.OperationFailure			: status = NetworkSessionExceptionStatus.OperationFailure;		break;
				default												: status = NetworkSessionExceptionStatus.UnclassifiableError;	break;
			}
			base.Status = status;
		}
	}
}
