using System;
using System.Runtime.Serialization;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// TLS 1.3 failure; may carry the alert that caused it, which also sets the status and the
	/// alert-derived fields.
	/// </summary>
	internal class vzywm : TlsException
	{
		public vzywm() : this(deqwe<khlec>.pmvke)
		{
		}

		public vzywm(deqwe<khlec> alert) : this(string.Empty, null, alert)
		{
		}

		public vzywm(string message) : this(message, deqwe<khlec>.pmvke)
		{
		}

		public vzywm(string message, deqwe<khlec> alert) : this(message, null, alert)
		{
		}

		public vzywm(string message, Exception innerException) : this(message, innerException, deqwe<khlec>.pmvke)
		{
		}

		public vzywm(string message, Exception innerException, deqwe<khlec> alert) : base(message, innerException)
		{
			// A null alert argument is stored as the empty value, so asmcr is never null.
			this.asmcr = (((object)alert == null) ? deqwe<khlec>.pmvke : alert);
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

		protected vzywm(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public virtual chlxb rmdnx
		{
			get
			{
				return chlxb.kqmlp;
			}
		}

		public deqwe<khlec> asmcr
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

		public static vzywm iidoq(Exception innerException)
		{
			return new vzywm("The operation was not completed within the specified time limit.", innerException)
			{
				Status = NetworkSessionExceptionStatus.Timeout
			};
		}

		public static vzywm Create(string message, Exception innerException)
		{
			return vzywm.wvurj(message, innerException, deqwe<khlec>.pmvke);
		}

		/// <summary>
		/// An empty or null message is replaced with a generic text that adds the inner exception's
		/// message, if there is one.
		/// </summary>
		public static vzywm wvurj(string message, Exception innerException, deqwe<khlec> alert)
		{
			string text = string.IsNullOrEmpty(message) ? vzywm.GetUnexpectedErrorMessage(innerException) : message;
			return new vzywm(text, innerException, alert);
		}

		public static vzywm mfvzj(Exception innerException)
		{
			return vzywm.Create(vzywm.GetUnexpectedErrorMessage(innerException), innerException);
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
		/// Returns a vzywm unchanged and wraps any other exception as an unexpected error.
		/// </summary>
		public static vzywm wfiuw(Exception exception)
		{
			vzywm result = exception as vzywm;
			if (result == null)
			{
				return vzywm.mfvzj(exception);
			}

			return result;
		}

		private deqwe<khlec> alert;
	}
}
