using System;
using System.Threading.Tasks;

namespace Rebex.Net
{
	/// <summary>
	/// Counts records read and written, which also serve as sequence numbers, and signals once a
	/// count reaches the limit that calls for a key update.
	/// </summary>
	internal class TlsRecordCounter : IReadRecordCounter, IRecordCounter, IWriteRecordCounter, IRecordSequenceNumber, IDisposable
	{
		private readonly static TlsRecordCounter nullCounterInstance = new NullRecordCounter();

		private ulong readRecordCounter;
		private ulong writeRecordCounter;

		public static TlsRecordCounter Null
		{
			get
			{
				return nullCounterInstance;
			}
		}

		/// <summary>
		/// With no limit given, ulong.MaxValue is used, so no key update is ever requested before
		/// the counter overflows.
		/// </summary>
		public TlsRecordCounter() : this(0, 0, ulong.MaxValue)
		{
		}

		public TlsRecordCounter(ulong maxRecordLimitBeforeKeyUpdate) : this(0, 0, maxRecordLimitBeforeKeyUpdate)
		{
		}

		private TlsRecordCounter(ulong initialReadRecordCounter, ulong initialRecordWriteCounter, ulong maxRecordLimitBeforeKeyUpdate)
		{
			this.readRecordCounter = initialReadRecordCounter;
			this.writeRecordCounter = initialRecordWriteCounter;
			this.MaxRecordLimitBeforeKeyUpdate = maxRecordLimitBeforeKeyUpdate;

			this.NotificationControl = new Notifier<NotifyTlsPerformanceCounter>();
			this.IsMarkedAsSplitted = false;
		}

		public virtual ulong ReadRecordCounter
		{
			get
			{
				return readRecordCounter;
			}
		}

		public virtual ulong WriteRecordCounter
		{
			get
			{
				return writeRecordCounter;
			}
		}

		protected Notifier<NotifyTlsPerformanceCounter> NotificationControl { get; private set; }

		protected bool IsMarkedAsSplitted { get; private set; }

		public void ClearSplittedMark()
		{
			IsMarkedAsSplitted = false;
		}

		/// <summary>
		/// Returns counter AFTER increment.
		/// </summary>
		public virtual ulong IncrementReadRecordCounter()
		{
			// At ulong.MaxValue the counter would wrap around and reuse sequence numbers, so it
			// throws instead.
			switch (readRecordCounter)
			{
				case ulong.MaxValue:
					throw new TlsPerformanceCounterException("TLS 1.3 Record counter overflow.");

				default:
					readRecordCounter++;
					// The check uses >=, so every later increment past the limit signals again.
					if (readRecordCounter >= MaxRecordLimitBeforeKeyUpdate)
					{
						NotificationControl.Notify(NotifyTlsPerformanceCounter.AskToPerformReadRecordKeyUpdate);
					}
					break;
			}

			return readRecordCounter;
		}

		/// <summary>
		/// Returns counter AFTER increment.
		/// </summary>
		public virtual ulong IncrementWriteRecordCounter()
		{
			switch (writeRecordCounter)
			{
				case ulong.MaxValue:
					throw new TlsPerformanceCounterException("TLS 1.3 Record counter overflow.");

				default:
					writeRecordCounter++;
					if (writeRecordCounter >= MaxRecordLimitBeforeKeyUpdate)
					{
						NotificationControl.Notify(NotifyTlsPerformanceCounter.AskToPerformWriteRecordKeyUpdate);
					}
					break;
			}

			return writeRecordCounter;
		}

		public virtual ulong MaxRecordLimitBeforeKeyUpdate { get; private set; }

		public virtual Task<NotifyTlsPerformanceCounter> NotificationOccurred
		{
			get { return NotificationControl.NotificationOccurred; }
		}

		public override string ToString()
		{
			return Invariant.Format("ReadRecordsCount: {0}, WriteRecordsCount: {1}, MaxRecordLimitBeforeKeyUpdate: {2}",
				ReadRecordCounter, WriteRecordCounter, MaxRecordLimitBeforeKeyUpdate);
		}

		public TlsRecordCounter With(ulong? readRecordCounter = null, ulong? writeRecordCounter = null, ulong? maxRecordLimitBeforeKeyUpdate = null)
		{
			return new TlsRecordCounter(readRecordCounter ?? this.readRecordCounter, writeRecordCounter ?? this.writeRecordCounter, maxRecordLimitBeforeKeyUpdate ?? MaxRecordLimitBeforeKeyUpdate);
		}

		/// <summary>
		/// After this call the original is marked as split, so disposing it no longer cancels its
		/// notifier; the returned composite reads through it and counts writes separately.
		/// </summary>
		public virtual TlsRecordCounter MarkAsSplittedAndReturnReducedCopy()
		{
			IsMarkedAsSplitted = true;

			return new TlsRecordCounter.CompositeTlsPerformanceCounter(this, null);
		}

		public virtual TlsRecordCounter MarkAsSplittedAndReturnWriteOnlyCopy()
		{
			IsMarkedAsSplitted = true;

			return new TlsRecordCounter.CompositeTlsPerformanceCounter(null, this);
		}

