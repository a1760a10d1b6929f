using System;

namespace draralor
{
	/// <summary>
	/// Sorts the errors (hcgfj) that reach a TLS 1.3 channel in place of a result: closing
	/// alerts, warnings, fatal alerts and local failures (RFC 8446 section 6).
	/// </summary>
	internal static class thpkd
	{
		/// <summary>The exception a request ends with for this error.</summary>
		public static Exception ppdzr(hcgfj error, akhtb request)
		{
			if (error.yjdpv.xtkrj)
			{
				return error.yjdpv.rfcmq();
			}
			string message = error.phrpf;
			if (string.IsNullOrEmpty(message))
			{
				message = error.rllrq.odmne<string>(
					alert => string.Format("TLS 1.3: {0} alert {1} ({2}).", alert.lrnbh() ? "Received" : "Sent", lokxk.obhrc(alert.xlloi), (int)alert.xlloi),
					() => "TLS 1.3: The connection failed.");
			}
			return new vzywm(message, null, error.rllrq);
		}

		/// <summary>Whether the error is a close-notify or user-canceled alert: the connection is being closed in order.</summary>
		public static bool biqbk(hcgfj error)
		{
			if (!error.rllrq.xtkrj || error.yjdpv.xtkrj)
			{
				return false;
			}
			jlldc description = error.rllrq.rfcmq().xlloi;
			// 0 close_notify, 90 user_canceled.
			return description == jlldc.CloseNotify || description == jlldc.zautj;
		}

		/// <summary>Whether the error ends the connection: any alert but a closing one, or a failure.</summary>
		public static bool kbwfo(hcgfj error)
		{
			if (error.yjdpv.xtkrj)
			{
				return true;
			}
			if (!error.rllrq.xtkrj)
			{
				return false;
			}
			khlec alert = error.rllrq.rfcmq();
			return alert.gjtxx == tdwbk.Fatal || !biqbk(error);
		}

		/// <summary>Whether the error is empty: no alert and no exception, the transport just ended.</summary>
		public static bool altcv(hcgfj error)
		{
			return !error.rllrq.xtkrj && !error.yjdpv.xtkrj;
		}

		/// <summary>Whether the error needs no more than ending the request: a closing alert, or an error already passed on.</summary>
		public static bool svzej(hcgfj error, akhtb request)
		{
			return biqbk(error) || error.mkzrw;
		}

		/// <summary>Whether an alert may reach the channel's actor: all of them except those already passed on.</summary>
		public static bool zefof(hcgfj error)
		{
			return !error.mkzrw;
		}

		/// <summary>Whether the error is a record that did not decrypt (bad_record_mac), as 0-RTT data the server skips does.</summary>
		public static bool czqed(hcgfj error)
		{
			// 20 bad_record_mac.
			return error.rllrq.xtkrj && error.rllrq.rfcmq().xlloi == jlldc.qnklx;
		}
	}
}
