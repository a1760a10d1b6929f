using System;

namespace draralor
{
	/// <summary>
	/// The receive proxy in front of the receive channel. A receive request goes to the receive
	/// channel (xidej) to read from the transport, except when bytes after the last record are
	/// still unread (reliu.amzzk): then the init node (ryyrw) passes no new bytes, so the record
	/// reader works on the bytes it holds first.
	/// </summary>
	internal static class cxjkv
	{
		private static readonly dzieq<byte> NoBytes = dzieq<byte>.pklaw;

		/// <summary>The proxy itself: requests pass unchanged.</summary>
		public static Func<mmylx<reliu>, mmylx<reliu>> feank()
		{
			return request => request;
		}

		/// <summary>The init node: no new bytes for the record reader.</summary>
		public static Func<reliu, mmylx<dzieq<byte>>> ryyrw()
		{
			return request => new mmylx<dzieq<byte>>(NoBytes);
		}

		/// <summary>Takes the requests that have unread bytes after their last record.</summary>
		public static bool jaown(mmylx<reliu> input, eyypu context)
		{
			return input.qmtpb && input.otyfh.amzzk;
		}
	}
}
