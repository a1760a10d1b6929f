/*
 * Reads a download from an FTP data connection while keeping an eye on the control connection's
 * replies. Read checks its arguments and hands off to bzimb, which receives from the secured
 * socket gmkjd when present and from the raw socket uuqbl otherwise. In block mode, bzimb also
 * decodes the 3-byte descriptors between blocks. The fields transferEnded, blockBytesRemaining and
 * connectionFailed carry state from bzimb into rzymi. On close, rzymi either aborts a transfer
 * that is still in progress or closes the sockets and reports the final response. Calling hskdc
 * before the close makes an abort finish with a synthesized 126 reply.
 */
using System;
using System.Net.Sockets;

namespace draralor
{
	internal class wpcrk : podyj
	{
		private bool transferEnded;

		private bool closed;

		private bool connectionFailed;

		private int blockBytesRemaining;

		private int lastResponseCheck;

		private bool simulateAbortResponse;

		public wpcrk(bool locking, Rebex.Net.Ftp ftp, podyj data, string command, long serverOffset)
			: base(locking, ftp, data, command, serverOffset, null)
		{
		}

		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A null result means no reply has arrived yet. If the stored reply was no longer
		/// preliminary (group 1), any further reply is unexpected and raises an error. Otherwise,
		/// only group 1 or 2 replies are accepted.
		/// </summary>
		private void checkControlResponse()
		{
			Rebex.Net.FtpResponse response = this.tiqtd.uqwhc(true);
			if (response == null)
			{
				return;
			}
			if (this.ioxcc.Group != 1)
			{
				this.ioxcc = response;
				this.gxirs(qptlm.jksqg);
				throw new Rebex.Net.FtpException(this.ioxcc);
			}
			this.ioxcc = response;
			if (this.ioxcc.Group == 1 || this.ioxcc.Group == 2)
			{
				return;
			}
			this.gxirs(qptlm.gtjzx);
			throw new Rebex.Net.FtpException(this.ioxcc);
		}

