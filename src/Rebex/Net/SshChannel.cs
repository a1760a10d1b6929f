using System;
using System.Collections.Generic;
using System.Text;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// A channel of an <see cref="SshSession"/> (RFC 4254): data both ways within the peers'
	/// windows, requests such as exec and subsystem, end of data and close.
	/// </summary>
	public class SshChannel
	{
		private readonly SshSession session;
		private readonly uint localId;
		private readonly int windowSize;
		private readonly Queue<byte[]> received = new Queue<byte[]>();
		private int firstOffset;
		private int available;
		private int consumed;
		private uint remoteId;
		private long remoteWindow;
		private int remoteMaxPacket;
		private SshChannelState state;
		private string openFailure;
		private bool eofReceived;
		private bool eofSent;
		private bool closeSent;
		private bool? requestResult;

		internal SshChannel(SshSession session, uint localId, int windowSize)
		{
			this.session = session;
			this.localId = localId;
			this.windowSize = windowSize;
		}

		internal uint LocalId { get { return localId; } }

		internal uint RemoteId { get { return remoteId; } }

		internal int WindowSize { get { return windowSize; } }

		internal string OpenFailure { get { return openFailure; } }

		/// <summary>Gets the state of the channel.</summary>
		public SshChannelState State
		{
			get { return state; }
		}

		/// <summary>Gets the number of received bytes that can be read without blocking.</summary>
		public int Available
		{
			get { return available; }
		}

		/// <summary>
		/// Tells without waiting whether Receive would return at once (SelectRead, the one mode:
		/// data or the end of the data is there).
		/// </summary>
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			return available > 0 || eofReceived || state != SshChannelState.Connected;
		}

		/// <summary>
		/// Runs a command on the server (an "exec" request); its name is sent in UTF-8.
		/// </summary>
		public void RequestExec(string command)
		{
			RequestExec(command, Encoding.UTF8);
		}

		/// <summary>
		/// Runs a command on the server (an "exec" request), its name sent in the given encoding.
		/// </summary>
		public void RequestExec(string command, Encoding encoding)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			Request("exec", (encoding ?? Encoding.UTF8).GetBytes(command));
		}

		/// <summary>
		/// Starts a subsystem on the server, such as "sftp".
		/// </summary>
		public void RequestSubsystem(string subsystem)
		{
			if (subsystem == null)
				throw new ArgumentNullException("subsystem");
			Request("subsystem", subsystem);
		}

		private void Request(string type, params object[] fields)
		{
			CheckConnected();
			session.Run(delegate
			{
				requestResult = null;
				session.fgyyb(new ChannelRequestMessage(remoteId, type, true, fields), false);
				while (requestResult == null && state == SshChannelState.Connected)
					session.ProcessMessage();
			});
			if (requestResult != true)
				throw new SshException(SshExceptionStatus.OperationFailure, licmh.cubxy("The server refused the '{0}' request.", type));
		}

		/// <summary>
		/// Sends data, waiting for the server's window where it is full; returns count.
		/// </summary>
		public int Send(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");
			CheckConnected();
			if (eofSent)
				throw new InvalidOperationException("The channel has been shut down for sending.");
			int sent = 0;
			session.Run(delegate
			{
				// an empty send takes in the messages that have arrived, so it finds a closed channel or connection
				while (count == 0 && state == SshChannelState.Connected && session.Socket.Poll(0, SocketSelectMode.SelectRead))
					session.ProcessMessage();
				while (sent < count)
				{
					while (remoteWindow == 0 && state == SshChannelState.Connected)
						session.ProcessMessage();
					if (state != SshChannelState.Connected)
						throw new SshException(SshExceptionStatus.ConnectionClosed, "The channel has been closed.");
					int length = (int)Math.Min(Math.Min(count - sent, remoteWindow), remoteMaxPacket);
					session.fgyyb(new aopry(remoteId, buffer, offset + sent, length), false);
					remoteWindow -= length;
					sent += length;
				}
			});
			return sent;
		}

		/// <summary>
		/// Receives data, waiting until some arrives; returns 0 at the end of the data.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");
			if (available == 0 && state == SshChannelState.Connected && !eofReceived)
			{
				session.Run(delegate
				{
					while (available == 0 && state == SshChannelState.Connected && !eofReceived)
						session.ProcessMessage();
				});
			}
			int read = 0;
			while (read < count && available > 0)
			{
				byte[] first = received.Peek();
				int length = Math.Min(count - read, first.Length - firstOffset);
				Buffer.BlockCopy(first, firstOffset, buffer, offset + read, length);
				read += length;
				available -= length;
				firstOffset += length;
				if (firstOffset == first.Length)
				{
					received.Dequeue();
					firstOffset = 0;
				}
			}
			consumed += read;
			if (consumed >= windowSize / 2 && state == SshChannelState.Connected && !eofReceived)
			{
				uint adjust = (uint)consumed;
				consumed = 0;
				session.Run(delegate { session.fgyyb(new aaecq(remoteId, adjust), false); });
			}
			return read;
		}

		/// <summary>
		/// Sends end of data and closes the channel, then waits for the server to close it too.
		/// </summary>
		public void Shutdown()
		{
			if (state != SshChannelState.Connected)
				return;
			session.Run(delegate
			{
				if (!eofSent)
				{
					eofSent = true;
					session.fgyyb(new nbaot(mjinc.ChannelEof, remoteId), false);
				}
				if (!closeSent)
				{
					closeSent = true;
					session.fgyyb(new nbaot(mjinc.ChannelClose, remoteId), false);
				}
				while (state == SshChannelState.Connected)
					session.ProcessMessage();
			});
		}

		private void CheckConnected()
		{
			if (state != SshChannelState.Connected)
				throw new SshException(SshExceptionStatus.ConnectionClosed, "The channel has been closed.");
		}

		internal void OnOpened(uint remoteId, uint window, int maxPacket)
		{
			this.remoteId = remoteId;
			remoteWindow = window;
			remoteMaxPacket = Math.Min(Math.Max(maxPacket, 1), 32768);
			state = SshChannelState.Connected;
		}

		internal void OnOpenFailed(string description)
		{
			openFailure = description;
			state = SshChannelState.Closed;
		}

		internal void OnWindowAdjust(uint bytes)
		{
			remoteWindow = Math.Min(remoteWindow + bytes, uint.MaxValue);
		}

		internal void OnData(byte[] data)
		{
			if (data.Length == 0)
				return;
			received.Enqueue(data);
			available += data.Length;
		}

		/// <summary>
		/// Extended data (standard error of a command) is discarded.
		/// </summary>
		internal void OnExtendedData(byte[] data)
		{
			session.jtfjw(LogLevel.Debug, "Channel {0}: {1} bytes of extended data discarded.", localId, data.Length);
			consumed += data.Length;
		}

		internal void OnEof()
		{
			eofReceived = true;
		}

		internal void OnRequestResult(bool success)
		{
			requestResult = success;
		}

		internal void OnClose()
		{
			state = SshChannelState.Closed;
			if (!closeSent)
			{
				closeSent = true;
				session.fgyyb(new nbaot(mjinc.ChannelClose, remoteId), false);
			}
		}

		internal void OnClosed()
		{
			state = SshChannelState.Closed;
		}
	}
}
