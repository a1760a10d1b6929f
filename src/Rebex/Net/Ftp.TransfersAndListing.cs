using System;
using draralor;
using System.Collections;
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.IO;
using Rebex.Utils;

namespace Rebex.Net
{
	/// <summary>
	/// Implements the FTP client.
	/// </summary>
	public partial class Ftp : NetworkSession, IFtp, IControlChannelTrigger, IDisposable
	{
		/// <summary>
		/// Sends file using FTP commands.
		/// </summary>
		/// <param name="command">"STOR", "APPE" or "STOU" string which defines how data is stored on the remote site.</param>
		/// <param name="remotePath">Path on remote host, can include file name.</param>
		/// <param name="inputStream">Stream where data is taken from.</param>
		/// <param name="remoteOffset">Remote offset from the beginning of the remote file.</param>
		/// <param name="maxLength">Maximum number of bytes to upload.</param>
		/// <param name="transferInfo">Transfer information structure.</param>
		/// <returns>Server response of the transfer and number of bytes transferred.</returns>
		internal bmd putFile(string command, string remotePath, Stream inputStream, long remoteOffset, long maxLength, iifoc transferInfo)
		{
			if (transferInfo.xtxnc)
				cchyx();

			long totalBytes;

			try
			{
				yebvg();

				// append path to the command unless it is 'STOU' command

				if (command != "STOU")
					command = command + " " + remotePath;

				if (transferInfo.rwnvj)
				{
					// When the length cannot be read or percentages are off, maxLength is used. It
					// may be negative, which leaves the total unknown.
					if (inputStream.CanSeek && !szaru.DisableProgressPercentage)
						totalBytes = inputStream.Length - inputStream.Position;
					else
						totalBytes = maxLength;
				}
				else
				{
					totalBytes = inputStream.Length - inputStream.Position;
				}

				// This caps the total at the requested limit. For example, 10000 bytes left in the
				// stream with maxLength 4096 gives 4096.
				if (maxLength >= 0)
					totalBytes = Math.Min(totalBytes, maxLength);

				transferInfo.hkyty = totalBytes;

				if (transferInfo.rwnvj)
				{
					transferInfo.dozuj = totalBytes;
					transferInfo.fbjto = mualh;

					// batch log

					OnTransferProgressChanged(TransferProgressState.FileTransferring, transferInfo);
				}

				// The previous channel object is passed to the new one. In Block mode it survives
				// between transfers, see finally.
				jqafv = new FtpUploadStream(transferInfo.xtxnc, this, jqafv, command, remoteOffset, remotePath);
				zasic = new FtpStream(jqafv);
				zasic.MaxDownloadSpeed = uebom;
				zasic.MaxUploadSpeed = agpib;

				BeginTransfer(command, false, jqafv, transferInfo, remoteOffset, FtpTransferState.Uploading);
			}
			catch (Exception exception)
			{
				// Setup failure undoes the opened state only for standalone calls, which are the
				// only ones checked by CheckEnabled above.
				if (transferInfo.xtxnc)
					lxfrd();

				jbdld(exception);
				throw;
			}

			long totalPayload = 0;
			bool success = false;

			try
			{
				bool aborted = false;
				long speed = 0;
				long reportedBytes = 0;

				if (voshe == FtpTransferMode.Zlib)
				{
					gbwnn compressor = new utsrn(szaru.CompressionLevel);
					byte[] buffer = new byte[49152];
					int length = 0;
					int timeBase = Environment.TickCount;
					while (true)
					{
						switch (compressor.sdnkk)
						{
							case elast.gnblk:
								// Progress counts uncompressed bytes read from the input, not the
								// bytes sent. It is reported only when new input was read since
								// the last report.
								if (totalPayload != reportedBytes)
									UpdateTransferProgress(false, totalPayload, transferInfo, ref reportedBytes, ref speed, ref timeBase);

								int count = buffer.Length;
								// A negative maxLength means no limit. The result fits in an int
								// because it never exceeds the buffer size. For example, with
								// maxLength 100000 and 98304 already read, only 1696 bytes are
								// requested.
								if (maxLength >= 0)
									count = (int)Math.Min(maxLength - totalPayload, count);
								// Once maxLength bytes have been taken, Read is skipped and the
								// count stays 0, which ends the input.
								if (count != 0)
									count = inputStream.Read(buffer, 0, count);
								totalPayload += count;
								// A zero-length block with End tells the compressor that input is
								// over, so it can emit its final data and reach Finished.
								if (count == 0)
									compressor.otcgv(buffer, 0, 0, gkzuu.benes);
								else
									compressor.otcgv(buffer, 0, count, gkzuu.vdkbc);
								continue;

							// Compressed output collects in oqihk until fqajw bytes are ready.
							// Only a full buffer or the Finished state falls through to the write
							// below, so small chunks from the compressor are never sent one by
							// one.
							case elast.ampam:
								length += compressor.cadnh(oqihk, length, fqajw - length);
								if (length < fqajw)
									continue;
								break;

							case elast.njmll:
								break;
						}

						// Only Finished can arrive here with nothing pending. If Finished still
						// holds bytes, they are written and the next pass ends the loop.
						if (length <= 0)
							break;

						zasic.Write(oqihk, 0, length);
						length = 0;

						rywgo();

						// The abort flag is read under sessionLock after every written buffer, so an
						// abort takes effect at most one buffer late.
						lock (sessionLock)
						{
							if (smrre)
							{
								aborted = true;
								break;
							}
						}
					}

					// The final progress report is skipped after an abort, so listeners never see
					// a completed transfer that was cut short.
					if (!aborted)
						UpdateTransferProgress(true, totalPayload, transferInfo, ref reportedBytes, ref speed, ref timeBase);
				}
				else
				{
					int timeBase = Environment.TickCount;
					while (true)
					{
						int count = fqajw;
						if (maxLength >= 0)
							count = (int)Math.Min(maxLength - totalPayload, count);
						if (count != 0)
							count = inputStream.Read(oqihk, 0, count);
						if (count == 0)
						{
							// batch log
							// to fill up statistics data

							UpdateTransferProgress(true, totalPayload, transferInfo, ref reportedBytes, ref speed, ref timeBase);
							break;
						}
						zasic.Write(oqihk, 0, count);
						totalPayload += count;

						rywgo();

						// batch events

						if (count > 0)
							UpdateTransferProgress(false, totalPayload, transferInfo, ref reportedBytes, ref speed, ref timeBase);

						lock (sessionLock)
						{
							if (smrre)
							{
								aborted = true;
								break;
							}
						}
					}
				}

				// The exception carries the number of bytes already sent, so callers can tell how
				// far the upload got.
				if (aborted)
					throw new FtpException("The operation was aborted.", null, FtpExceptionStatus.OperationAborted, totalPayload);

				success = true;
				return new bmd(jqafv.Response, totalPayload);
			}
			catch (Exception exception)
			{
				jbdld(exception);
				throw;
			}
			finally
			{
				// Only Block mode keeps the channel for the next transfer. Every other mode drops
				// it after each file.
				if (voshe != FtpTransferMode.Block)
					jqafv = null;

				if (zasic != null)
					zasic.Close();

				// batch log
				if (success && transferInfo.rwnvj)
				{
					// Batch counters and the FileTransferred event change only after success. A
					// failed or aborted file leaves them as they were.
					transferInfo.ItemsProcessed += 1;
					transferInfo.nlufs += 1;
					transferInfo.jqwjw += totalPayload;

					OnTransferProgressChanged(TransferProgressState.FileTransferred, transferInfo);
				}
			}
		}

