/*
 * Runs the SCP exchange over one SSH channel: it sends status bytes and file or directory
 * commands, parses the server's replies and streams file contents in both directions. Text replies
 * are read through a 2048-byte buffer. Any bytes read past a terminator stay in that buffer, and
 * ReceiveData hands them out before it reads from the channel again, so message parsing and raw
 * data reads share one ordered stream. UploadFile and DownloadFile combine Send, ReadResponse and
 * raw data transfer into the acknowledgement sequence for a single file.
 */
using System;
using System.IO;
using Rebex;

namespace Rebex.Net
{
	class ScpChannel
	{
		private const int _chunkSize = 0x0800;
		private readonly Scp _scp;
		private readonly SshChannel _channel;
		private OperationState _context;
		/// <summary>
		/// Holds bytes received but not yet consumed; only the first _bufferUsed bytes are valid,
		/// and they always start at index 0.
		/// </summary>
		private readonly byte[] _buffer;
		private int _bufferUsed;

		public ScpChannel(Scp scp, SshChannel channel, OperationState context)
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

		/// <summary>
		/// Serves buffered bytes first so that data following a parsed line is not lost. For
		/// example, with 3 bytes buffered and count 1, it returns 1 byte and shifts the remaining 2
		/// bytes to the front. It reads from the channel only when the buffer is empty, and it
		/// returns 0 there when the server has closed.
		/// </summary>
		private int ReceiveData(byte[] buffer, int offset, int count)
		{
			_scp.CheckDisposed();
			int n = Math.Min(_bufferUsed, count);
			if (n > 0)
			{
				Array.Copy(_buffer, 0, buffer, offset, n);
				_bufferUsed -= n;
				Array.Copy(_buffer, n, _buffer, 0, _bufferUsed);
				return n;
			}

			int numBytesRead = _channel.Receive(buffer, offset, count);
			return numBytesRead;
		}

		/// <summary>
		/// Returns the text before termChar and drops the terminator from the buffer. For example,
		/// with "0644 12 a.txt\n" buffered, ReadUntil(' ') finds i=4, returns "0644", and leaves
		/// the 9 bytes "12 a.txt\n" at the front.
		/// </summary>
		private string ReadUntil(char termChar)
		{
			int index = 0;

			while (true)
			{
				int i;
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
				// Resumes the scan after the bytes already checked, so bytes are not rescanned
				// after the next receive.
				index = _bufferUsed;

				var length = _buffer.Length - _bufferUsed;
				// A field with no terminator in a full 2048-byte buffer cannot be parsed, so it is
				// rejected instead of growing the buffer.
				if (length == 0)
					throw new ScpException("Unparsable server response.", ScpExceptionStatus.ServerProtocolViolation);

				int numBytesRead = _channel.Receive(_buffer, _bufferUsed, length);
				// A zero-byte receive means the server closed the connection and is reported as such.
				if (numBytesRead == 0)
					throw new ScpException("The server has closed the connection.", ScpExceptionStatus.ConnectionClosed);
				_bufferUsed += numBytesRead;
			}
		}

		public void Send(ScpMessage command)
		{
			Send(command, false);
		}

