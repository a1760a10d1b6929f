/*
 * Adapts a connected Socket to task-returning receive, send, send-shutdown and close calls. Each
 * direction owns one reusable SocketAsyncEventArgs whose UserToken carries the
 * TaskCompletionSource of the operation in flight. StartOperation launches the socket call, and
 * the static OnOperationCompleted settles the task whether the socket finishes synchronously or
 * later. Closing first shuts down sending, then releases the socket and both argument objects
 * through channelState, after which leftover pending tasks are cancelled.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;

namespace draralor
{
	internal class nypdx : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq, ryiwk
	{
		public nypdx(Socket socket)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			this.socket = socket;
			this.channelState = new mdjdd<nypdx>();
			this.receiveArgs = this.CreateEventArgs();
			this.sendArgs = this.CreateEventArgs();
			this.disposed = false;
			this.pendingReceive = null;
			this.pendingSend = null;
		}

		/// <summary>
		/// The returned task yields the byte count reported by the socket, faults with a
		/// SocketException on a socket error, and is cancelled if the channel has already been
		/// disposed.
		/// </summary>
		public virtual Task<int> cfpiw(ArraySegment<byte> buffer)
		{
			this.channelState.oivwv();
			TaskCompletionSource<int> completion = new TaskCompletionSource<int>();
			this.pendingReceive = completion;
			this.StartOperation(completion, buffer, nypdx.receiveOperation, this.receiveArgs);
			return completion.Task;
		}

		public virtual Task<int> yvkux(ArraySegment<byte> buffer)
		{
			this.channelState.oivwv();
			this.channelState.khiyy();
			TaskCompletionSource<int> completion = new TaskCompletionSource<int>();
			this.pendingSend = completion;
			this.StartOperation(this.pendingSend, buffer, nypdx.sendOperation, this.sendArgs);
			return completion.Task;
		}

		public virtual Task vuqgd()
		{
			this.channelState.oivwv();
			return this.ShutdownSendExclusive();
		}

		public void Dispose()
		{
			// Blocks the caller until the asynchronous close sequence has finished.
			izmys.enwbe(this.yviyf()).Wait();
		}

		public Task yviyf()
		{
			return this.CloseAsync();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Pending tasks are cancelled after the socket and args are gone, so callers still
				// awaiting a receive or send are released.
				qsgsb.ainvu(new Action(this.DisposeSocket));
				qsgsb.ainvu(new Action(this.DisposeReceiveArgs));
				qsgsb.ainvu(new Action(this.DisposeSendArgs));
				this.CancelPendingOperations();
			}
		}

		protected virtual Task ShutdownSend()
		{
			try
			{
				this.socket.Shutdown(SocketShutdown.Send);
			}
			catch (SocketException ex)
			{
				int errorCode = pdnzi.xrzfi(ex);
				switch (errorCode)
				{
				case 10038:
				case 10053:
				case 10054:
					break;
				default:
					throw;
				}
			}
			return hympc.gsqfc;
		}

		private SocketAsyncEventArgs CreateEventArgs()
		{
			SocketAsyncEventArgs args = new SocketAsyncEventArgs();
			args.UserToken = null;
			args.Completed += new EventHandler<SocketAsyncEventArgs>(nypdx.OnOperationCompleted);
			return args;
		}

		private void StartOperation(TaskCompletionSource<int> completion, ArraySegment<byte> buffer, Func<Socket, SocketAsyncEventArgs, bool> operation, SocketAsyncEventArgs args)
		{
			bool operationCancelled = false;
			Exception exception = null;
			try
			{
				try
				{
					Socket current = this.socket;
					// After disposal the socket and args fields are null; returning here still
					// runs the finally block, which cancels the task.
					if (current == null || args == null)
					{
						operationCancelled = true;
						return;
					}
					args.SetBuffer(buffer.Array, buffer.Offset, buffer.Count);
					args.UserToken = completion;
					// A false result means the socket finished synchronously and will not raise
					// Completed, so the handler is invoked directly to settle the task.
					bool pending = operation(current, args);
					if (!pending)
					{
						nypdx.OnOperationCompleted(args, args);
					}
				}
				catch (ObjectDisposedException)
				{
					operationCancelled = true;
				}
				catch (Exception ex)
				{
					exception = ex;
				}
			}
			finally
			{
				try
				{
					if (operationCancelled)
					{
						completion.TrySetCanceled();
					}
					else if (exception != null)
					{
						completion.TrySetException(exception);
					}
				}
				catch (Exception exception2)
				{
					completion.TrySetException(exception2);
				}
			}
		}

		private static void OnOperationCompleted(object sender, SocketAsyncEventArgs args)
		{
			TaskCompletionSource<int> completion = null;
			Exception exception = null;
			int? bytesTransferred = null;
			bool operationCancelled = false;
			try
			{
				try
				{
					completion = (TaskCompletionSource<int>)args.UserToken;
					// Any non-Success SocketError becomes a SocketException carrying that code; on
					// success the result is BytesTransferred, which may be 0.
					if (args.SocketError != SocketError.Success)
					{
						exception = new SocketException((int)args.SocketError);
					}
					else
					{
						bytesTransferred = new int?(args.BytesTransferred);
					}
				}
				catch (ObjectDisposedException)
				{
					operationCancelled = true;
				}
				catch (Exception ex)
				{
					exception = ex;
				}
			}
			finally
			{
				try
				{
					// UserToken is cleared before the task is settled so the args object no longer
					// refers to a finished operation when it is reused.
					args.UserToken = null;
					if (operationCancelled)
					{
						completion.TrySetCanceled();
					}
					else if (exception != null)
					{
						completion.TrySetException(exception);
					}
					else
					{
						completion.TrySetResult(bytesTransferred.Value);
					}
				}
				catch (ObjectDisposedException exception2)
				{
					completion.TrySetException(exception2);
				}
				catch (Exception exception3)
				{
					completion.TrySetException(exception3);
				}
			}
		}

		private void Release()
		{
			// Only the first release disposes; repeated calls just cancel whatever tasks are still
			// pending.
			if (this.disposed)
			{
				this.CancelPendingOperations();
				return;
			}
			this.Dispose(true);
			this.disposed = true;
		}

		private Task ShutdownSendExclusive()
		{
			return this.channelState.kxdif(new Func<Task>(this.ShutdownSend));
		}

		/// <summary>
		/// Both steps are attempted and any failure is swallowed, so the socket is released even
		/// when shutting down the send side fails.
		/// </summary>
		private async Task CloseAsync()
		{
			try
			{
				await izmys.yhlpq(qsgsb.ngdnh(new Func<Task>(this.ShutdownSendExclusive)), false);
			}
			catch (Exception)
			{
			}
			try
			{
				await izmys.yhlpq(qsgsb.ngdnh(new Func<Task>(this.ReleaseExclusive)), false);
			}
			catch (Exception)
			{
			}
		}

		private void CancelPendingOperations()
		{
			TaskCompletionSource<int> receive = this.pendingReceive;
			if (receive != null)
			{
				receive.TrySetCanceled();
			}
			TaskCompletionSource<int> send = this.pendingSend;
			if (send != null)
			{
				send.TrySetCanceled();
			}
		}

		public override string ToString()
		{
			this.channelState.oivwv();
			return licmh.cubxy("Channel Info: {0}", new object[]
			{
				this.channelState
			});
		}

		private static bool StartReceive(Socket socket, SocketAsyncEventArgs args)
		{
			return socket.ReceiveAsync(args);
		}

		private static bool StartSend(Socket socket, SocketAsyncEventArgs args)
		{
			return socket.SendAsync(args);
		}

		/// <summary>
		/// This channel exposes only a raw Socket: vjkia always returns deqwe&lt;ISocket&gt;.pmvke,
		/// and ldtlf casts the socket field.
		/// </summary>
		deqwe<ISocket> ryiwk.vjkia
		{
			get
			{
				return deqwe<ISocket>.pmvke;
			}
		}

		deqwe<Socket> ryiwk.ldtlf
		{
			get
			{
				return (deqwe<Socket>)this.socket;
			}
		}

		private void DisposeSocket()
		{
			this.socket.Dispose();
			// Nulling the field lets StartOperation detect a disposed channel and cancel instead
			// of touching the disposed socket.
			this.socket = null;
		}

		private void DisposeReceiveArgs()
		{
			this.receiveArgs.Dispose();
			this.receiveArgs = null;
		}

		private void DisposeSendArgs()
		{
			this.sendArgs.Dispose();
			this.sendArgs = null;
		}

		private Task ReleaseExclusive()
		{
			return this.channelState.dlncf(new Func<Task>(this.ReleaseTask));
		}

		private Task ReleaseTask()
		{
			this.Release();
			return hympc.gsqfc;
		}

		/// <summary>
		/// Cached delegates passed to StartOperation, so each call reuses them instead of
		/// allocating new ones.
		/// </summary>
		private static readonly Func<Socket, SocketAsyncEventArgs, bool> receiveOperation = new Func<Socket, SocketAsyncEventArgs, bool>(nypdx.StartReceive);

		private static readonly Func<Socket, SocketAsyncEventArgs, bool> sendOperation = new Func<Socket, SocketAsyncEventArgs, bool>(nypdx.StartSend);

		private readonly mdjdd<nypdx> channelState;

		private bool disposed;

		private Socket socket;

		private SocketAsyncEventArgs receiveArgs;

		private SocketAsyncEventArgs sendArgs;

		/// <summary>
		/// Latest receive and send completions, kept only so disposal can cancel them.
		/// </summary>
		private TaskCompletionSource<int> pendingReceive;

		private TaskCompletionSource<int> pendingSend;
	}
}