		/// <summary>
		/// Gets a remote file using FTP commands.
		/// </summary>
		/// <param name="getCommand">FTP command that is passed to server.</param>
		/// <param name="skipData">Passed on when the command is started on the opened data channel.</param>
		/// <param name="outputStream">Output stream.</param>
		/// <param name="remoteOffset">Specifies optional offset in data stream on remote side.</param>
		/// <param name="remotePath">Path of remote file.</param>
		/// <param name="transferInfo">Transfer information structure.</param>
		/// <returns>Number of bytes transferred.</returns>
		/// <exception cref="Rebex.Net.FtpException">Network error or invalid server response.</exception>
		long ReceivePayload(string getCommand, bool skipData, Stream outputStream, long remoteOffset, string remotePath, iifoc transferInfo)
		{
			long totalPayload = 0;
			bool success = false;

			try
			{
				FtpListCollector listStream = outputStream as FtpListCollector;

				try
				{
					long totalBytes = -1;

					if (transferInfo.rwnvj)
					{
						// SIZE is asked only for binary data transfers with a known path, because
						// a size reported in another type need not match the bytes received.
						if ((transferInfo.IsUploading || transferInfo.IsDownloading) &&
							remotePath != null && modup == FtpTransferType.Binary &&
							vyyab != draralor.pcioi.itygr &&
							!szaru.DisableProgressPercentage)
						{
							// SIZE depends on the transfer type, so the type is switched to modup
							// first whenever xzwxj differs.
							if (xzwxj != (int)modup)
								gquvu(modup);

							ufgfn("SIZE " + remotePath);
							FtpResponse response = kzkxu(0);
							// If the reply is not 2xx, no error is raised and the size stays -1,
							// meaning unknown.
							if (response.Group == 2)
							{
								totalBytes = oqkor.icgho(response.Raw);
								((kblkh)transferInfo.Item).nliwa(totalBytes);
							}
						}
					}
					else
					{
						totalBytes = transferInfo.Item.Length;
					}

					// The resume offset is subtracted only from a known positive size, and the
					// result is clamped at zero. For example, size 1000 with offset 300 gives 700,
					// and offset 1200 gives 0.
					if (totalBytes > 0)
					{
						totalBytes -= remoteOffset;
						totalBytes = Math.Max(0, totalBytes);
					}

					transferInfo.hkyty = totalBytes;

					if (transferInfo.rwnvj && (transferInfo.IsUploading || transferInfo.IsDownloading))
					{
						transferInfo.dozuj = totalBytes;
						transferInfo.fbjto = asyncOperation != null ? ((IAsyncResult)asyncOperation).AsyncState : null;

						// batch log

						OnTransferProgressChanged(TransferProgressState.FileTransferring, transferInfo);
					}

					jqafv = new wpcrk(transferInfo.xtxnc, this, jqafv, getCommand, remoteOffset);
					zasic = new FtpStream(jqafv);
					zasic.MaxDownloadSpeed = uebom;
					zasic.MaxUploadSpeed = agpib;

					BeginTransfer(getCommand, skipData, jqafv, transferInfo, remoteOffset, FtpTransferState.Downloading);
				}
				catch (Exception exception)
				{
					if (transferInfo.xtxnc)
						lxfrd();

					jbdld(exception);
					throw;
				}

				try
				{
					// open transfer stream

					Stream inputStream = zasic;
					// In Zlib mode the data stream is wrapped so that inflated bytes reach the
					// output and the byte count.
					if (voshe == FtpTransferMode.Zlib)
						inputStream = new CompressionStream(inputStream, false);

					bool aborted = false;
					long speed = 0;
					int timeBase = Environment.TickCount;
					long reportedBytes = 0;
					while (true)
					{
						int bytes = inputStream.Read(oqihk, 0, orldr);
						if (bytes == 0)
						{
							// batch log
							// to fill up statistics data

							UpdateTransferProgress(true, totalPayload, transferInfo, ref reportedBytes, ref speed, ref timeBase);
							break;
						}
						outputStream.Write(oqihk, 0, bytes);
						totalPayload += bytes;

						rywgo();

						// batch events

						UpdateTransferProgress(false, totalPayload, transferInfo, ref reportedBytes, ref speed, ref timeBase);

						// A listing consumer can stop early. This is not an abort: the method
						// still succeeds and returns the bytes read so far.
						if (listStream != null && listStream.IsCancelled)
							break;

						lock (sessionLock)
						{
							if (smrre)
							{
								aborted = true;
								break;
							}
						}
					}

					if (aborted)
						throw new FtpException("The operation was aborted.", null, FtpExceptionStatus.OperationAborted, totalPayload);

					success = true;

					return totalPayload;
				}
				finally
				{
					// As in SendPayload, only Block mode keeps the channel. The data stream is
					// closed on every path.
					if (voshe != FtpTransferMode.Block)
						jqafv = null;

					if (zasic != null)
						zasic.Close();
				}
			}
			catch (Exception exception)
			{
				jbdld(exception);
				throw;
			}
			finally
			{
				// Counters and the FileTransferred event are only for successful data transfers.
				// Listings do not count as files.
				if (success && transferInfo.rwnvj && (transferInfo.IsUploading || transferInfo.IsDownloading))
				{
					transferInfo.ItemsProcessed += 1;
					transferInfo.nlufs += 1;
					transferInfo.jqwjw += totalPayload;
					OnTransferProgressChanged(TransferProgressState.FileTransferred, transferInfo);
				}
			}
		}