		public virtual TlsRecordCounter Copy()
		{
			return With(null, null, null);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			// A counter shared with a composite is left alone here; the composite clears the mark
			// and disposes it.
			if (IsMarkedAsSplitted)
			{
				return;
			}

			if (!NotificationControl.NotificationOccurred.IsCompleted)
			{
				NotificationControl.Cancel();
			}
		}

		#region Composite tls counter
		/// <summary>
		/// Combines separate read and write counters. Its notifier fires on the first notification
		/// from either part, and the read counter's limit is reported.
		/// </summary>
		private class CompositeTlsPerformanceCounter : TlsRecordCounter
		{
			private readonly TlsRecordCounter readCounter;
			private readonly TlsRecordCounter writeCounter;
			private readonly Notifier<NotifyTlsPerformanceCounter> collectedPerformanceCounterNotifications;

			public CompositeTlsPerformanceCounter(TlsRecordCounter readCounter = null, TlsRecordCounter writeCounter = null)
			{
				TlsRecordCounter actualReadCounter = readCounter;
				if (readCounter == null)
				{
					// A missing side gets a new counter that starts at zero and uses the limit of
					// the side that was given.
					actualReadCounter = new TlsRecordCounter(writeCounter.MaxRecordLimitBeforeKeyUpdate);
				}

				this.readCounter = actualReadCounter;

				TlsRecordCounter actualWriteCounter = writeCounter;
				if (writeCounter == null)
				{
					actualWriteCounter = new TlsRecordCounter(readCounter.MaxRecordLimitBeforeKeyUpdate);
				}

				this.writeCounter = actualWriteCounter;
				collectedPerformanceCounterNotifications = new Notifier<NotifyTlsPerformanceCounter>();
			}

			public override ulong ReadRecordCounter
			{
				get { return readCounter.ReadRecordCounter; }
			}

			public override ulong WriteRecordCounter
			{
				get { return writeCounter.WriteRecordCounter; }
			}

			public override ulong IncrementReadRecordCounter()
			{
				// Only the change from not notified to notified is forwarded, so repeated
				// notifications inside the part do not reach the composite.
				bool wasNotified = readCounter.NotificationOccurred.IsCompleted;

				ulong counterValue = readCounter.IncrementReadRecordCounter();

				if (readCounter.NotificationOccurred.IsCompleted && !wasNotified)
				{
					collectedPerformanceCounterNotifications.Notify(NotifyTlsPerformanceCounter.AskToPerformReadRecordKeyUpdate);
				}

				return counterValue;
			}

			public override ulong IncrementWriteRecordCounter()
			{
				bool wasNotified = writeCounter.NotificationOccurred.IsCompleted;

				ulong counterValue = writeCounter.IncrementWriteRecordCounter();

				if (writeCounter.NotificationOccurred.IsCompleted && !wasNotified)
				{
					collectedPerformanceCounterNotifications.Notify(NotifyTlsPerformanceCounter.AskToPerformWriteRecordKeyUpdate);
				}

				return counterValue;
			}

			public override ulong MaxRecordLimitBeforeKeyUpdate
			{
				get { return readCounter.MaxRecordLimitBeforeKeyUpdate; }
			}

			public override TlsRecordCounter Copy()
			{
				return new CompositeTlsPerformanceCounter(readCounter.Copy(), writeCounter.Copy());
			}

			public override Task<NotifyTlsPerformanceCounter> NotificationOccurred
			{
				get { return collectedPerformanceCounterNotifications.NotificationOccurred; }
			}

			#region Dispose pattern
			protected override void Dispose(bool isDisposing)
			{
				if (IsMarkedAsSplitted)
				{
					return;
				}

				base.Dispose(isDisposing);

				writeCounter.ClearSplittedMark();
				writeCounter.Dispose();

				readCounter.ClearSplittedMark();
				readCounter.Dispose();
			}
			#endregion
		}

		#endregion

		#region Null performance counter
		/// <summary>
		/// A counter that always reports zero, ignores increments, and is never disposed.
		/// </summary>
		private sealed class NullRecordCounter : TlsRecordCounter
		{
			public override ulong ReadRecordCounter
			{
				get { return 0; }
			}

			public override ulong WriteRecordCounter
			{
				get { return 0; }
			}

			public override ulong IncrementReadRecordCounter()
			{
				return 0;
			}

			public override ulong IncrementWriteRecordCounter()
			{
				return 0;
			}

			public override ulong MaxRecordLimitBeforeKeyUpdate
			{
				get { return 0; }
			}
			public override Task<NotifyTlsPerformanceCounter> NotificationOccurred
			{
				get { return Task.FromResult(NotifyTlsPerformanceCounter.NullCounter); }
			}

			public override string ToString()
			{
				return "NullRecordCounter";
			}

			public override TlsRecordCounter MarkAsSplittedAndReturnReducedCopy()
			{
				return this;
			}

			public override TlsRecordCounter MarkAsSplittedAndReturnWriteOnlyCopy()
			{
				return this;
			}

			public override TlsRecordCounter Copy()
			{
				// The copy is a normal counter starting from zero, not another null counter.
				return base.Copy();
			}

			protected override void Dispose(bool isDisposing)
			{
			}
		}
		#endregion
	}
}
