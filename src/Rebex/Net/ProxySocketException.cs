using System;

namespace Rebex.Net
{
	/// <summary>
	/// The exception that is thrown when a socket cannot reach its peer, directly or through a proxy.
	/// </summary>
	public class ProxySocketException : Exception
	{
		private readonly ProxySocketExceptionStatus status;

		/// <summary>
		/// Initializes a new instance with the specified message and status.
		/// </summary>
		public ProxySocketException(string message, ProxySocketExceptionStatus status)
			: this(message, status, null)
		{
		}

		/// <summary>
		/// Initializes a new instance with the specified message, status and inner exception.
		/// </summary>
		public ProxySocketException(string message, ProxySocketExceptionStatus status, Exception innerException)
			: base(message, innerException)
		{
			this.status = status;
		}

		/// <summary>
		/// Gets the status of the failure.
		/// </summary>
		public ProxySocketExceptionStatus Status
		{
			get { return status; }
		}
	}
}