		/// <summary>
		/// Sends a command to the server and waits for answer.
		/// </summary>
		/// <param name="command">FTP command to be sent.</param>
		/// <returns>FTP server response.</returns>
		/// <exception cref="FtpException">Network error or invalid server response.</exception>
		FtpResponse ExecuteCommand(string command)
		{
			return ExecuteCommand(command, false);
		}

		/// <summary>
		/// Sends a command to the server and waits for answer.
		/// </summary>
		/// <param name="command">FTP command to be sent.</param>
		/// <param name="isDelete">Indicated whether it is delete command or not.</param>
		/// <returns>FTP server response.</returns>
		/// <exception cref="FtpException">Network error or invalid server response.</exception>
		FtpResponse ExecuteCommand(string command, bool isDelete)
		{
			return ExecuteCommand(command, new iifoc(isDelete ? TransferAction.Deleting : default(TransferAction), true, true));
		}

		/// <summary>
		/// Sends a command to the server and waits for answer.
		/// </summary>
		/// <param name="command">FTP command to be sent.</param>
		/// <param name="transferInfo">Transfer information structure.</param>
		/// <returns>FTP server response.</returns>
		/// <exception cref="FtpException">Network error or invalid server response.</exception>
		FtpResponse ExecuteCommand(string command, iifoc transferInfo)
		{
			if (transferInfo.xtxnc)
				cchyx();

			bool success = false;
			try
			{
				yebvg();

				// batch log

				if (transferInfo.rwnvj && transferInfo.IsDeleting)
				{
					transferInfo.fbjto = asyncOperation != null ? ((IAsyncResult)asyncOperation).AsyncState : null;

					// The two prefixes are checked separately. A command matching neither still
					// gets DeleteCompleted on success.
					if (command.StartsWith("DELE", StringComparison.Ordinal))
					{
						OnDeleteProgressChanged(DeleteProgressState.FileDeleting, transferInfo);
					}
					if (command.StartsWith("RMD", StringComparison.Ordinal))
					{
						OnDeleteProgressChanged(DeleteProgressState.DirectoryProcessing, transferInfo);
					}
				}

				// start: ftp command

				ufgfn(command);
				// A reply outside the 2xx group is expected to surface as an exception, so success
				// is set only after an accepted reply.
				FtpResponse result = kzkxu(2);

				success = true;
				return result;
			}
			catch (Exception exception)
			{
				jbdld(exception);
				throw;
			}
			finally
			{
				if (transferInfo.xtxnc)
					lxfrd();

				// batch log

				if (success && transferInfo.rwnvj && transferInfo.IsDeleting)
				{
					transferInfo.ItemsProcessed += 1;
					transferInfo.nlufs += 1;
					if (command.StartsWith("DELE", StringComparison.Ordinal))
					{
						OnDeleteProgressChanged(DeleteProgressState.FileDeleted, transferInfo);
					}
					if (command.StartsWith("RMD", StringComparison.Ordinal))
					{
						OnDeleteProgressChanged(DeleteProgressState.DirectoryDeleted, transferInfo);
					}
					OnDeleteProgressChanged(DeleteProgressState.DeleteCompleted, transferInfo);
				}
			}
		}

