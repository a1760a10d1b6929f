using System;
using System.IO;
using Rebex;
using Rebex.Net;

namespace draralor
{
	class ilcfh
	{
		private const int _chunkSize = 0x0800;
		private readonly Scp _scp;
		private readonly SshChannel _channel;
		private julqx _context;
		private readonly byte[] _buffer;
		private int _bufferUsed;

		public ilcfh(Scp scp, SshChannel channel, julqx context)
		{
			_scp = scp;
			_channel = channel;
			_context = context;
			_buffer = new byte[_chunkSize];
		}

		private void SendData(byte[] buffer, int offset, int count)
		{
			_channel.Send(buffer, offset, count);
		}

		private int ReceiveData(byte[] buffer, int offset, int count)
		{
			_scp.ymhwc();
			// Bytes already pulled in by ReadUntil must be served before reading the channel
			// again, otherwise file data that arrived with a header line would be lost.
			int n = Math.Min(_bufferUsed, count);
			if (n > 0)
			{
				Array.Copy(_buffer, 0, buffer, offset, n);
				_bufferUsed -= n;
				// Shift the unread tail to the front so the buffer always holds pending bytes
				// starting at index zero, which ReadUntil relies on.
				Array.Copy(_buffer, n, _buffer, 0, _bufferUsed);
				return n;
			}

			int numBytesRead = _channel.Receive(buffer, offset, count);
			return numBytesRead;
		}

		private string ReadUntil(char termChar)
		{
			int index = 0;

			while (true)
			{
				int i;
				// Resume scanning where the previous pass stopped so bytes already checked are not
				// searched twice.
				for (i = index; i < _bufferUsed; i++)
				{
					if (_buffer[i] == termChar)
					{
						string result1 = _scp.Encoding.GetString(_buffer, 0, i);
						i++;
						_bufferUsed -= i;
						Array.Copy(_buffer, i, _buffer, 0, _bufferUsed);
						return result1;
					}
				}
				index = _bufferUsed;

				// The buffer holds 0x0800 bytes, so a response line longer than that can never be
				// terminated and is rejected instead of growing the buffer.
				var length = _buffer.Length - _bufferUsed;
				// A zero-byte receive leaves _bufferUsed unchanged and the loop receives again.
				if (length == 0)
					throw new ScpException("Unparsable server response.", ScpExceptionStatus.ServerProtocolViolation);

				// Reading straight into the shared buffer means any bytes after the terminator
				// stay in _buffer for ReceiveData to hand out later.
				int numBytesRead = _channel.Receive(_buffer, _bufferUsed, length);
				_bufferUsed += numBytesRead;
			}
		}

		public void zizif(lapxj command)
		{
			gloep(command, false);
		}

		public void gloep(lapxj command, bool ignoreTransferState)
		{
			_scp.ymhwc();
			try
			{
				switch (command.mptoz)
				{
					case miuqa.dyuwt:
					case miuqa.xwili:
					case miuqa.kdapv:
						// Single-byte commands are sent as their raw code with no line terminator.
						byte[] bytes = new byte[] { (byte)command.mptoz };
						SendData(bytes, 0, 1);
						_scp.betvz(LogLevel.Info, "Command", lapxj.iffka(command.mptoz));
						break;
					case miuqa.hymvk:
					case miuqa.qqjai:
					case miuqa.hbdwn:
					case miuqa.ojljm:
						byte[] buffer = command.yrlzd(_scp.Encoding);
						SendData(buffer, 0, buffer.Length);
						_scp.betvz(LogLevel.Info, "Command", command.ToString());
						break;
					default:
						throw new InvalidOperationException("Invalid command.");
				}
			}
			catch (SshException)
			{
				// Let SCP read response from host if SSH connection is closed 
				// by host and there is some data left (response code).
				if (_channel.State == SshChannelState.Closed && _channel.Available > 0)
					return;

				throw;
			}
		}

		internal lapxj gkngk()
		{
			return bcvol(false);
		}

