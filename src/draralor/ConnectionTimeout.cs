using System;

namespace draralor
{
    /// <summary>
    /// Implements communication timeouts for connections.
    /// </summary>
    /// <exclude />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class ConnectionTimeout
    {
        /// <summary>
        /// Number of milliseconds in one second.
        /// </summary>
        public const long MillisecondsPerSecond = 1000;

        /// <summary>
        /// Timeout precision in seconds.
        /// </summary>
        public const double Precision = 0.001;

        /// <summary>
        /// The values are set only in constructors, and With returns a new instance instead of
        /// changing this one.
        /// </summary>
        private TimeSpan receive;
        private TimeSpan send;
        private TimeSpan cleanUp;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTimeout"/> class.
        /// </summary>
        /// <param name="receiveTimeout">The receive timeout.</param>
        /// <param name="sendTimeout">The send timeout.</param>
        /// <param name="cleanUpTimeout">The clean up timeout.</param>
        public ConnectionTimeout(TimeSpan receiveTimeout, TimeSpan sendTimeout, TimeSpan cleanUpTimeout)
        {
            // Negative spans other than -1 ms are stored as given. Only the InMs properties fold
            // them to -1.
            this.ReceiveTimeout = receiveTimeout;
            this.SendTimeout = sendTimeout;
            this.CleanUpTimeout = cleanUpTimeout;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTimeout"/> class.
        /// </summary>
        /// <param name="receiveTimeout">The receive timeout.</param>
        /// <param name="sendTimeout">The send timeout.</param>
        public ConnectionTimeout(TimeSpan receiveTimeout, TimeSpan sendTimeout)
            : this(receiveTimeout, sendTimeout, GetInfiniteTimeSpan())
        {
            this.ReceiveTimeout = receiveTimeout;
            this.SendTimeout = sendTimeout;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTimeout"/> class.
        /// </summary>
        /// <param name="receiveTimeoutInMs">The receive timeout in ms.</param>
        /// <param name="sendTimeoutInMs">The send timeout in ms.</param>
        /// <param name="cleanUpTimeoutInMs">The clean up timeout in ms.</param>
        public ConnectionTimeout(int receiveTimeoutInMs, int sendTimeoutInMs, int cleanUpTimeoutInMs)
            : this(
                TimeSpan.FromMilliseconds((double)receiveTimeoutInMs),
                TimeSpan.FromMilliseconds((double)sendTimeoutInMs),
                TimeSpan.FromMilliseconds((double)cleanUpTimeoutInMs))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTimeout"/> class.
        /// </summary>
        /// <param name="receiveTimeoutInMs">The receive timeout in ms.</param>
        /// <param name="sendTimeoutInMs">The send timeout in ms.</param>
        public ConnectionTimeout(int receiveTimeoutInMs, int sendTimeoutInMs)
            : this(receiveTimeoutInMs, sendTimeoutInMs, -1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTimeout"/> class.
        /// </summary>
        /// <param name="timeout">The timeout to use for all operations.</param>
        public ConnectionTimeout(TimeSpan timeout)
            : this(timeout, timeout, timeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTimeout"/> class.
        /// </summary>
        /// <param name="timeoutInMs">The timeout to use for all operations.</param>
        public ConnectionTimeout(int timeoutInMs)
            : this(timeoutInMs, timeoutInMs, timeoutInMs)
        {
        }


        /// <summary>
        /// Minus one millisecond is the framework's infinite timeout value,
        /// Timeout.InfiniteTimeSpan. Both two-argument constructors give the clean-up timeout this
        /// value.
        /// </summary>
        private static TimeSpan GetInfiniteTimeSpan()
        {
            return TimeSpan.FromMilliseconds(-1);
        }

        /// <summary>
        /// Gets the receive timeout.
        /// </summary>
        /// <value>The receive timeout.</value>
        public virtual TimeSpan ReceiveTimeout
        {
            get { return this.receive; }
            private set { this.receive = value; }
        }

        /// <summary>
        /// Gets the send timeout.
        /// </summary>
        /// <value>The send timeout.</value>
        public virtual TimeSpan SendTimeout
        {
            get { return this.send; }
            private set { this.send = value; }
        }

        /// <summary>
        /// Gets the clean up timeout.
        /// </summary>
        /// <value>The clean up timeout.</value>
        public virtual TimeSpan CleanUpTimeout
        {
            get { return this.cleanUp; }
            private set { this.cleanUp = value; }
        }

        /// <summary>
        /// Gets the receive timeout in ms.
        /// </summary>
        /// <value>The receive timeout in ms.</value>
        public virtual int ReceiveTimeoutInMs
        {
            // Each InMs property reports -1 for infinite, zero or negative spans, as
            // ToMilliseconds decides.
            get { return ToMilliseconds(this.ReceiveTimeout); }
        }

        /// <summary>
        /// Gets the send timeout in ms.
        /// </summary>
        /// <value>The send timeout in ms.</value>
        public virtual int SendTimeoutInMs
        {
            get { return ToMilliseconds(this.SendTimeout); }
        }

        /// <summary>
        /// Gets the clean up timeout in ms.
        /// </summary>
        /// <value>The clean up timeout in ms.</value>
        public virtual int CleanUpTimeoutInMs
        {
            get { return ToMilliseconds(this.CleanUpTimeout); }
        }

        /// <summary>
        /// Zero, negative and over-range spans all map to -1 (infinite), so a 0 ms timeout means
        /// waiting forever, not failing at once. The range ends at Int32.MaxValue ms, about 24.8
        /// days. Positive values truncate toward zero: 2.5 s gives 2500, 1.9 ms gives 1, and 0.4 ms
        /// gives 0.
        /// </summary>
        private int ToMilliseconds(System.TimeSpan p0)
        {
            if (p0.TotalMilliseconds <= 0 || p0.TotalMilliseconds > System.Int32.MaxValue)
                return -1;

            return (int)p0.TotalMilliseconds;
        }

        /// <summary>
        /// Creates a copy of this connection timeout with the specified timeouts replaced.
        /// Null values mean no change.
        /// </summary>
        /// <param name="receiveTimeoutInMs">Receive timeout in ms. Null = no change.</param>
        /// <param name="sendTimeoutInMs">Send timeout in ms. Null = no change.</param>
        /// <param name="cleanUpTimeoutInMs">Clean up timeout in ms. Null = no change.</param>
        /// <returns>
        /// The changed connection timeout.
        /// </returns>
        public ConnectionTimeout With(int? receiveTimeoutInMs = null, int? sendTimeoutInMs = null, int? cleanUpTimeoutInMs = null)
        {
            // Unchanged timeouts round-trip through ToMilliseconds, so they lose sub-millisecond
            // parts, and a zero or over-range value turns into -1. For example, a ReceiveTimeout
            // of 0 becomes -1 ms after With(sendTimeoutInMs: 5000).
            return new ConnectionTimeout(
                receiveTimeoutInMs.HasValue ? receiveTimeoutInMs.GetValueOrDefault() : this.ReceiveTimeoutInMs,
                sendTimeoutInMs.HasValue ? sendTimeoutInMs.GetValueOrDefault() : this.SendTimeoutInMs,
                cleanUpTimeoutInMs.HasValue ? cleanUpTimeoutInMs.GetValueOrDefault() : this.CleanUpTimeoutInMs);
        }

        /// <summary>
        /// A <see cref="ConnectionTimeout"/> having all timeouts set to infinite.
        /// </summary>
        public static ConnectionTimeout Infinite = new ConnectionTimeout(-1);
    }
}
