using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// The life of one TLS 1.3 data-flow channel (honbd): started, shutting down, stopped,
	/// failed and disposed. Each step can be entered once; the try-methods tell the caller
	/// whether it was the one that entered it. Thread-safe.
	/// </summary>
	internal sealed class asxrp
	{
		private readonly object sync = new object();

		private readonly TaskCompletionSource<int> shutdownDone = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);

		private readonly TaskCompletionSource<int> disposeDone = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);

		private readonly izqwi<int> closeNotifySent = new izqwi<int>();

		private readonly fvldy sendOpen = new fvldy();

		private int starting;

		private int started;

		private int shutdownStarted;

		private int peerClosed;

		private int stopped;

		private int nodesCompleted;

		private int disposeStarted;

		private deqwe<Exception> failure = deqwe<Exception>.pmvke;

		/// <summary>Set when something was received or sent through the channel; cleared when a send ends (mggji).</summary>
		public bool jtbhs { get; set; }

		/// <summary>Whether gighl (start) ran.</summary>
		public bool zzxph
		{
			get { return Volatile.Read(ref started) == 1; }
		}

		/// <summary>Open while our side may still send; cleared by a fatal alert.</summary>
		public fvldy zjmrt
		{
			get { return sendOpen; }
		}

		/// <summary>The completion of our close-notify.</summary>
		public izqwi<int> gxzmf
		{
			get { return closeNotifySent; }
		}

		/// <summary>Completes when the shutdown ends: the peer closed (close-notify or end of stream, even before the shutdown started), the channel failed, or the wait timed out.</summary>
		public Task nqaqf
		{
			get { return shutdownDone.Task; }
		}

		/// <summary>Completes when disposing ends.</summary>
		public Task rxlxh
		{
			get { return disposeDone.Task; }
		}

		/// <summary>The error that broke the channel, if any.</summary>
		public deqwe<Exception> gqhfs
		{
			get { lock (sync) { return failure; } }
			set { lock (sync) { failure = value ?? deqwe<Exception>.pmvke; } }
		}

		/// <summary>Whether the channel may still send: not stopped, not failed.</summary>
		public bool ojgwp
		{
			get { return Volatile.Read(ref stopped) == 0 && !gqhfs.xtkrj; }
		}

		/// <summary>Whether the channel may still read: not stopped, not failed, and no close-notify or end of stream from the peer.</summary>
		public bool twkzl
		{
			get { return ojgwp && Volatile.Read(ref peerClosed) == 0; }
		}

		/// <summary>Enters starting; false when the channel started already or is disposing.</summary>
		public bool ppjog()
		{
			return Volatile.Read(ref disposeStarted) == 0 && Interlocked.Exchange(ref starting, 1) == 0;
		}

		/// <summary>Marks the channel started and open for sending.</summary>
		public void kkkop()
		{
			Volatile.Write(ref started, 1);
			sendOpen.gesqn();
		}

		/// <summary>Enters the shutdown; true only for the first caller.</summary>
		public bool vwxkw()
		{
			return Interlocked.Exchange(ref shutdownStarted, 1) == 0;
		}

		/// <summary>Ends a shutdown in progress (nothing happens when none started).</summary>
		public void vvpcu()
		{
			if (Volatile.Read(ref shutdownStarted) == 1 || gqhfs.xtkrj)
			{
				shutdownDone.TrySetResult(0);
			}
		}

		/// <summary>
		/// The peer sent close-notify or ended its stream: reading ends, and a shutdown, waiting
		/// now or started later, has nothing more to wait for.
		/// </summary>
		public void fimgj()
		{
			Volatile.Write(ref peerClosed, 1);
			shutdownDone.TrySetResult(0);
		}

		/// <summary>A send has ended (queued, failed, or ended by a closing alert): the flag jtbhs is cleared.</summary>
		public void mggji()
		{
			jtbhs = false;
		}

		/// <summary>Stops all communication.</summary>
		public void wxrcn()
		{
			Volatile.Write(ref stopped, 1);
			sendOpen.ofmzz();
		}

		/// <summary>Enters completing the nodes; true only for the first caller.</summary>
		public bool zlhes()
		{
			return Interlocked.Exchange(ref nodesCompleted, 1) == 0;
		}

		/// <summary>Enters disposing; true only for the first caller.</summary>
		public bool jlcjk()
		{
			return Interlocked.Exchange(ref disposeStarted, 1) == 0;
		}

		/// <summary>Marks disposing done.</summary>
		public void pyydv()
		{
			shutdownDone.TrySetResult(0);
			disposeDone.TrySetResult(0);
		}

		/// <summary>Throws ObjectDisposedException once disposing is done.</summary>
		public void jkqym<T>(string message)
		{
			if (disposeDone.Task.IsCompleted)
			{
				throw new ObjectDisposedException(typeof(T).FullName, message);
			}
		}

		/// <summary>Throws (through wrap) once disposing is done.</summary>
		public void isrxl(Func<Exception, Exception> wrap)
		{
			if (disposeDone.Task.IsCompleted)
			{
				throw wrap(new InvalidOperationException("TLS 1.3: The channel is closed."));
			}
		}

		/// <summary>Throws (through wrap) when the channel may not send any more.</summary>
		public void rpwih(Func<Exception, Exception> wrap)
		{
			ThrowIfFailed(wrap);
			if (Volatile.Read(ref stopped) == 1 || Volatile.Read(ref shutdownStarted) == 1)
			{
				throw wrap(new InvalidOperationException("TLS 1.3: Cannot send after the channel was closed."));
			}
		}

		/// <summary>Throws (through wrap) when the channel may not read any more.</summary>
		public void mjfrq(Func<Exception, Exception> wrap)
		{
			ThrowIfFailed(wrap);
			if (Volatile.Read(ref stopped) == 1)
			{
				throw wrap(new InvalidOperationException("TLS 1.3: Cannot receive after the channel was closed."));
			}
		}

		private void ThrowIfFailed(Func<Exception, Exception> wrap)
		{
			deqwe<Exception> error = gqhfs;
			if (error.xtkrj)
			{
				throw wrap(error.rfcmq());
			}
		}
	}
}
