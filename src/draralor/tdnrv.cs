/*
 * Adapts a blocking ISocket to task-returning receive, send, send-shutdown and close calls,
 * running each receive or send as a synchronous call wrapped by hympc.xjrif. channelState methods
 * are called before each operation, and another channelState call runs in a finally block after
 * it. Closing shuts down sending, then closes the socket once, ignoring failures of either step.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;

namespace draralor
{
	internal sealed class tdnrv : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq, ryiwk
	{
		public tdnrv(ISocket socket)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			this.socket = socket;
			this.socket.Timeout = -1;
			this.channelState = new mdjdd<tdnrv>();
		}

		public void Dispose()
		{
			izmys.enwbe(this.yviyf()).Wait();
		}

		public Task yviyf()
		{
			return this.CloseAsync();
		}

		public Task<int> cfpiw(ArraySegment<byte> buffer)
		{
			this.channelState.oivwv();
			this.channelState.bbffk();
			return hympc.xjrif<int>(new Func<int>(() => this.ReceiveCore(buffer)));
		}

		public Task<int> yvkux(ArraySegment<byte> buffer)
		{
			this.channelState.oivwv();
			this.channelState.khiyy();
			this.channelState.nieqo();
			return hympc.xjrif<int>(new Func<int>(() => this.SendCore(buffer)));
		}

		public Task vuqgd()
		{
			this.channelState.oivwv();
			return this.ShutdownSendExclusive();
		}

		public override string ToString()
		{
			this.channelState.oivwv();
			return licmh.cubxy("Channel Info: {0}", new object[]
			{
				this.channelState
			});
		}

		private async Task CloseAsync()
		{
			try
			{
				await izmys.yhlpq(this.ShutdownSendExclusive(), false);
			}
			catch (Exception)
			{
			}
			try
			{
				await izmys.yhlpq(this.channelState.dlncf(new Func<Task>(this.CloseSocket)), false);
			}
			catch (Exception)
			{
			}
		}

		private Task ShutdownSendExclusive()
		{
			return this.channelState.kxdif(new Func<Task>(this.ShutdownSend));
		}

		public deqwe<ISocket> vjkia
		{
			get
			{
				return jjgzg.fxdua<ISocket>(this.socket);
			}
		}

		public deqwe<Socket> ldtlf
		{
			get
			{
				return deqwe<Socket>.pmvke;
			}
		}

		private Task CloseSocket()
		{
			// Interlocked.Exchange lets only the first caller see the socket; later calls find
			// null and return a completed task. The socket is disposed when it implements
			// IDisposable, otherwise closed.
			ISocket exchange = Interlocked.Exchange<ISocket>(ref this.socket, null);
			if (exchange == null)
			{
				return hympc.gsqfc;
			}
			IDisposable disposable = exchange as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
				return hympc.gsqfc;
			}
			exchange.Close();
			return hympc.gsqfc;
		}

		private Task ShutdownSend()
		{
			this.socket.Shutdown(SocketShutdown.Send);
			return hympc.gsqfc;
		}

		private int ReceiveCore(ArraySegment<byte> buffer)
		{
			try
			{
				return this.socket.Receive(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None);
			}
			catch (SocketException ex)
			{
				int errorCode = pdnzi.xrzfi(ex);
				// Interrupted, aborted and would-block errors, and a disposed socket, are reported
				// as 0 bytes read instead of a fault; other socket errors propagate.
				if (errorCode == tdnrv.InterruptedCallError || errorCode == tdnrv.OperationAbortedError || errorCode == tdnrv.WouldBlockError)
				{
					return 0;
				}
				throw;
			}
			catch (ObjectDisposedException)
			{
				return 0;
			}
			finally
			{
				// Runs whether the receive returned, mapped an error to 0 or threw.
				this.channelState.tmnja();
			}
		}

		private int SendCore(ArraySegment<byte> buffer)
		{
			try
			{
				return this.socket.Send(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None);
			}
			finally
			{
				// SendCore maps no errors: any exception propagates out of it, but this finally
				// call still runs.
				this.channelState.bkgsy();
			}
		}

		private const int InterruptedCallError = 10004;

		private const int OperationAbortedError = 995;

		private const int WouldBlockError = 10035;

		private readonly mdjdd<tdnrv> channelState;

		private ISocket socket;
	}
}
