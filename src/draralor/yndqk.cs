/*
 * Watches an owner's socket on a background thread and calls the owner's lhkjo whenever polling
 * reports the socket readable or throws. The worker reaches the owner only through a weak
 * reference. The loop ends when the owner is collected, when lhkjo returns false, or when Dispose
 * or the finalizer sets closing. Polling begins only after Start.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;


using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;


namespace draralor
{
	// watches the owner's socket on a background thread

	class SocketMonitor : System.IDisposable
	{
		readonly int threadId;
		readonly Worker worker;

		public SocketMonitor(axeuq owner, string name)
		{
			worker = new Worker(owner, name);
			threadId = worker.thread.ManagedThreadId;
		}

		public void Start()
		{
			worker.Start();
		}

		~SocketMonitor()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only sets the flag and does not join the thread. The loop sees it at its next check, up
		/// to one poll interval later.
		/// </summary>
		void Dispose(bool disposing)
		{
			Worker current = worker;

			if (current != null)
			{
				// we need to inform the worker thread about the connection state
				current.closing = true;
			}
		}

		public int ThreadId
		{
			get { return threadId; }
		}

		private class Worker
		{
			internal readonly Rebex.Net.ISocket socket;
			internal readonly System.WeakReference owner;
			internal readonly System.Threading.Thread thread;

			// indicates whether the owner is closing
			internal volatile bool closing;

			public Worker(axeuq owner, string name)
			{
				this.socket = owner.Socket;
				this.owner = new System.WeakReference(owner);
				thread = new System.Threading.Thread(Run);
				thread.Name = name;
				thread.IsBackground = true;
			}

			public void Start()
			{
				thread.Start();
			}

			/// <summary>
			/// Takes the strong reference in a separate non-inlined call, so between polls Run
			/// holds only the weak reference.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			bool NotifyOwner()
			{
				axeuq current = owner.Target as axeuq;

				if (current == null)
				{
					return false;
				}

				return current.lhkjo();
			}

			void Run()
			{
				while (!closing)
				{
					bool error;

					try
					{
						// Waits up to 5,000,000 microseconds (five seconds), so closing is
						// rechecked at least that often.
						error = socket.Poll(5000000, Rebex.Net.SocketSelectMode.SelectRead);
					}
					catch
					{
						error = true;
						closing = true;
					}

					if (error)
					{
						if (!NotifyOwner())
						{
							// the owner is gone
							break;
						}
					}
					else
					{
						if (!owner.IsAlive)
						{
							// the owner is gone
							break;
						}
					}
				}
			}
		}
	}

}
