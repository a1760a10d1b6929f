namespace draralor
{
	using System;
	using System.Threading;

	/// <summary>
	/// The receive, send and clean-up timeouts of a channel, as TimeSpan values (vmgua, sgsti,
	/// asdgw) and in milliseconds (fffec, gsfaa, egyjq); -1 ms is infinite.
	/// </summary>
	internal class jjpoe
	{
		/// <summary>
		/// The clean-up timeout when none is given.
		/// </summary>
		private const int DefaultCleanUpTimeout = 30000;

		/// <summary>
		/// The timeouts when none are given: sends and receives wait forever.
		/// </summary>
		public static readonly jjpoe bspdc = new jjpoe(Timeout.Infinite);

		private readonly int receiveTimeout;
		private readonly int sendTimeout;
		private readonly int cleanUpTimeout;

		public jjpoe(TimeSpan receiveTimeout, TimeSpan sendTimeout, TimeSpan cleanUpTimeout)
			: this(ToMilliseconds(receiveTimeout), ToMilliseconds(sendTimeout), ToMilliseconds(cleanUpTimeout))
		{
		}

		public jjpoe(TimeSpan receiveTimeout, TimeSpan sendTimeout)
			: this(ToMilliseconds(receiveTimeout), ToMilliseconds(sendTimeout))
		{
		}

		public jjpoe(int receiveTimeoutInMs, int sendTimeoutInMs, int cleanUpTimeoutInMs)
		{
			receiveTimeout = receiveTimeoutInMs;
			sendTimeout = sendTimeoutInMs;
			cleanUpTimeout = cleanUpTimeoutInMs;
		}

		public jjpoe(int receiveTimeoutInMs, int sendTimeoutInMs)
			: this(receiveTimeoutInMs, sendTimeoutInMs, DefaultCleanUpTimeout)
		{
		}

		public jjpoe(TimeSpan timeout)
			: this(timeout, timeout)
		{
		}

		public jjpoe(int timeoutInMs)
			: this(timeoutInMs, timeoutInMs)
		{
		}

		public virtual TimeSpan vmgua
		{
			get { return TimeSpan.FromMilliseconds(receiveTimeout); }
		}

		public virtual TimeSpan sgsti
		{
			get { return TimeSpan.FromMilliseconds(sendTimeout); }
		}

		public virtual TimeSpan asdgw
		{
			get { return TimeSpan.FromMilliseconds(cleanUpTimeout); }
		}

		public virtual int fffec
		{
			get { return receiveTimeout; }
		}

		public virtual int gsfaa
		{
			get { return sendTimeout; }
		}

		public virtual int egyjq
		{
			get { return cleanUpTimeout; }
		}

		/// <summary>
		/// A copy with the given timeouts replaced; null keeps a timeout.
		/// </summary>
		public jjpoe milwu(int? receiveTimeoutInMs, int? sendTimeoutInMs, int? cleanUpTimeoutInMs)
		{
			return new jjpoe(receiveTimeoutInMs ?? fffec, sendTimeoutInMs ?? gsfaa, cleanUpTimeoutInMs ?? egyjq);
		}

		private static int ToMilliseconds(TimeSpan value)
		{
			return value == Timeout.InfiniteTimeSpan ? -1 : (int)value.TotalMilliseconds;
		}
	}
}
