/*
 * Counts read and write records separately. Once a counter reaches MaxRecordLimitBeforeKeyUpdate,
 * it reports this through a notification control whose task knpnp exposes. pynyj and hkfoe split a
 * counter: the instance keeps one direction inside a composite, and a fresh counter with the same
 * limit takes the other. The split mark makes the instance's own Dispose return early, so
 * disposing the composite ends both parts. mdqtt returns one shared counter that always reads
 * zero.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net;

namespace draralor
{
	internal class euqhz : idnrr, czyhz, IDisposable
	{
		private readonly static euqhz nullCounterInstance = new NullRecordCounter();

		private ulong readRecordCounter;
		private ulong writeRecordCounter;

		public static euqhz mdqtt
		{
			get
			{
				return nullCounterInstance;
			}
		}

		/// <summary>
		/// With no limit given, the report happens only when a counter reaches ulong.MaxValue.
		/// </summary>
		public euqhz() : this(0, 0, ulong.MaxValue)
		{
		}

		public euqhz(ulong maxRecordLimitBeforeKeyUpdate) : this(0, 0, maxRecordLimitBeforeKeyUpdate)
		{
		}

		private euqhz(ulong initialReadRecordCounter, ulong initialRecordWriteCounter, ulong maxRecordLimitBeforeKeyUpdate)
		{
			this.readRecordCounter = initialReadRecordCounter;
			this.writeRecordCounter = initialRecordWriteCounter;
			this.MaxRecordLimitBeforeKeyUpdate = maxRecordLimitBeforeKeyUpdate;

			this.NotificationControl = new izqwi<ciaux>();
			this.IsMarkedAsSplitted = false;
		}

		public virtual ulong utjlc
		{
			get
			{
				return readRecordCounter;
			}
		}

		public virtual ulong pwxsn
		{
			get
			{
				return writeRecordCounter;
			}
		}

		protected izqwi<ciaux> NotificationControl { get; private set; }

		protected bool IsMarkedAsSplitted { get; private set; }

		public void ClearSplittedMark()
		{
			IsMarkedAsSplitted = false;
		}

		/// <summary>
		/// Returns counter AFTER increment.
		/// </summary>
		public virtual ulong pkuxi()
		{
			// At ulong.MaxValue it throws instead of wrapping to zero. Every call that leaves the
			// counter at or above the limit reports again. With a limit of 3, the third call
			// returns 3 and reports.
			switch (readRecordCounter)
			{
				case ulong.MaxValue:
					throw new TlsPerformanceCounterException("TLS 1.3 Record counter overflow.");

				default:
					readRecordCounter++;
					if (readRecordCounter >= MaxRecordLimitBeforeKeyUpdate)
					{
						NotificationControl.bqavg(ciaux.uhhjb);
					}
					break;
			}

			return readRecordCounter;
		}

		/// <summary>
		/// Returns counter AFTER increment.
		/// </summary>
		public virtual ulong fwmqr()
		{
			// Same rule as the read counter, reporting ciaux.grlvk.
			switch (writeRecordCounter)
			{
				case ulong.MaxValue:
					throw new TlsPerformanceCounterException("TLS 1.3 Record counter overflow.");

				default:
					writeRecordCounter++;
					if (writeRecordCounter >= MaxRecordLimitBeforeKeyUpdate)
					{
						NotificationControl.bqavg(ciaux.grlvk);
					}
					break;
			}

			return writeRecordCounter;
		}

		public virtual ulong MaxRecordLimitBeforeKeyUpdate { get; private set; }

		public virtual Task<ciaux> knpnp
		{
			get { return NotificationControl.mcwdm; }
		}

		public override string ToString()
		{
			return licmh.cubxy("ReadRecordsCount: {0}, WriteRecordsCount: {1}, MaxRecordLimitBeforeKeyUpdate: {2}",
				utjlc, pwxsn, MaxRecordLimitBeforeKeyUpdate);
		}

		/// <summary>
		/// Each argument left null keeps this counter's value. The copy gets its own notification
		/// control and no split mark.
		/// </summary>
		public euqhz vsuoi(ulong? readRecordCounter = null, ulong? writeRecordCounter = null, ulong? maxRecordLimitBeforeKeyUpdate = null)
		{
			return new euqhz(readRecordCounter ?? this.readRecordCounter, writeRecordCounter ?? this.writeRecordCounter, maxRecordLimitBeforeKeyUpdate ?? MaxRecordLimitBeforeKeyUpdate);
		}

		public virtual euqhz pynyj()
		{
			// The composite's Dispose clears this mark before disposing this counter.
			IsMarkedAsSplitted = true;

			return new euqhz.CompositeTlsPerformanceCounter(this, null);
		}

		public virtual euqhz hkfoe()
		{
			IsMarkedAsSplitted = true;

			return new euqhz.CompositeTlsPerformanceCounter(null, this);
		}

		public virtual euqhz zxtsd()
		{
			return vsuoi(null, null, null);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			if (IsMarkedAsSplitted)
			{
				return;
			}

			// Ends the notification only if its task has not already completed.
			if (!NotificationControl.mcwdm.IsCompleted)
			{
				NotificationControl.ftult();
			}
		}

		#region Composite tls counter
		private class CompositeTlsPerformanceCounter : euqhz
		{
			private readonly euqhz readCounter;
			private readonly euqhz writeCounter;
			private readonly izqwi<ciaux> collectedPerformanceCounterNotifications;

			/// <summary>
			/// At least one part must be given, because the missing part takes its limit from the
			/// other.
			/// </summary>
			public CompositeTlsPerformanceCounter(euqhz readCounter = null, euqhz writeCounter = null)
			{
				euqhz actualReadCounter = readCounter;
				if (readCounter == null)
				{
					actualReadCounter = new euqhz(writeCounter.MaxRecordLimitBeforeKeyUpdate);
				}

				this.readCounter = actualReadCounter;

				euqhz actualWriteCounter = writeCounter;
				if (writeCounter == null)
				{
					actualWriteCounter = new euqhz(readCounter.MaxRecordLimitBeforeKeyUpdate);
				}

				this.writeCounter = actualWriteCounter;
				collectedPerformanceCounterNotifications = new izqwi<ciaux>();
			}

			public override ulong utjlc
			{
				get { return readCounter.utjlc; }
			}

			public override ulong pwxsn
			{
				get { return writeCounter.pwxsn; }
			}

			public override ulong pkuxi()
			{
				// Comparing completion before and after the call forwards each inner notification
				// once, on the call that caused it, to the composite's own control.
				bool wasNotified = readCounter.knpnp.IsCompleted;

				ulong counterValue = readCounter.pkuxi();

				if (readCounter.knpnp.IsCompleted && !wasNotified)
				{
					collectedPerformanceCounterNotifications.bqavg(ciaux.uhhjb);
				}

				return counterValue;
			}

			public override ulong fwmqr()
			{
				bool wasNotified = writeCounter.knpnp.IsCompleted;

				ulong counterValue = writeCounter.fwmqr();

				if (writeCounter.knpnp.IsCompleted && !wasNotified)
				{
					collectedPerformanceCounterNotifications.bqavg(ciaux.grlvk);
				}

				return counterValue;
			}

			/// <summary>
			/// The read part's limit stands for both parts.
			/// </summary>
			public override ulong MaxRecordLimitBeforeKeyUpdate
			{
				get { return readCounter.MaxRecordLimitBeforeKeyUpdate; }
			}

			/// <summary>
			/// Clones each part, so the copy's counters move independently of this one.
			/// </summary>
			public override euqhz zxtsd()
			{
				return new CompositeTlsPerformanceCounter(readCounter.zxtsd(), writeCounter.zxtsd());
			}

			public override Task<ciaux> knpnp
			{
				get { return collectedPerformanceCounterNotifications.mcwdm; }
			}

			#region Dispose pattern
			protected override void Dispose(bool isDisposing)
			{
				if (IsMarkedAsSplitted)
				{
					return;
				}

				// Base disposal ends the inherited control. Each part's split mark is then cleared
				// so that its own Dispose actually runs.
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
		/// Every value is zero, and knpnp is a task already completed with ciaux.mglyx.
		/// </summary>
		private sealed class NullRecordCounter : euqhz
		{
			public override ulong utjlc
			{
				get { return 0; }
			}

			public override ulong pwxsn
			{
				get { return 0; }
			}

			public override ulong pkuxi()
			{
				return 0;
			}

			public override ulong fwmqr()
			{
				return 0;
			}

			public override ulong MaxRecordLimitBeforeKeyUpdate
			{
				get { return 0; }
			}
			public override Task<ciaux> knpnp
			{
				get { return Task.FromResult(ciaux.mglyx); }
			}

			public override string ToString()
			{
				return "NullRecordCounter";
			}

			/// <summary>
			/// Splitting returns the same shared instance, so no composite is created.
			/// </summary>
			public override euqhz pynyj()
			{
				return this;
			}

			public override euqhz hkfoe()
			{
				return this;
			}

			/// <summary>
			/// base.zxtsd copies through vsuoi, which yields a regular counter starting at zero
			/// with a limit of zero, not another null counter.
			/// </summary>
			public override euqhz zxtsd()
			{
				return base.zxtsd();
			}

			protected override void Dispose(bool isDisposing)
			{
			}
		}
		#endregion
	}
}