		static FtpException TransformException(string description, Exception exception)
		{
			return new FtpException(description, exception, FtpExceptionStatus.OperationFailure);
		}

		/// <summary>
		/// Discards control TLS channel and returns to unprotected FTP channel.
		/// </summary>
		/// <remarks>
		/// <note type="caution">
		/// This method can be dangerous to some FTP servers (i.e. may have no response). Use it 
		/// only if you are sure that both server and client supports such scenario.
		/// </note>
		/// </remarks>
		[AsyncMethod]
		public void ClearCommandChannel()
		{
			ClearCommandChannelImpl();
		}

		/// <summary>
		/// Discards the TLS control channel and sends CCC command to the server
		/// </summary>
		void ClearCommandChannelImpl()
		{
			TlsSocket tlsSocket = null;
			var options = TlsOptions.None;
			cchyx();
			try
			{
				yebvg();

				tlsSocket = iqzxq.aebpw;

				if (tlsSocket == null)
					throw new InvalidOperationException("TLS/SSL is not currently in use.");

				// The control session is stored before the TLS layer is torn down, and only when
				// reuse is enabled.
				if (szaru.ReuseControlConnectionSession)
					qmgzs = iqzxq.aebpw.Session;

				// The original options are saved so that finally can restore them if CCC or the
				// teardown fails. After success tlsSocket is null and nothing is restored.
				options = tlsSocket.Parameters.Options;

				// Data channel protection is turned off before CCC is sent.
				ewank(false);

				// StayConnected keeps the underlying connection open when the TLS layer is
				// discarded after CCC, so the command channel goes on in plain form.
				tlsSocket.Parameters.Options |= TlsOptions.StayConnected;

				if (!szaru.ForceActiveCcc)
					tlsSocket.Parameters.Options |= TlsOptions.SilentUnprotect;

				ufgfn("CCC");
				kzkxu(2);

				iqzxq.jegws();
				tlsSocket = null;
				// The TLS layer is cleared and noiuv is reset, but only after the server has
				// accepted CCC with a 2xx reply.
				noiuv = false;
			}
			catch (Exception exception)
			{
				jbdld(exception);
				throw;
			}
			finally
			{
				if (tlsSocket != null)
					tlsSocket.Parameters.Options = options;

				lxfrd();
			}
		}

