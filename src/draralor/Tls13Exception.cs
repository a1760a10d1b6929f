using System;
using System.Runtime.Serialization;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// TLS 1.3 failure; may carry the alert that caused it, which also sets the status and the
	/// alert-derived fields.
	/// </summary>
	internal class Tls13Exception : TlsException
	{
		public Tls13Exception() : this(deqwe<khlec>.pmvke)
		{
		}

		public Tls13Exception(deqwe<khlec> alert) : this(string.Empty, null, alert)
		{
		}

		public Tls13Exception(string message) : this(message, deqwe<khlec>.pmvke)
		{
		}

		public Tls13Exception(string message, deqwe<khlec> alert) : this(message, null, alert)
		{
		}

		public Tls13Exception(string message, Exception innerException) : this(message, innerException, deqwe<khlec>.pmvke)
		{
		}

		public Tls13Exception(string message, Exception innerException, deqwe<khlec> alert) : base(message, innerException)
		{
			// A null alert argument is stored as the empty value, so Alert is never null.
			this.Alert = (((object)alert == null) ? deqwe<khlec>.pmvke : alert);
			// This reads alert directly, after the null check that only guarded the stored copy.
			bool xtkrj = alert.xtkrj;
			if (xtkrj)
			{
				khlec alertMessage = alert.rfcmq();
				// The alert's two parts are stored as bytes in a vmoua value.
				this.abwfo = new vmoua((byte)alertMessage.gjtxx, (byte)alertMessage.xlloi);
				this.ahjpr = alertMessage.lrnbh();
				this.Status = NetworkSessionExceptionStatus.OperationFailure;
			}
		}

		protected Tls13Exception(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public virtual chlxb ErrorKind
		{
			get
			{
				return chlxb.kqmlp;
			}
		}

		public deqwe<khlec> Alert
		{
			get
			{
				return this.alert;
			}
			private set
			{
				this.alert = value;
			}
		}

		public static Tls13Exception CreateTimeout(Exception innerException)
		{
			return new Tls13Exception("The operation was not completed within the specified time limit.", innerException)
			{
				Status = NetworkSessionExceptionStatus.Timeout
			};
		}

		public static Tls13Exception Create(string message, Exception innerException)
		{
			return Tls13Exception.Create(message, innerException, deqwe<khlec>.pmvke);
		}

		/// <summary>
		/// An empty or null message is replaced with a generic text that adds the inner exception's
		/// message, if there is one.
		/// </summary>
		public static Tls13Exception Create(string message, Exception innerException, deqwe<khlec> alert)
		{
			string text = string.IsNullOrEmpty(message) ? Tls13Exception.GetUnexpectedErrorMessage(innerException) : message;
			return new Tls13Exception(text, innerException, alert);
		}

		public static Tls13Exception CreateUnexpected(Exception innerException)
		{
			return Tls13Exception.Create(Tls13Exception.GetUnexpectedErrorMessage(innerException), innerException);
		}

		private static string GetUnexpectedErrorMessage(Exception exception)
		{
			bool flag = exception == null;
			string result;
			if (flag)
			{
				result = "TLS 1.3 - Unexpected error.";
			}
			else
			{
				result = licmh.cubxy("{0} {1}", new object[]
				{
					"TLS 1.3 - Unexpected error.",
					exception.Message
				});
			}

			return result;
		}

		/// <summary>
		/// Returns a Tls13Exception unchanged and wraps any other exception as an unexpected error.
		/// </summary>
		public static Tls13Exception Wrap(Exception exception)
		{
			Tls13Exception result = exception as Tls13Exception;
			if (result == null)
			{
				return Tls13Exception.CreateUnexpected(exception);
			}

			return result;
		}

		private deqwe<khlec> alert;
	}
}