		/// <summary>
		/// Returns 0 once the transfer has ended. Any exception closes the raw socket and sets
		/// connectionFailed, so rzymi takes the failed-connection path.
		/// </summary>
		internal int bzimb(byte[] buffer, int offset, int count)
		{
			int result;
			try
			{
				if (this.uuqbl == null)
				{
					throw new ObjectDisposedException("FtpStream");
				}
				if (this.transferEnded)
				{
					result = 0;
				}
				else
				{
					Rebex.Net.ISocket isocket = this.uuqbl;
					if (this.gmkjd != null)
					{
						isocket = this.gmkjd;
					}
					this.tiqtd.betvz(Rebex.LogLevel.Verbose, "Info", "Checking incoming data.");
					int ticks = this.tiqtd.yxgjh();
					// A negative difference covers tick wraparound. For example, a last check at
					// 10000 and a current value of 16000 give 6000, which is over 5000, so the
					// control connection is checked.
					int num = ticks - this.lastResponseCheck;
					if (num < 0 || num > 5000)
					{
						this.lastResponseCheck = ticks;
						this.checkControlResponse();
					}
					// The poll waits up to 1,000,000 microseconds (one second). Each second with
					// no data re-checks the control connection, so an error reply ends the wait.
					while (!isocket.Poll(1000000, Rebex.Net.SocketSelectMode.SelectRead))
					{
						this.checkControlResponse();
						this.tiqtd.rywgo();
					}
					if (this.xgony == Rebex.Net.FtpTransferMode.Block && this.blockBytesRemaining == 0)
					{
						byte[] array = new byte[3];
						int i;
						// Here i counts the descriptor bytes still missing. If the first Receive
						// returns 2, i drops to 1 and the next Receive fills index 2. A zero
						// return means the peer closed in mid-descriptor.
						for (i = array.Length; i > 0; i -= num)
						{
							if (this.gmkjd != null)
							{
								num = this.gmkjd.Receive(array, array.Length - i, i, SocketFlags.None);
							}
							else
							{
								num = this.uuqbl.Receive(array, array.Length - i, i, SocketFlags.None);
							}
							if (num == 0)
							{
								throw new Rebex.Net.FtpException("Unsupported block descriptor.", Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
							}
						}
						int num2 = (int)array[0];
						// The length is big-endian, so bytes 0x01 and 0x00 give 256.
						this.blockBytesRemaining = (int)array[1] * 256 + (int)array[2];
						int num3 = num2;
						// Flag 0 is a plain data block and flag 64 marks end of file. Any other
						// flag is rejected.
						if (num3 != 0)
						{
							if (num3 != 64)
							{
								throw new Rebex.Net.FtpException("Unsupported block descriptor.", Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
							}
							this.transferEnded = true;
							this.myjsg = Environment.TickCount;
							return 0;
						}
					}
					if (this.xgony == Rebex.Net.FtpTransferMode.Block)
					{
						// Clamping keeps the read from running past the block into the next
						// descriptor.
						count = Math.Min(this.blockBytesRemaining, count);
					}
					if (this.gmkjd != null)
					{
						count = this.gmkjd.Receive(buffer, offset, count, SocketFlags.None);
					}
					else
					{
						count = this.uuqbl.Receive(buffer, offset, count, SocketFlags.None);
					}
					if (count > 0)
					{
						this.tiqtd.labne(Rebex.LogLevel.Verbose, "Info", "Received {0} bytes of data through data connection.", new object[]
						{
							count
						});
					}
					if (this.xgony == Rebex.Net.FtpTransferMode.Block)
					{
						this.blockBytesRemaining -= count;
					}
					this.cyuuj += (long)count;
					// A zero receive means the peer closed the data connection, which ends the
					// transfer.
					if (count == 0)
					{
						this.tiqtd.labne(Rebex.LogLevel.Debug, "Info", "Data transfer ended. {0} bytes transferred.", new object[]
						{
							this.cyuuj
						});
						this.transferEnded = true;
					}
					result = count;
				}
			}
			catch
			{
				if (this.uuqbl != null)
				{
					this.connectionFailed = true;
					this.uuqbl.Close();
				}
				throw;
			}
			return result;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Buffer cannot be null.");
			}
			if (offset < 0)
			{
				throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
			}
			if (count < 0)
			{
				throw zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
			}
			if (buffer.Length - offset < count)
			{
				throw new ArgumentException("Invalid offset.");
			}
			// Returning here skips bzimb entirely, so there is no polling, no control check and no
			// logging.
			if (count == 0)
			{
				return 0;
			}
			int result;
			try
			{
				result = this.bzimb(buffer, offset, count);
			}
			catch (Exception ex)
			{
				this.tiqtd.labne(Rebex.LogLevel.Error, "Info", "Error while reading data: {0}", new object[]
				{
					ex
				});
				throw;
			}
			return result;
		}

		internal void hskdc()
		{
			this.simulateAbortResponse = true;
		}

		/// <summary>
		/// Runs only once, guarded by closed. Block mode with a finished transfer marks the stream
		/// closed and returns without closing sockets or calling qvtfq.
		/// </summary>
		protected override void rzymi()
		{
			base.rzymi();
			if (this.closed)
			{
				return;
			}
			Rebex.Net.FtpResponse response = this.ioxcc;
			try
			{
				// A group 1 reply with the transfer unfinished means the server is still sending,
				// so the download must be aborted rather than simply closed.
				if (!this.transferEnded && response.Group == 1)
				{
					if (!this.connectionFailed)
					{
						this.tiqtd.betvz(Rebex.LogLevel.Debug, "Info", "Aborting downloading data connection.");
						this.tiqtd.pjgnl(this, this.cyuuj, this.jzcno);
					}
					else
					{
						this.tiqtd.betvz(Rebex.LogLevel.Debug, "Info", "Data connection failed.");
						this.tiqtd.uhowb(this.jzcno);
					}
					// Without the simulated reply, the method hands off through gxirs and returns,
					// leaving the sockets to that path. With it, the normal close below runs and
					// reports the 126 reply.
					if (this.simulateAbortResponse)
					{
						response = new Rebex.Net.FtpResponse(126, "Aborting", "126 Aborting");
					}
					else
					{
						this.xgony = Rebex.Net.FtpTransferMode.Stream;
						this.closed = true;
						this.gxirs(qptlm.ecazt);
						return;
					}
				}
				this.tiqtd.betvz(Rebex.LogLevel.Debug, "Info", "Closing downloading data connection.");
				try
				{
					if (this.xgony == Rebex.Net.FtpTransferMode.Block)
					{
						if (this.transferEnded)
						{
							this.closed = true;
							return;
						}
						this.xgony = Rebex.Net.FtpTransferMode.Stream;
					}
					try
					{
						// Shutdown is applied only to a raw socket. Its errors are logged at
						// verbose level and ignored so that the close still runs.
						if (this.gmkjd == null && this.uuqbl != null)
						{
							this.uuqbl.Shutdown(SocketShutdown.Both);
						}
					}
					catch (Exception ex)
					{
						this.tiqtd.labne(Rebex.LogLevel.Verbose, "Info", "Error while closing data connection: {0}", new object[]
						{
							ex
						});
					}
					if (this.gmkjd != null)
					{
						this.gmkjd.Close();
						this.gmkjd = null;
						this.uuqbl = null;
						this.awmui = true;
					}
					else if (this.uuqbl != null)
					{
						this.uuqbl.Close();
						this.uuqbl = null;
						this.awmui = true;
					}
				}
				finally
				{
					this.closed = true;
					this.tiqtd.qvtfq(this, response, this.bmwfj, 0L, this.hjoms, false, this.jzcno);
				}
				this.tiqtd.betvz(Rebex.LogLevel.Debug, "Info", "Data connection closed.");
			}
			catch (Exception ex2)
			{
				this.tiqtd.labne(Rebex.LogLevel.Error, "Info", "Error while closing data connection: {0}", new object[]
				{
					ex2
				});
				throw;
			}
		}
	}
}