		/// <summary>
		/// Renames file or directory.
		/// </summary>
		/// <param name="fromPath">Current file or directory path.</param>
		/// <param name="toPath">New file or directory path.</param>
		/// <exception cref="FtpException">An I/O and network error.</exception>
		[AsyncMethod]
		public void Rename(string fromPath, string toPath)
		{
			if (fromPath == null)
			{
				throw new ArgumentNullException("fromPath", "Path cannot be null.");
			}

			// Each path is checked for null, then for characters in unkpk, then for being empty. A
			// null path therefore always gives ArgumentNullException.
			if (fromPath.IndexOfAny(unkpk) >= 0)
			{
				throw new ArgumentException("Illegal characters in path.", "fromPath");
			}

			if (fromPath.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "fromPath");
			}

			if (toPath == null)
			{
				throw new ArgumentNullException("toPath", "Path cannot be null.");
			}

			if (toPath.IndexOfAny(unkpk) >= 0)
			{
				throw new ArgumentException("Illegal characters in path.", "toPath");
			}

			if (toPath.Length == 0)
			{
				throw new ArgumentException("Path cannot be empty.", "toPath");
			}

			RenameImpl(fromPath, toPath);
		}

		/// <summary>
		/// Renames file or directory.
		/// </summary>
		void RenameImpl(string fromPath, string toPath)
		{
			cchyx();
			try
			{
				yebvg();
				// RNFR must get an intermediate 3xx reply before RNTO is sent, and RNTO must be
				// accepted with 2xx. The pair is sent back to back on one channel.
				ufgfn("RNFR " + fromPath);
				kzkxu(3);
				ufgfn("RNTO " + toPath);
				kzkxu(2);
			}
			catch (Exception exception)
			{
				jbdld(exception);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}


		/// <summary>
		/// Gets list of files using specified arguments and listing type.
		/// </summary>
		/// <param name="arguments">Arguments to the list command.</param>
		/// <param name="listingType">Used listing type.</param>
		/// <returns>List of the files as a string array.</returns>
		/// <exception cref="FtpException">More than one exception can happen:
		/// <list type="bullet">
		/// <item><term>File or directory unavailable error.</term></item>
		/// <item><term>Transient processing problem, such as the requested directory is busy.</term></item>
		/// <item><term>No transfer channel could be opened.</term></item>
		/// </list>
		/// </exception>
		[AsyncMethod]
		public string[] GetRawList(string arguments, FtpListingType listingType)
		{
			return GetRawListImpl(arguments, listingType);
		}

		/// <summary>
		/// Gets a list of files using specified arguments and listing type.
		/// </summary>
		/// <param name="arguments">Arguments to the list command.</param>
		/// <param name="listingType">Used listing type.</param>
		/// <returns>List of the files as a string array.</returns>
		string[] GetRawListImpl(string arguments, FtpListingType listingType)
		{
			cchyx();

			ArrayList list = new ArrayList();
			FtpListCollector transferHandler;
			string command;
			System.Text.RegularExpressions.Regex mask = null;

			try
			{
				yebvg();

				switch (listingType)
				{
					case FtpListingType.List:
						command = "LIST";
						// The -la flag is added right after LIST, before any caller arguments.
						if (szaru.ForceListHiddenFiles)
							command += " -la";
						break;

					case FtpListingType.MachineProcessingList:
						// For MLSD the arguments pass through FixWildcardsInMlsdFsh before they
						// are appended.
						arguments = FixWildcardsInMlsdFsh(arguments, out mask);
						command = "MLSD";
						break;

					case FtpListingType.NameList:
						command = "NLST";
						break;

					default:
						throw new ArgumentException("Unknown listing type.", "listingType");
				}

				if (arguments != null && arguments.Length > 0)
				{
					command += " " + arguments;
				}
				transferHandler = new FtpListCollector(this, listingType, list);
			}
			catch (Exception exception)
			{
				// Setup failure leaves the opened state here in every case, since this method
				// always ran CheckEnabled.
				lxfrd();
				jbdld(exception);
				throw;
			}

			// A null remotePath keeps ReceivePayload from sending SIZE for a listing.
			ReceivePayload(command, true, transferHandler, 0, null, new iifoc(TransferAction.Listing, true, true));

			// An MLSD line is its facts, a space and the name.
			if (mask != null)
				for (int i = list.Count - 1; i >= 0; i--)
				{
					string line = (string)list[i];
					if (!mask.IsMatch(line.Substring(line.IndexOf(' ') + 1)))
						list.RemoveAt(i);
				}

			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Gets list of files in the specified directory.
		/// </summary>
		/// <param name="arguments">Specifies a name of the directory to list. 
		/// When parameter is null, the current directory is assumed.</param>
		/// <returns>
		/// The <see cref="FtpItemCollection"/> instance containing files and subdirectories.
		/// </returns>
		[AsyncMethod]
		public FtpItemCollection GetList(string arguments)
		{
			return nvpvj(arguments, new iifoc(TransferAction.Listing, true, true));
		}

		/// <summary>
		/// Gets list of files in the current directory.
		/// </summary>
		/// <returns>
		/// The <see cref="FtpItemCollection"/> instance containing files and subdirectories.
		/// </returns>
		/// <exception cref="FtpException">More than one exception can happen:
		/// <list type="bullet">
		/// <item><term>File or directory is not valid.</term></item>
		/// <item><term>Transient processing problem, such as the requested directory is busy.</term></item>
		/// <item><term>No transfer channel could be opened.</term></item>
		/// </list>
		/// </exception>
		[AsyncMethod]
		public FtpItemCollection GetList()
		{
			return GetList((string)null);
		}

		/// <summary>
		/// Gets list of files in the specified directory.
		/// </summary>
		/// <param name="arguments">Specifies a name of the directory to list. 
		/// When parameter is null, the current directory is assumed.</param>
		/// <param name="transferInfo">Transfer information structure.</param>
		/// <returns>
		/// The <see cref="FtpItemCollection"/> instance containing files and subdirectories.
		/// </returns>
		internal FtpItemCollection nvpvj(string arguments, iifoc transferInfo)
		{
			if (transferInfo.xtxnc)
				cchyx();

			var list = new FtpItemCollection();

			string command;
			FtpListingType listingType;
			FtpItemCollector handler;
			System.Text.RegularExpressions.Regex mask = null;

			try
			{
				yebvg();

				bool canMlsd = SupportsMachineProcessingList;
				// MLSD is used only when dcpld does not rule it out and MachineProcessingList is
				// set in both lwjzz and fsfie. Otherwise LIST is used.
				if (canMlsd && (lwjzz & fsfie & FtpExtensions.MachineProcessingList) != 0)
				{
					command = "MLSD";
					arguments = FixWildcardsInMlsdFsh(arguments, out mask);
					listingType = FtpListingType.MachineProcessingList;
				}
				else
				{
					command = "LIST";
					if (szaru.ForceListHiddenFiles)
						command += " -la";
					listingType = FtpListingType.List;
				}

				if (arguments != null && arguments.Length > 0)
				{
					command += " " + arguments;
				}

				handler = new FtpItemCollector(list, listingType, this, transferInfo);
			}
			catch (Exception exception)
			{
				if (transferInfo.xtxnc)
					lxfrd();

				jbdld(exception);
				throw;
			}

			bool success = false;
			try
			{
				if (transferInfo.rwnvj)
				{
					transferInfo.fbjto = asyncOperation != null ? ((IAsyncResult)asyncOperation).AsyncState : null;

					OnTraversing(TraversingState.HierarchyRetrieving, transferInfo);
					lvlcc(FtpBatchTransferOperation.HierarchyRetrievalStarted, transferInfo);
					OnTraversing(TraversingState.DirectoryRetrieving, transferInfo);
					lvlcc(FtpBatchTransferOperation.DirectoryRetrievalStarted, transferInfo);
				}
				else
					vnxyq = true;

				var infoSend = new iifoc(TransferAction.Listing, true, transferInfo.xtxnc);
				// The listing item has length -1, so no size is known for the listing data.
				infoSend.SetItem(kblkh.CreateFile(null, null, -1), null, null);
				ReceivePayload(command, true, handler, 0, null, infoSend);
				if (mask != null)
					for (int i = list.Count - 1; i >= 0; i--)
						if (!mask.IsMatch(list[i].Name))
							list.RemoveAt(i);
				success = true;

				return list;
			}
			finally
			{
				vnxyq = false;

				// batch log

				if (transferInfo.rwnvj)
				{
					if (success)
					{
						OnTraversing(TraversingState.DirectoryRetrieved, transferInfo);
						lvlcc(FtpBatchTransferOperation.DirectoryRetrieved, transferInfo);
						OnTraversing(TraversingState.HierarchyRetrieved, transferInfo);
						lvlcc(FtpBatchTransferOperation.HierarchyRetrieved, transferInfo);
					}
					else
					{
						lvlcc(FtpBatchTransferOperation.DirectoryRetrievalFailed, transferInfo);
						lvlcc(FtpBatchTransferOperation.HierarchyRetrievalFailed, transferInfo);
					}
				}
			}
		}

		/// <summary>
		/// Gets list of files using enumeration path, recursively.
		/// </summary>
		/// <param name="remotePath">An enumeration path (file pattern).</param>
		public FtpItemCollection GetItems(string remotePath)
		{
			return GetItems(remotePath, TraversalMode.Recursive);
		}

		/// <summary>
		/// Gets list of files using enumeration path.
		/// </summary>
		/// <param name="remotePath">An enumeration path (file pattern).</param>
		/// <param name="traversalMode">Sub-directory behavior.</param>
		/// <returns>An instance of the <see cref="FtpItemCollection"/> class.</returns>
		[AsyncMethod]
		public FtpItemCollection GetItems(string remotePath, TraversalMode traversalMode)
		{
			fxdya(remotePath);
			adwnc.dhibo(traversalMode, "traversalMode");
			PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");

			labne(LogLevel.Info, "Batch", "Calling GetItems(string = '{0}', TraversalMode = '{1}').", remotePath, traversalMode);
			return GetItemsImpl(new ygftc(rrghc(), remotePath, traversalMode, TransferAction.Listing, false));
		}

		/// <summary>
		/// Gets list of files using specified file set definition.
		/// </summary>
		/// <param name="set">
		/// The <see cref="Rebex.IO.FileSet"/> definition structure.
		/// </param>
		/// <returns>
		/// The <see cref="FtpItemCollection"/> instance containing files and directories
		/// filtered according to <paramref name="set"/>.
		/// </returns>
		[AsyncMethod]
		public FtpItemCollection GetItems(FileSet set)
		{
			if (set == null)
				throw new ArgumentNullException("set", "Set cannot be null.");

			labne(LogLevel.Info, "Batch", "Calling GetItems(FileSet = '{0}').", set.BasePath);
			return GetItemsImpl(new ygftc(set));
		}

		/// <summary>
		/// Gets list of files using facility defined as a batch transfer options.
		/// </summary>
		/// <param name="options">Batch transfer options.</param>
		/// <returns>The listed items.</returns>
		FtpItemCollection GetItemsImpl(umxrb options)
		{
			cchyx();

			try
			{
				yebvg();
				var recursiveLister = new recnt(this, asyncOperation != null ? ((IAsyncResult)asyncOperation).AsyncState : null);

				return recursiveLister.xgaap(options, Settings.MultiFileLinkMode);
			}
			catch (Exception exception)
			{
				jbdld(exception);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Gets the file from the server.
		/// </summary>
		/// <param name="remotePath">Path on remote host, can include file name.</param>
		/// <param name="outputStream">Stream where data is stored.</param>
		/// <param name="remoteOffset">A specified offset in the data stream on the remote side. 
		/// A non-zero value specifies where the server will start transferring the data.</param>
		/// <returns>Number of bytes transferred.</returns>
		/// <remarks>
		/// <p>
		/// This method downloads the entire file from the server unless you specify
		/// <paramref name="remoteOffset"/>.
		/// </p>
		/// <p>
		/// Some servers do not support the REST command and
		/// fail or report that they do not recognize it.
		/// </p>
		/// </remarks>
		[AsyncMethod]
		public long GetFile(string remotePath, Stream outputStream, long remoteOffset)
		{
			// The remote path and offset are checked before the stream, so a bad path is reported
			// first even when the stream is null.
			gkswp(remotePath, remoteOffset);

			if (outputStream == null)
				throw new ArgumentNullException("outputStream", "Stream cannot be null.");

			return GetFileImpl(remotePath, outputStream, remoteOffset);
		}

		/// <summary>
		/// Gets the remote file from the server.
		/// </summary>
		long GetFileImpl(string remotePath, Stream outputStream, long remoteOffset)
		{
			cchyx();
			try
			{
				yebvg();
			}
			catch (Exception exception)
			{
				// Setup failure leaves the opened state before the error is reported, because this
				// path always ran CheckEnabled.
				lxfrd();
				jbdld(exception);
				throw;
			}

			return ReceivePayload("RETR " + remotePath, false, outputStream, remoteOffset, remotePath, iifoc.cqthk(TransferAction.Downloading, remotePath, outputStream, false, rrghc()));
		}

		/// <summary>
		/// Gets the file from the server.
		/// </summary>
		/// <param name="remotePath">Path on remote host, can include file name.</param>
		/// <param name="localPath">Local name of the downloaded file.</param>
		/// <param name="remoteOffset">Specifies optional offset in data stream on remote side. A non-zero value
		/// specifies where the server will start transferring the data. </param>
		/// <param name="localOffset">Specifies optional local offset in the destination file where the data is to be stored.
		/// A non-zero value specifies where the data will be written in the local file.
		/// </param>
		/// <returns>Number of bytes transferred.</returns>
		/// <remarks>
		/// <p>
		/// This method downloads the entire file from the server unless you specify
		/// a <paramref name="remoteOffset"/> and/or a <paramref name="localOffset"/>.
		/// </p>
		/// <p>
		/// Some servers do not support the REST command and
		/// fail or report that they do not recognize it.
		/// </p>
		/// </remarks>
		[AsyncMethod]
		public long GetFile(string remotePath, string localPath, long remoteOffset, long localOffset)
		{
			gkswp(remotePath, remoteOffset);
			uktdo(localPath, localOffset, 0);

			return lgdeb(remotePath, localPath, remoteOffset, localOffset, iifoc.ewlsg(TransferAction.Downloading, remotePath, localPath, rrghc()));
		}

		/// <summary>
		/// Gets the remote file from the server.
		/// </summary>
		internal long lgdeb(string remotePath, string localPath, long remoteOffset, long localOffset, iifoc transferInfo)
		{
			bool standalone = transferInfo.xtxnc;
			if (standalone)
			{
				transferInfo.fbeez(false);
				cchyx();
			}

			FileStream outputStream = null;
			try
			{
				try
				{
					yebvg();

					if (localOffset > 0)
					{
						// opens the file either for writing, or if it does not exist for creating.
						// the file is NOT TRUNCATED, it is used to resume the previous transfer.
						outputStream = yqtvm.deesm(localPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read, TransformException);
						// establish file pointer to specified position

						outputStream.Seek(localOffset, SeekOrigin.Current);
					}
					else
					{
						// opens the file for writing, truncates it if it exists.
						outputStream = yqtvm.deesm(localPath, FileMode.Create, FileAccess.Write, FileShare.Read, TransformException);
					}
				}
				catch (Exception exception)
				{
					jbdld(exception);
					throw;
				}

				var totalBytes = ReceivePayload("RETR " + remotePath, false, outputStream, remoteOffset, remotePath, transferInfo);

				// the file is closed before setting the file time
				outputStream.Close();
				outputStream = null;

				// Restoring the time prefers the time already known for the item. Only when none
				// is known is it asked from the server, which takes another command.
				if ((szaru.RestoreDateTime & ItemDateTimes.LastWriteTime) != 0)
				{
					DateTime time;
					if (transferInfo.Item != null && transferInfo.Item.LastWriteTime.HasValue)
					{
						time = transferInfo.Item.LastWriteTime.Value;
					}
					else
					{
						time = GetFileDateTimeImpl(remotePath, true);
					}

					try
					{
						var fileInfo = new LocalItem(localPath);
						fileInfo.SetLastWriteTime(time);
					}
					catch (Exception exception)
					{
						jbdld(exception);
						throw;
					}
				}

				return totalBytes;
			}
			finally
			{
				if (outputStream != null)
					outputStream.Close();

				// Only standalone calls mark the transfer finished and leave the opened state. The
				// local file is closed on every path.
				if (standalone)
				{
					transferInfo.fbeez(true);
					lxfrd();
				}
			}
		}
	}
}