		public void Send(ScpMessage command, bool ignoreTransferState)
		{
			_scp.CheckDisposed();
			try
			{
				// Status replies go out as their single type byte; the other command kinds are
				// encoded with the session encoding before sending.
				switch (command.Type)
				{
					case ScpMessageType.Success:
					case ScpMessageType.Warning:
					case ScpMessageType.Error:
						byte[] bytes = new byte[] { (byte)command.Type };
						SendData(bytes, 0, 1);
						_scp.LogWriteLine(LogLevel.Info, "Command", ScpMessage.iffka(command.Type));
						break;
					case ScpMessageType.File:
					case ScpMessageType.Directory:
					case ScpMessageType.End:
					case ScpMessageType.Time:
						byte[] buffer = command.yrlzd(_scp.Encoding);
						SendData(buffer, 0, buffer.Length);
						_scp.LogWriteLine(LogLevel.Info, "Command", command.ToString());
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

		internal ScpMessage ReadResponse()
		{
			return ReadMessage(false);
		}

		/// <summary>
		/// Reads one type byte and then as many text fields as that type carries. With eofAsNull
		/// set, a closed connection yields null instead of an exception, so callers can treat a
		/// clean end of stream as no more messages.
		/// </summary>
		internal ScpMessage ReadMessage(bool eofAsNull)
		{
			byte[] command = new byte[1];
			if (ReceiveData(command, 0, 1) == 0)
			{
				_scp.LogWriteLine(LogLevel.Debug, "Info", "Connection closed.");
				if (eofAsNull)
					return null;

				throw new ScpException("The server has closed the connection.", ScpExceptionStatus.ConnectionClosed);
			}

			switch ((ScpMessageType)command[0])
			{
				case ScpMessageType.Success:
					_scp.LogWriteFormat(LogLevel.Info, "Response", "{0}", ScpMessage.iffka((ScpMessageType)command[0]));
					return new ScpMessage((ScpMessageType)command[0]);

				case ScpMessageType.End:
					// The rest of the line is consumed and discarded, so the next read starts at
					// the following message.
					ReadUntil('\n');
					_scp.LogWriteFormat(LogLevel.Info, "Response", "{0}", ScpMessage.iffka((ScpMessageType)command[0]));
					return new ScpMessage((ScpMessageType)command[0]);

				case ScpMessageType.Warning:
				case ScpMessageType.Error:
					// Warnings are thrown exactly like errors, using the server's text up to the
					// newline as the message.
					string message = ReadUntil('\n');
					_scp.LogWriteFormat(LogLevel.Info, "Response", "{0}{1}", ScpMessage.iffka((ScpMessageType)command[0]), message);
					throw new ScpException(message, ScpExceptionStatus.ProtocolError);

				case ScpMessageType.File:
				case ScpMessageType.Directory:
					// For example, with "0644 12 a.txt\n" after the type byte, mode is "0644", the
					// length is 12 and the name is "a.txt". A length that does not parse as a long
					// is rejected.
					string mode = ReadUntil(' ');
					string lengthString = ReadUntil(' ');

					long length;
					if (!long.TryParse(lengthString, out length))
						throw new ScpException("Unparsable server response.", ScpExceptionStatus.ServerProtocolViolation);

					string targetName = ReadUntil('\n');

					ScpMessage copyCommand = new ScpMessage((ScpMessageType)command[0], mode, length, targetName);
					_scp.LogWriteFormat(LogLevel.Info, "Response", "{0}", copyCommand);
					return copyCommand;

				case ScpMessageType.Time:
					// Four fields are read in order: the first and third are parsed as longs, and
					// the second and fourth are read only to advance past them.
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

					ScpMessage countCommand = new ScpMessage((ScpMessageType)command[0], normalValue, totalValue);
					_scp.LogWriteFormat(LogLevel.Info, "Response", "{0}", countCommand);
					return countCommand;

				default:
					_scp.LogWriteFormat(LogLevel.Info, "Response", "{0}", ScpMessage.iffka((ScpMessageType)command[0]));
					throw new InvalidOperationException("Invalid command.");
			}
		}

		/// <summary>
		/// A negative length means the size is unknown, and the upload then runs until the stream
		/// returns 0. Otherwise it sends exactly length bytes. For example, with a length of 10000
		/// it sends chunks of 8192 and 1808 and then the end marker. The return value is the number
		/// of bytes sent.
		/// </summary>
		internal long UploadFile(string localPath, string transferName, string pathName, System.IO.Stream baseStream, long length)
		{
			// send file to server
			const int packetSize = 8192;
			byte[] packet = new byte[packetSize];

			// send command C with mode 0644
			Send(new ScpMessage(ScpMessageType.File, "0644", length, pathName));
			ScpMessage response = ReadResponse();
			if (response.Type != ScpMessageType.Success)
				throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

			_scp.LogWriteFormat(LogLevel.Info, "Info", "Uploading {0} bytes of data.", length);

			// send data
			_scp.ReportProgress(ScpTransferState.Uploading, transferName, localPath, false, 0, 0, _context);

			long written2 = 0;
			while (true)
			{
				var n = packet.Length;
				if (length >= 0)
					n = (int)Math.Min(length - written2, n);

				if (n > 0)
				{
					n = baseStream.Read(packet, 0, n);
					// With a known length, the stream ending early means the source shrank, so the
					// upload fails instead of sending a short file.
					if (n == 0 && length >= 0)
					{
						throw new ScpException("Local file changed while uploading.", ScpExceptionStatus.OperationFailure);
					}
				}

				if (n == 0)
				{
					_scp.ReportProgress(ScpTransferState.Uploading, transferName, localPath, true, written2, 0, _context);
					//send EOF
					Send(new ScpMessage(ScpMessageType.Success));
					response = ReadResponse();
					if (response.Type != ScpMessageType.Success)
						throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

					return written2;
				}

				SendData(packet, 0, n);
				_scp.LogWriteFormat(LogLevel.Verbose, "Command", "({0} bytes)", n);

				written2 += n;
				_scp.ReportProgress(ScpTransferState.Uploading, transferName, localPath, false, written2, n, _context);
			}
			// endless ... while (true)
		}

		internal long DownloadFile(string localPath, string transferName, ScpMessage command, System.IO.Stream baseStream)
		{
			// retrieve file from server
			const int packetSize = 0x4000;
			byte[] packet = new byte[packetSize];
			int read = 0;
			long freed2 = 0;

			while (true)
			{
				// The loop reads exactly the length announced by the command. For example, with a
				// length of 20000 it requests 16384 bytes and then 3616, although each receive may
				// return fewer. Progress is reported before each read, carrying the size of the
				// previous chunk.
				long remaining = command.Length - freed2;
				if (remaining == 0)
				{
					// signal end of file
					_scp.ReportProgress(ScpTransferState.Downloading, localPath, transferName, true, freed2, read, _context);
					break;
				}

				_scp.ReportProgress(ScpTransferState.Downloading, localPath, transferName, false, freed2, read, _context);

				int count = (int)Math.Min(remaining, packet.Length);
				read = ReceiveData(packet, 0, count);
				if (read == 0)
				{
					_scp.LogWriteLine(LogLevel.Debug, "Info", "Connection closed.");
					throw new ScpException("The server has closed the connection.", ScpExceptionStatus.ConnectionClosed);
				}

				_scp.LogWriteFormat(LogLevel.Verbose, "Response", "({0} bytes)", read);
				freed2 += read;
				baseStream.Write(packet, 0, read);
			}

			// After the data, the server sends a status byte, and this side acknowledges it with
			// its own success byte.
			ScpMessage response = ReadResponse();
			if (response.Type != ScpMessageType.Success)
				throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

			Send(new ScpMessage(ScpMessageType.Success)); // acknowledge the received file

			return freed2;
		}

		public void Close()
		{
			_channel.Shutdown();
		}
	}
}