		/// <summary>
		/// With eofAsNull set, a closed connection before any command byte yields null instead of
		/// an exception.
		/// </summary>
		internal lapxj bcvol(bool eofAsNull)
		{
			byte[] command = new byte[1];
			if (ReceiveData(command, 0, 1) == 0)
			{
				_scp.betvz(LogLevel.Debug, "Info", "Connection closed.");
				if (eofAsNull)
					return null;

				throw new ScpException("The server has closed the connection.", ScpExceptionStatus.ConnectionClosed);
			}

			switch ((miuqa)command[0])
			{
				case miuqa.dyuwt:
					_scp.labne(LogLevel.Info, "Response", "{0}", lapxj.iffka((miuqa)command[0]));
					return new lapxj((miuqa)command[0]);

				case miuqa.hbdwn:
					// The rest of this line is read and discarded so the next command starts on a
					// clean boundary.
					ReadUntil('\n');
					_scp.labne(LogLevel.Info, "Response", "{0}", lapxj.iffka((miuqa)command[0]));
					return new lapxj((miuqa)command[0]);

				case miuqa.xwili:
				case miuqa.kdapv:
					string message = ReadUntil('\n');
					_scp.labne(LogLevel.Info, "Response", "{0}{1}", lapxj.iffka((miuqa)command[0]), message);
					// Both error codes carry a message line that becomes the exception text.
					throw new ScpException(message, ScpExceptionStatus.ProtocolError);

				case miuqa.hymvk:
				case miuqa.qqjai:
					// A copy header is read as three fields: mode up to a space, length up to a
					// space, then the name up to the newline.
					string mode = ReadUntil(' ');
					string lengthString = ReadUntil(' ');

					long length;
					if (!long.TryParse(lengthString, out length))
						throw new ScpException("Unparsable server response.", ScpExceptionStatus.ServerProtocolViolation);

					string targetName = ReadUntil('\n');

					lapxj copyCommand = new lapxj((miuqa)command[0], mode, length, targetName);
					_scp.labne(LogLevel.Info, "Response", "{0}", copyCommand);
					return copyCommand;

				case miuqa.ojljm:
					// Of the four fields only the first and third are kept; the others are still
					// read to consume the whole line.
					string normalString = ReadUntil(' ');
					ReadUntil(' ');
					string totalCountString = ReadUntil(' ');
					ReadUntil('\n');

					long normalValue;
					if (!long.TryParse(normalString, out normalValue))
						throw new ScpException("Unparsable server response.", ScpExceptionStatus.ServerProtocolViolation);

					long totalValue;
					if (!long.TryParse(totalCountString, out totalValue))
						throw new ScpException("Unparsable server response.", ScpExceptionStatus.ServerProtocolViolation);

					lapxj countCommand = new lapxj((miuqa)command[0], normalValue, totalValue);
					_scp.labne(LogLevel.Info, "Response", "{0}", countCommand);
					return countCommand;

				default:
					_scp.labne(LogLevel.Info, "Response", "{0}", lapxj.iffka((miuqa)command[0]));
					throw new InvalidOperationException("Invalid command.");
			}
		}

		internal long dkznf(string localPath, string transferName, string pathName, System.IO.Stream baseStream, long length)
		{
			// send file to server
			const int packetSize = 8192;
			byte[] packet = new byte[packetSize];

			// send command C with mode 0644
			zizif(new lapxj(miuqa.hymvk, "0644", length, pathName));
			lapxj response = gkngk();
			if (response.mptoz != miuqa.dyuwt)
				throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

			_scp.labne(LogLevel.Info, "Info", "Uploading {0} bytes of data.", length);

			// send data
			_scp.bcorz(ScpTransferState.Uploading, transferName, localPath, false, 0, 0, _context);

			long written2 = 0;
			while (true)
			{
				// A negative length means the size is unknown, so whole 8192-byte packets are sent
				// until the stream ends.
				var n = packet.Length;
				if (length >= 0)
					n = (int)Math.Min(length - written2, n);

				if (n > 0)
				{
					n = baseStream.Read(packet, 0, n);
					// With a known length, the stream ending early means fewer bytes exist than
					// were announced in the header.
					if (n == 0)
					{
						throw new ScpException("Local file changed while uploading.", ScpExceptionStatus.OperationFailure);
					}
				}

				// Reaching zero ends the upload: report completion, send the end marker, and
				// require an acknowledgement.
				if (n == 0)
				{
					_scp.bcorz(ScpTransferState.Uploading, transferName, localPath, true, written2, 0, _context);
					//send EOF
					zizif(new lapxj(miuqa.dyuwt));
					response = gkngk();
					if (response.mptoz != miuqa.dyuwt)
						throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

					return written2;
				}

				SendData(packet, 0, n);
				_scp.labne(LogLevel.Verbose, "Command", "({0} bytes)", n);

				written2 += n;
				_scp.bcorz(ScpTransferState.Uploading, transferName, localPath, false, written2, n, _context);
			}
			// endless ... while (true)
		}

		internal long uolip(string localPath, string transferName, lapxj command, System.IO.Stream baseStream)
		{
			// retrieve file from server
			const int packetSize = 0x4000;
			byte[] packet = new byte[packetSize];
			int read = 0;
			long freed2 = 0;

			while (true)
			{
				long remaining = command.jzdbh - freed2;
				// The completion callback reports the final count and the size of the last chunk
				// read.
				if (remaining == 0)
				{
					// signal end of file
					_scp.bcorz(ScpTransferState.Downloading, localPath, transferName, true, freed2, read, _context);
					break;
				}

				_scp.bcorz(ScpTransferState.Downloading, localPath, transferName, false, freed2, read, _context);

				// Never request past the announced size, so the status byte after the file data is
				// left for gkngk.
				int count = (int)Math.Min(remaining, packet.Length);
				read = ReceiveData(packet, 0, count);
				if (read == 0)
				{
					_scp.betvz(LogLevel.Debug, "Info", "Connection closed.");
					throw new ScpException("The server has closed the connection.", ScpExceptionStatus.ConnectionClosed);
				}

				_scp.labne(LogLevel.Verbose, "Response", "({0} bytes)", read);
				freed2 += read;
				baseStream.Write(packet, 0, read);
			}

			// After the data the server sends a status byte, which must be read before this side
			// acknowledges.
			lapxj response = gkngk();
			if (response.mptoz != miuqa.dyuwt)
				throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

			zizif(new lapxj(miuqa.dyuwt)); // acknowledge the received file

			return freed2;
		}

		public void ykcen()
		{
			_channel.Shutdown();
		}
	}
}
