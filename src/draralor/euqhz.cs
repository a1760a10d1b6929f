namespace draralor
{
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// The record sequence numbers of the current keys (read, write and early data) and the record
	/// limit after which the keys are to be updated; knpnp completes with the direction that
	/// reached the limit.
	/// </summary>
	internal sealed class euqhz : idnrr, czyhz
	{
		/// <summary>
		/// Counters without a limit, for connections with no keys.
		/// </summary>
		public static readonly euqhz mdqtt = new euqhz(ulong.MaxValue);

		private readonly ulong maxRecords;
		private readonly TaskCompletionSource<ciaux> limitReached;
		private long readSequence;
		private long writeSequence;
		private ulong? earlySequence;

		public euqhz(ulong maxRecords)
			: this(maxRecords, 0, 0, null)
		{
		}

		private euqhz(ulong maxRecords, ulong read, ulong write, ulong? early)
		{
			this.maxRecords = maxRecords == 0 ? ulong.MaxValue : maxRecords;
			this.limitReached = new TaskCompletionSource<ciaux>(TaskCreationOptions.RunContinuationsAsynchronously);
			this.readSequence = (long)read;
			this.writeSequence = (long)write;
			this.earlySequence = early;
		}

		/// <summary>
		/// Completes when the read (uhhjb) or the write (grlvk) counter reaches the record limit.
		/// </summary>
		public Task<ciaux> knpnp
		{
			get { return limitReached.Task; }
		}

		/// <summary>
		/// The next read sequence number.
		/// </summary>
		public ulong? utjlc
		{
			get { return (ulong)Interlocked.Read(ref readSequence); }
		}

		/// <summary>
		/// The next write sequence number.
		/// </summary>
		public ulong? pwxsn
		{
			get { return (ulong)Interlocked.Read(ref writeSequence); }
		}

		public ulong pkuxi()
		{
			return Count(ref readSequence, ciaux.uhhjb);
		}

		public ulong fwmqr()
		{
			return Count(ref writeSequence, ciaux.grlvk);
		}

		private ulong Count(ref long counter, ciaux direction)
		{
			ulong value = (ulong)(Interlocked.Increment(ref counter) - 1);
			if (value + 1 >= maxRecords)
			{
				limitReached.TrySetResult(direction);
			}
			return value;
		}

		/// <summary>
		/// A copy with the given counters replaced (read, write, early data); null keeps a counter.
		/// </summary>
		public euqhz vsuoi(ulong? read, ulong? write, ulong? early)
		{
			return new euqhz(maxRecords, read ?? utjlc.Value, write ?? pwxsn.Value, early ?? earlySequence);
		}

		/// <summary>
		/// A copy with the write counter restarted, after this side updated its sending keys.
		/// </summary>
		public euqhz pynyj()
		{
			return vsuoi(null, 0, null);
		}

		/// <summary>
		/// A copy with the read counter restarted, after the peer updated its sending keys.
		/// </summary>
		public euqhz hkfoe()
		{
			return vsuoi(0, null, null);
		}

		/// <summary>
		/// A copy with the same counters and limit.
		/// </summary>
		public euqhz zxtsd()
		{
			return vsuoi(null, null, null);
		}
	}
}
