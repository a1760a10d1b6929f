/*
 * Implements the file-transfer, login and single-command operations of the FTP client as thin
 * public entry points over private Core methods. The public methods check their arguments and then
 * call a Core method. Each Core method that talks to the server uses the same frame: cchyx, then
 * yebvg, then the work, with any exception passed to jbdld and rethrown, and lxfrd in a finally
 * block. Batch transfers pass an item source (ygftc) and a recnt transfer object, which does the
 * upload or download through qrmtg. Server commands go out through ufgfn (or fgxhc), and replies
 * are read back through kzkxu.
 */
using System;
using System.Globalization;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using draralor;

namespace Rebex.Net
{
	public partial class Ftp : NetworkSession, IFtp, djfhz
	{
		/// <summary>
		/// Obsolete overload kept for binary compatibility only, since the attribute's error flag
		/// rejects compilation against it; it runs a legacy-mode upload that never overwrites
		/// (ThrowException).
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public void PutFiles(string localPath, string remoteDirectoryPath, FtpBatchTransferOptions transferOptions)
		{
			labne((LogLevel)30, "Batch", "Calling PutFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}').", new object[3] { localPath, remoteDirectoryPath, transferOptions });
			// ckkea and yblrm derive the traversal mode and link handling from the old options
			// object, and the final true selects legacy item enumeration in ygftc.
			UploadPath(localPath, remoteDirectoryPath, ckkea(transferOptions), TransferMethod.Copy, Settings.MultiFileMoveMode, yblrm(transferOptions), ActionOnExistingFiles.ThrowException, true);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public void PutFiles(string localPath, string remoteDirectoryPath, FtpBatchTransferOptions transferOptions, FtpActionOnExistingFiles existingFileMode)
		{
			labne((LogLevel)30, "Batch", "Calling PutFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", new object[4] { localPath, remoteDirectoryPath, transferOptions, existingFileMode });
			UploadLegacy(localPath, remoteDirectoryPath, transferOptions, existingFileMode);
		}

		/// <summary>
		/// The cast from FtpActionOnExistingFiles to ActionOnExistingFiles depends on the two enums
		/// sharing numeric values.
		/// </summary>
		private void UploadLegacy(string localPath, string remoteDirectoryPath, FtpBatchTransferOptions transferOptions, FtpActionOnExistingFiles existingFileMode)
		{
			UploadPath(localPath, remoteDirectoryPath, ckkea(transferOptions), TransferMethod.Copy, Settings.MultiFileMoveMode, yblrm(transferOptions), (ActionOnExistingFiles)existingFileMode, true);
		}

		/// <summary>
		/// Shortest overload: recursive traversal, copy rather than move, and an exception when a
		/// target already exists.
		/// </summary>
		public void Upload(string localPath, string remoteDirectoryPath)
		{
			Upload(localPath, remoteDirectoryPath, TraversalMode.Recursive, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
		}

		public void Upload(string localPath, string remoteDirectoryPath, TraversalMode traversalMode)
		{
			Upload(localPath, remoteDirectoryPath, traversalMode, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
		}

		/// <summary>
		/// Main path-based upload; move and link behaviour come from Settings rather than from
		/// parameters, and legacyMode is false.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public void Upload(string localPath, string remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode)
		{
			labne((LogLevel)30, "Batch", "Calling Upload(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[5] { localPath, remoteDirectoryPath, traversalMode, transferMethod, existingFileMode });
			UploadPath(localPath, remoteDirectoryPath, traversalMode, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode, false);
		}

		public void Upload(FileSet set, string remoteDirectoryPath)
		{
			Upload(set, remoteDirectoryPath, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
		}

		/// <summary>
		/// Uploads a prebuilt FileSet; it skips the path and traversal checks that UploadPath runs,
		/// because the set already fixes its base path and contents.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public void Upload(FileSet set, string remoteDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode)
		{
			// The null check runs before the log call below because that call reads set.BasePath.
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			latux(remoteDirectoryPath);
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne((LogLevel)30, "Batch", "Calling Upload(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[4] { set.BasePath, remoteDirectoryPath, transferMethod, existingFileMode });
			UploadItems(new ygftc(set), remoteDirectoryPath, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode);
		}

		/// <summary>
		/// Argument checks all run before any server work, so an invalid argument throws without
		/// cchyx or lxfrd being called.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		private void UploadPath(string localPath, string remoteDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFileMode, bool legacyMode)
		{
			wwojb(localPath);
			latux(remoteDirectoryPath);
			adwnc.dhibo(traversalMode, "traversalMode");
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			PathValidator.ValidatePath(localPath, traversalMode, "localPath");
			// rrghc() is passed so the item enumerator works against this session;
			// TransferAction.Uploading tells it the items are local.
			UploadItems(new ygftc(rrghc(), localPath, traversalMode, TransferAction.Uploading, legacyMode), remoteDirectoryPath, transferMethod, moveMode, linkMode, existingFileMode);
		}

		/// <summary>
		/// Shared tail of every upload overload; it builds a recnt bound to this session and any
		/// async state, and hands it the items.
		/// </summary>
		private void UploadItems(umxrb items, string remoteDirectoryPath, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFileMode)
		{
			cchyx();
			try
			{
				yebvg();
				// The async state comes from asyncOperation when an asynchronous call is in progress and is
				// null otherwise.
				recnt transfer = new recnt(this, asyncOperation == null ? null : ((IAsyncResult)asyncOperation).AsyncState);
				transfer.qrmtg(TransferAction.Uploading, items, remoteDirectoryPath, transferMethod, Settings.MultiFileMoveMode, linkMode, existingFileMode);
			}
			catch (Exception ex)
			{
				// jbdld sees every failure before it is rethrown unchanged, so callers still get
				// the original exception type.
				jbdld(ex);
				throw;
			}
			finally
			{
				// Being in finally, lxfrd runs on success and on failure alike, pairing with the
				// cchyx above.
				lxfrd();
			}
		}

		/// <summary>
		/// Obsolete download counterpart of PutFiles; unlike the upload legacy path it fixes the
		/// move mode to MoveMode.All instead of reading Settings.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public void GetFiles(string remotePath, string localDirectoryPath, FtpBatchTransferOptions transferOptions)
		{
			labne((LogLevel)30, "Batch", "Calling GetFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}').", new object[3] { remotePath, localDirectoryPath, transferOptions });
			DownloadPath(remotePath, localDirectoryPath, ckkea(transferOptions), TransferMethod.Copy, MoveMode.All, yblrm(transferOptions), ActionOnExistingFiles.ThrowException, true);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public void GetFiles(string remotePath, string localDirectoryPath, FtpBatchTransferOptions transferOptions, FtpActionOnExistingFiles existingFileMode)
		{
			labne((LogLevel)30, "Batch", "Calling GetFiles(string = '{0}', string = '{1}', FtpBatchTransferOptions = '{2}', FtpActionOnExistingFiles = '{3}').", new object[4] { remotePath, localDirectoryPath, transferOptions, existingFileMode });
			DownloadLegacy(remotePath, localDirectoryPath, transferOptions, existingFileMode);
		}

		/// <summary>
		/// Same enum cast as UploadLegacy, relying on matching numeric values between the old and
		/// new existing-file enums.
		/// </summary>
		private void DownloadLegacy(string remotePath, string localDirectoryPath, FtpBatchTransferOptions transferOptions, FtpActionOnExistingFiles existingFileMode)
		{
			DownloadPath(remotePath, localDirectoryPath, ckkea(transferOptions), TransferMethod.Copy, MoveMode.All, yblrm(transferOptions), (ActionOnExistingFiles)existingFileMode, true);
		}

		/// <summary>
		/// Defaults mirror Upload: recursive, copy, throw when a local target exists.
		/// </summary>
		public void Download(string remotePath, string localDirectoryPath)
		{
			Download(remotePath, localDirectoryPath, TraversalMode.Recursive, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
		}

		public void Download(string remotePath, string localDirectoryPath, TraversalMode traversalMode)
		{
			Download(remotePath, localDirectoryPath, traversalMode, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
		}

		[Rebex.Utils.AsyncMethod]
		public void Download(string remotePath, string localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode)
		{
			labne((LogLevel)30, "Batch", "Calling Download(string = '{0}', string = '{1}', TraversalMode = '{2}', TransferMethod = '{3}', ActionOnExistingFiles = '{4}').", new object[5] { remotePath, localDirectoryPath, traversalMode, transferMethod, existingFileMode });
			DownloadPath(remotePath, localDirectoryPath, traversalMode, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode, false);
		}

		public void Download(FileSet set, string localDirectoryPath)
		{
			Download(set, localDirectoryPath, TransferMethod.Copy, ActionOnExistingFiles.ThrowException);
		}

		/// <summary>
		/// The FileSet here describes remote items, so only the local destination directory is
		/// checked with zxlan.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public void Download(FileSet set, string localDirectoryPath, TransferMethod transferMethod, ActionOnExistingFiles existingFileMode)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set", "Set cannot be null.");
			}
			zxlan(localDirectoryPath);
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			labne((LogLevel)30, "Batch", "Calling Download(FileSet = '{0}', string = '{1}', TransferMethod = '{2}', ActionOnExistingFiles = '{3}').", new object[4] { set.BasePath, localDirectoryPath, transferMethod, existingFileMode });
			DownloadItems(new ygftc(set), localDirectoryPath, transferMethod, Settings.MultiFileMoveMode, Settings.MultiFileLinkMode, existingFileMode);
		}

		/// <summary>
		/// Mirrors UploadPath with the roles swapped: fxdya checks the remote source and zxlan the
		/// local destination.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		private void DownloadPath(string remotePath, string localDirectoryPath, TraversalMode traversalMode, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFileMode, bool legacyMode)
		{
			fxdya(remotePath);
			zxlan(localDirectoryPath);
			adwnc.dhibo(traversalMode, "traversalMode");
			adwnc.gnmwr(transferMethod, "transferMethod");
			adwnc.aqgpm(existingFileMode, "existingFileMode");
			// Unlike the upload check, remote path validation also gets rrghc(), since the rules
			// for a remote path depend on the session.
			PathValidator.ValidatePath(remotePath, traversalMode, rrghc(), "remotePath");
			DownloadItems(new ygftc(rrghc(), remotePath, traversalMode, TransferAction.Downloading, legacyMode), localDirectoryPath, transferMethod, moveMode, linkMode, existingFileMode);
		}

		/// <summary>
		/// Download counterpart of UploadItems; this one forwards the moveMode argument to qrmtg.
		/// </summary>
		private void DownloadItems(umxrb items, string localDirectoryPath, TransferMethod transferMethod, MoveMode moveMode, LinkProcessingMode linkMode, ActionOnExistingFiles existingFileMode)
		{
			cchyx();
			try
			{
				yebvg();
				recnt transfer = new recnt(this, asyncOperation == null ? null : ((IAsyncResult)asyncOperation).AsyncState);
				transfer.qrmtg(TransferAction.Downloading, items, localDirectoryPath, transferMethod, moveMode, linkMode, existingFileMode);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Returns whatever robuk returns for the created directory.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public string CreateDirectory(string remotePath)
		{
			fxdya(remotePath);
			return CreateDirectoryCore(remotePath);
		}

		private string CreateDirectoryCore(string remotePath)
		{
			cchyx();
			try
			{
				yebvg();
				return robuk(remotePath);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Returns the raw text of the final successful reply (to USER, PASS or ACCT, whichever
		/// ended the login).
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public string Login(string userName, string password, string account)
		{
			return LoginCore(userName, password, account);
		}

		private string LoginCore(string userName, string password, string account)
		{
			cchyx();
			try
			{
				yebvg();
				// A null user name means anonymous login; the password defaults to "guest" only in
				// that case, so a named user with a null password is sent as is.
				if (userName == null)
				{
					userName = "anonymous";
					if (password == null)
					{
						password = "guest";
					}
				}
				FtpResponse ftpResponse = null;
				// At most two USER attempts: the second happens only after the HOST retry further
				// down succeeds.
				for (int i = 0; i < 2; i++)
				{
					ufgfn("USER " + userName + xpbsi);
					// When xpbsi is non-empty, it is appended to the USER line, and a reply that
					// fails as a protocol violation is followed by iqzxq.jsxtl() and another read
					// instead of an error.
					if (xpbsi != null && xpbsi.Length != 0)
					{
						while (true)
						{
							try
							{
								ftpResponse = kzkxu(0);
								break;
							}
							catch (FtpException ex)
							{
								if (ex.Status != FtpExceptionStatus.ServerProtocolViolation)
								{
									throw;
								}
								iqzxq.jsxtl();
							}
							if (ftpResponse == null)
							{
								continue;
							}
							break;
						}
					}
					else
					{
						ftpResponse = kzkxu(0);
					}
					// Per the FTP reply groups, 2xx after USER means no password is needed, so
					// OnLoggedIn is told no password was sent.
					if (ftpResponse.Group == 2)
					{
						OnLoggedIn(userName, false);
						return ftpResponse.Raw;
					}
					// 3xx means the server wants a password; leaving the loop here is the only way
					// to reach PASS.
					if (ftpResponse.Group == 3)
					{
						break;
					}
					// Only on the first attempt: a 530 reply whose text asks for a host name, when
					// pdnzi.xpunt finds nothing for the server and default port, makes the client
					// send HOST and, if HOST gets 2xx, repeat USER; otherwise the USER reply is
					// thrown.
					if (i == 0 && ftpResponse.Code == 530 && ftpResponse.Description.IndexOf("hostname is expected", StringComparison.Ordinal) >= 0 && pdnzi.xpunt(base.ServerName, DefaultPort) == null)
					{
						ufgfn("HOST " + base.ServerName);
						FtpResponse hostResponse = kzkxu(0);
						if (hostResponse.Group == 2)
						{
							continue;
						}
					}
					throw new FtpException(ftpResponse);
				}
				// A fixed text in the USER reply switches dcpld to bdavj.psrpd before the password
				// is sent.
				if (ftpResponse.Raw.IndexOf("edi.pubnet.org", StringComparison.Ordinal) >= 0)
				{
					dcpld = bdavj.psrpd;
				}
				// When oqkor.glbpr extracts a challenge string from the USER reply, the password
				// is replaced by mreoi.fnccu's result, computed from the hash, the salt and that
				// string, before sending.
				if (oqkor.glbpr(ftpResponse, out HashingAlgorithm hash, out int salt) is string data)
				{
					password = mreoi.fnccu(hash, salt, password, data);
					string text = "PASS " + password + whqpc;
					ufgfn(text);
				}
				else
				{
					// fgxhc gets both the real command and a copy with the password replaced by
					// asterisks.
					string passCommand = "PASS " + password + whqpc;
					string maskedCommand = "PASS **********";
					fgxhc(passCommand, maskedCommand);
				}
				ftpResponse = kzkxu(0);
				if (ftpResponse.Group == 2)
				{
					// Either of two banner prefixes at position 0 of the PASS reply sets dcpld to
					// bdavj.nrjoc, which ReinitializeCore later refuses.
					if (ftpResponse.Description.IndexOf("Connect:Enterprise UNIX", StringComparison.Ordinal) == 0)
					{
						dcpld = bdavj.nrjoc;
					}
					else if (ftpResponse.Description.IndexOf("CONNECT:Enterprise for UNIX", StringComparison.Ordinal) == 0)
					{
						dcpld = bdavj.nrjoc;
					}
					OnLoggedIn(userName, true);
					return ftpResponse.Raw;
				}
				// Anything but 2xx or 3xx after PASS is a failure; 3xx means the server also wants
				// an account.
				if (ftpResponse.Group != 3)
				{
					throw new FtpException(ftpResponse);
				}
				// ACCT is always sent when asked for, using "unknown" if the caller gave no
				// account.
				if (account == null)
				{
					account = "unknown";
				}
				ufgfn("ACCT " + account);
				ftpResponse = kzkxu(0);
				if (ftpResponse.Group == 2)
				{
					OnLoggedIn(userName, true);
					return ftpResponse.Raw;
				}
				throw new FtpException(ftpResponse);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Called only after a successful login; the four follow-up calls run only when a password
		/// was sent, i.e. not after a USER-only login.
		/// </summary>
		private void OnLoggedIn(string userName, bool passwordSent)
		{
			if (passwordSent)
			{
				ftryl();
				vglvg();
				ehpxz();
				cdnca();
			}
			// xpbsi and whqpc are reset to empty, so later USER and PASS commands carry no suffix.
			xpbsi = "";
			whqpc = "";
			scyym = true;
			UserName = userName;
		}

		/// <summary>
		/// Obsolete; sends REIN to reset the session on the same connection.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Reinitialize method has been deprecated and will be removed. Disconnect and reconnect instead.", true)]
		[System.ComponentModel.Browsable(false)]
		public void Reinitialize()
		{
			ReinitializeCore();
		}

		/// <summary>
		/// tlsSocket doubles as a flag: it stays non-null only while TLS options still need
		/// restoring in finally.
		/// </summary>
		private void ReinitializeCore()
		{
			TlsSocket tlsSocket = null;
			TlsOptions originalOptions = TlsOptions.None;
			cchyx();
			try
			{
				yebvg();
				// Implicit TLS cannot be kept across REIN here, so it fails before any command is
				// sent.
				switch (gpdef)
				{
				case SslMode.Explicit:
					tlsSocket = iqzxq.aebpw;
					break;
				case SslMode.Implicit:
					throw new FtpException("Reinitialize is not supported by this server at this time.", FtpExceptionStatus.OperationFailure);
				}
				if (tlsSocket != null)
				{
					// Servers marked in dcpld as rmtvv, nrjoc or wzlmu are refused on an
					// explicit-TLS session.
					switch (dcpld)
					{
					case bdavj.rmtvv:
					case bdavj.nrjoc:
					case bdavj.wzlmu:
						throw new FtpException("Reinitialize is not supported by this server at this time.", FtpExceptionStatus.OperationFailure);
					}
					// StayConnected (and SilentUnprotect when szaru.ForceSilentCcc is set) is
					// added temporarily so the socket survives the server dropping TLS after REIN.
					originalOptions = tlsSocket.Parameters.Options;
					tlsSocket.Parameters.Options |= TlsOptions.StayConnected;
					if (szaru.ForceSilentCcc)
					{
						tlsSocket.Parameters.Options |= TlsOptions.SilentUnprotect;
					}
				}
				ufgfn("REIN");
				FtpResponse ftpResponse = kzkxu(0);
				if (ftpResponse.Group == 1)
				{
					kzkxu(0);
				}
				if (ftpResponse.Group != 2)
				{
					throw new FtpException(ftpResponse);
				}
				// On success, iqzxq.jegws() is called and the socket reference is cleared so
				// finally leaves the options as they are; the session is then marked as plain
				// (gpdef None, noiuv false).
				if (tlsSocket != null)
				{
					iqzxq.jegws();
					tlsSocket = null;
					noiuv = false;
				}
				gpdef = SslMode.None;
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				// Reached with a socket only when REIN failed after the options were changed, so
				// the original TLS options are put back.
				if (tlsSocket != null)
				{
					tlsSocket.Parameters.Options = originalOptions;
				}
				lxfrd();
			}
		}

		/// <summary>
		/// Sets the remote file's modification time; the value is truncated to whole seconds first.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public void SetFileDateTime(string remotePath, DateTime newDateTime)
		{
			fxdya(remotePath);
			juhzq(remotePath, newDateTime, false);
		}

		/// <summary>
		/// When skipLocking is true, cchyx and lxfrd are both skipped, for callers already inside
		/// the frame.
		/// </summary>
		internal void juhzq(string remotePath, DateTime newDateTime, bool skipLocking)
		{
			if (!skipLocking)
			{
				cchyx();
			}
			try
			{
				yebvg();
				// Drops sub-second parts but keeps Kind; for example 10:15:30.750 becomes
				// 10:15:30.
				newDateTime = new DateTime(newDateTime.Year, newDateTime.Month, newDateTime.Day, newDateTime.Hour, newDateTime.Minute, newDateTime.Second, newDateTime.Kind);
				string format = "yyyyMMddHHmmss";
				// If both extension masks lwjzz and fsfie include MdtmForSetDateTimeCommand, a
				// single MFMT with the time converted to UTC is enough.
				if ((lwjzz & fsfie & FtpExtensions.MdtmForSetDateTimeCommand) != 0)
				{
					ufgfn("MFMT " + newDateTime.ToUniversalTime().ToString(format, CultureInfo.InvariantCulture) + " " + remotePath);
					kzkxu(2);
					return;
				}
				// Fallback: a plain MDTM query first, whose raw reply oqkor.jwncm examines before
				// the setting command is sent.
				ufgfn("MDTM " + remotePath);
				FtpResponse ftpResponse = kzkxu(2);
				oqkor.jwncm(ftpResponse.Raw);
				// The MDTM set form sends the time without UTC conversion, unlike MFMT above.
				ufgfn("MDTM " + newDateTime.ToString(format, CultureInfo.InvariantCulture) + " " + remotePath);
				ftpResponse = kzkxu(0);
				if (ftpResponse.Group != 2)
				{
					throw new FtpException("The requested operation is not supported.", FtpExceptionStatus.OperationFailure, ftpResponse);
				}
				// When jfran is set and MDTM is not forced for reading, the time is read back with
				// MLST to check what the server stored.
				if (jfran && !szaru.ForceMdtmForGetFileDateTime)
				{
					ufgfn("MLST " + nvrbn(remotePath));
					ftpResponse = kzkxu(2);
					DateTime dateTime = ParseMlstDateTime(ftpResponse, DateTime.MinValue);
					TimeSpan timeSpan = newDateTime - dateTime;
					// A read-back off by more than one minute is taken as a shift and sent again
					// corrected: asking 10:00 and reading 08:00 gives +2 h, so 12:00 is sent.
					if (dateTime != DateTime.MinValue && Math.Abs(timeSpan.TotalMinutes) > 1.0)
					{
						newDateTime += timeSpan;
						ufgfn("MDTM " + newDateTime.ToString(format, CultureInfo.InvariantCulture) + " " + remotePath);
						ftpResponse = kzkxu(0);
						if (ftpResponse.Group != 2)
						{
							throw new FtpException("The requested operation is not supported.", FtpExceptionStatus.OperationFailure, ftpResponse);
						}
					}
				}
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				if (!skipLocking)
				{
					lxfrd();
				}
			}
		}

		/// <summary>
		/// Parses the MLST reply, trying the machine-listing parser first and teqos.dvaiq second;
		/// failing both throws.
		/// </summary>
		private DateTime ParseMlstDateTime(FtpResponse response, DateTime missing)
		{
			string input = oqkor.yyrfs(response.Raw);
			FtpItem item = FtpItem.osjee(input, FtpListingType.MachineProcessingList, szaru) ?? teqos.dvaiq(input, true);
			if (item == null)
			{
				throw new FtpException("Invalid item format.", FtpExceptionStatus.UnclassifiableError, response);
			}
			// A listing without a last write time yields the caller's value for a missing time;
			// DateTime.MinValue makes the caller above skip the difference.
			return item.LastWriteTime ?? missing;
		}

		/// <summary>
		/// Returns the length computed by nortf for the remote path.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public long GetFileLength(string remotePath)
		{
			fxdya(remotePath);
			return GetFileLengthCore(remotePath);
		}

		private long GetFileLengthCore(string remotePath)
		{
			cchyx();
			try
			{
				yebvg();
				return nortf(remotePath);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		[Rebex.Utils.AsyncMethod]
		public bool FileExists(string remotePath)
		{
			fxdya(remotePath);
			return FileExistsCore(remotePath);
		}

		/// <summary>
		/// "." and "/" are never reported as files, and no command is sent for them.
		/// </summary>
		private bool FileExistsCore(string remotePath)
		{
			cchyx();
			try
			{
				yebvg();
				if (!(remotePath == ".") && remotePath != "/")
				{
					return yxzgt(remotePath);
				}
				return false;
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		[Rebex.Utils.AsyncMethod]
		public bool DirectoryExists(string remotePath)
		{
			fxdya(remotePath);
			return DirectoryExistsCore(remotePath);
		}

		/// <summary>
		/// "." and "/" are always reported as existing directories without asking the server.
		/// </summary>
		private bool DirectoryExistsCore(string remotePath)
		{
			cchyx();
			try
			{
				yebvg();
				if (!(remotePath == ".") && remotePath != "/")
				{
					return gocid(remotePath);
				}
				return true;
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Computes a server-side checksum with XCRC, XMD5 or XSHA1; a length of -1 or less means
		/// the whole file.
		/// </summary>
		internal Checksum wnpzr(ChecksumAlgorithm algorithm, string remotePath, long offset, long length, bool skipLocking)
		{
			string text;
			FtpExtensions ftpExtensions;
			// An unknown algorithm throws here, before cchyx, so the finally block is never
			// entered for it.
			switch (algorithm)
			{
			case ChecksumAlgorithm.CRC32:
				text = "XCRC";
				ftpExtensions = FtpExtensions.CrcChecksum;
				break;
			case ChecksumAlgorithm.MD5:
				ftpExtensions = FtpExtensions.MD5Hash;
				text = "XMD5";
				break;
			case ChecksumAlgorithm.SHA1:
				ftpExtensions = FtpExtensions.SHA1Hash;
				text = "XSHA1";
				break;
			default:
				throw zjdis.cpbwk("algorithm", algorithm, "Argument is out of range of valid values.");
			}
			if (!skipLocking)
			{
				cchyx();
			}
			try
			{
				yebvg();
				// The command is sent only if both extension masks include the algorithm's flag;
				// otherwise the method throws as unsupported.
				if ((lwjzz & fsfie & ftpExtensions) != 0)
				{
					// Paths containing a space are quoted so the server does not split them into
					// range arguments.
					if (remotePath.IndexOf(' ') >= 0)
					{
						remotePath = "\"" + remotePath + "\"";
					}
					// The fourth argument is normally an end position: offset 100 and length 50
					// send "100 150"; for dcpld equal to bdavj.nqqyx the length itself is sent,
					// giving "100 50".
					if (length > -1)
					{
						long num = length + offset;
						if (dcpld == bdavj.nqqyx)
						{
							num = length;
						}
						ufgfn(licmh.cubxy("{0} {1} {2} {3}", text, remotePath, offset, num));
					}
					else
					{
						ufgfn(licmh.cubxy("{0} {1}", text, remotePath));
					}
					FtpResponse ftpResponse = kzkxu(2);
					// The checksum bytes are decoded by licmh.dvnud from the reply description
					// text.
					byte[] data = licmh.dvnud(ftpResponse.Description);
					return new Checksum(algorithm, data);
				}
				throw new FtpException("The requested operation is not supported.", FtpExceptionStatus.OperationFailure);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				if (!skipLocking)
				{
					lxfrd();
				}
			}
		}

		/// <summary>
		/// Sends a raw command without reading its reply; the caller must follow with ReadResponse.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public void SendCommand(string command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (command.Length == 0)
			{
				throw new ArgumentException("Command has zero length.", "command");
			}
			SendCommandCore(command);
		}

		private void SendCommandCore(string command)
		{
			cchyx();
			try
			{
				yebvg();
				ufgfn(command);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}

		/// <summary>
		/// Reads one reply, whatever its group, so a failure code is returned to the caller rather
		/// than thrown here.
		/// </summary>
		[Rebex.Utils.AsyncMethod]
		public FtpResponse ReadResponse()
		{
			return ReadResponseCore();
		}

		private FtpResponse ReadResponseCore()
		{
			cchyx();
			try
			{
				yebvg();
				return kzkxu(0);
			}
			catch (Exception ex)
			{
				jbdld(ex);
				throw;
			}
			finally
			{
				lxfrd();
			}
		}
	}
}
