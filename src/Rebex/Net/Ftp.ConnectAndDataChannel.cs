using System;
using draralor;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Rebex;
using Rebex.IO;
using Rebex.Utils;

namespace Rebex.Net
{
	public partial class Ftp : NetworkSession, IFtp
	{
		// the PreTransferCommand extension: PRET is sent before a transfer
		private const long StatBeforeTransferFlag = 8;

		// transfer mode that keeps the direct processor after a transfer
		private const int ProcessorPreservingMode = 3;

		#region socket operations

		/// <summary>
		/// Opens the data connection for cmd. Any failure here clears the transfer state, aborts
		/// the processor and rethrows the original exception. On success the processor is left with
		/// the first 1xx or 2xx reply.
		/// </summary>
		private void BeginTransfer(string cmd, bool lt,
			podyj processor, iifoc ti,
			long startOffset, FtpTransferState transferState)
		{
			labne(LogLevel.Debug, "Info", "Starting data transfer.");

			if (noiuv)
			{
				ewank(dryin);
			}

			smrre = false;

			// S/FTP - preparation TLS
			if (uzkea == draralor.gfant.kvmyv)
			{
				processor.SetTlsDebug(vaqph, stykg);

				// save a reference to the existing control connection TLS
				// session, for later use in data connection's session resuming.
				if (qmgzs == null && szaru.ReuseControlConnectionSession)
				{
					qmgzs = iqzxq.aebpw.Session;
				}
			}

			// TYPE is sent only when the wanted type differs from xzwxj, and MODE only when tezuf
			// differs from voshe. This avoids a redundant command before every transfer.
			FtpTransferType type = lt ? FtpTransferType.Ascii : modup;
			if ((int)type != xzwxj)
			{
				gquvu(type);
			}

			if (tezuf != voshe)
			{
				snfxq(tezuf);
			}

			// When PreparePassive returns true, the processor handles the data connection itself
			// and neither PASV nor PORT is sent.
			bool ok = processor.PrepareSocket(voshe, uzkea);

			try
			{
				FtpResponse reply;
				if (ok)
				{
					// resume broken transfer
					sfwhg(cmd, startOffset);

					// data connection parameters
					gvvee(transferState, ti.hkyty,
						ti.jjmob, ti.ltboq);

					ufgfn(cmd);

					reply = kzkxu(0);
					// A 1xx reply means the transfer is under way and a 2xx reply means it is
					// already finished. Any other reply aborts the start.
					if ((reply.Group != 1) && (reply.Group != 2))
					{
						throw new FtpException(reply);
					}
				}
				else
				{
					// For XfbGateway, TLS on a passive data connection is negotiated before the
					// command is sent, so connecting after the command is turned off for it.
					bool deferredOpeningPassive = (dcpld == draralor.bdavj.XfbGateway);

					bool connectPassiveLater = szaru.ConnectPassiveLater && !deferredOpeningPassive;

					bool usePassive = zziqv;
					if (!usePassive)
					{
						// check if the transport layer can handle connections (from server) effectively
						if (vvxrk.RequiresPassive || processor.IsActiveModeUnsupported(iqzxq.Socket))
						{
							labne(LogLevel.Info, "Info", "Active mode is not supported by the transport layer, using passive mode instead.");
							usePassive = true;
						}
					}

					// PASV mode
					if (usePassive)
					{
						// STAT is sent only when both lwjzz and fsfie have bit 8 set.
						if (((long)lwjzz & (long)fsfie & StatBeforeTransferFlag) != 0)
						{
							siwqf(cmd);
						}

						IPEndPoint epData = zyaht();

						// The restart offset is sent after PASV and before the transfer command,
						// the same order as in the other two paths.
						sfwhg(cmd, startOffset);

						if (!connectPassiveLater)
						{
							processor.Connect(epData);
						}

						// data connection parameters
						gvvee(transferState, ti.hkyty,
							ti.jjmob, ti.ltboq);

						if (uzkea == draralor.gfant.kvmyv && deferredOpeningPassive)
						{
							processor.Secure(ubldd, qmgzs, transferState, szaru.PauseBeforeUploadClose);
						}

						ufgfn(cmd);

						// With ConnectPassiveLater, the data socket is opened only after the
						// command is sent, not right after PASV.
						if (connectPassiveLater)
						{
							processor.Connect(epData);
						}

						reply = kzkxu(0);
						if ((reply.Group != 1) && (reply.Group != 2))
						{
							throw new FtpException(reply);
						}
					}
					else
					{
						// data connection parameters
						EndPoint epData = processor.Listen(iqzxq.Socket);

						// The expected endpoint must be recorded before PORT and the command go
						// out, because the server may connect back at once.
						quqek(epData);

						// resume
						sfwhg(cmd, startOffset);
						ufgfn(cmd);

						try
						{
							reply = kzkxu(0);
						}
						catch (FtpException ex)
						{
							// In active mode a timeout here usually means the server could not
							// reach our listening endpoint, so the message says so.
							if (ex.Status == FtpExceptionStatus.Timeout)
							{
								throw new FtpException("Timeout exceeded while waiting for server response. The server was probably unable to establish the active mode data connection.", ex, ex.Status);
							}
							throw new FtpException(ex);
						}
						if ((reply.Group != 1) && (reply.Group != 2))
						{
							throw new FtpException(reply);
						}

						// accept incoming connection from server
						yxgjh();
						// While waiting for the server to connect back, the control connection is
						// polled. A pending reply after a 1xx that is not 2xx cancels the accept
						// and is thrown. A 2xx keeps the loop waiting for the connection.
						IAsyncResult ar = processor.BeginAccept();
						while (!ar.IsCompleted)
						{
							if (reply.Group == 1 && iqzxq.cvkly(1))
							{
								// failure -> read rest of message
								reply = kzkxu(0);
								if (reply.Group != 2)
								{
									processor.EndAccept(ar, true);
									throw new FtpException(reply);
								}
							}
							rywgo();
							// Sleeping 1 ms keeps this polling loop from spinning a CPU core.
							System.Threading.Thread.Sleep(1);
						}
						processor.EndAccept(ar, false);

						gvvee(transferState, ti.hkyty,
							ti.jjmob, ti.ltboq);
					}

					if (uzkea == draralor.gfant.kvmyv && (!deferredOpeningPassive || !zziqv))
					{
						try
						{
							processor.Secure(ubldd, qmgzs, transferState, szaru.PauseBeforeUploadClose);
						}
						catch (TlsException ex)
						{
							// When the TLS handshake fails, a 4xx or 5xx control reply that
							// arrives in time is reported instead of the generic "connection
							// closed" error.
							if (iqzxq.cvkly(1000))
							{
								reply = kzkxu(0);
								if (reply.Group == 4 || reply.Group == 5)
								{
									throw new FtpException(reply);
								}
							}
							throw new FtpException("The server has closed the connection.", ex, FtpExceptionStatus.ConnectionClosed);
						}
					}
				}

				// sfapr is reset here because EndTransfer treats sfapr > 0 as "keepalives were
				// sent during this transfer".
				sfapr = 0;
				sykgj = Environment.TickCount;
				processor.SetResponse(reply);

				labne(LogLevel.Debug, "Info", "Data transfer started.");
			}
			catch (System.Exception exc)
			{
				labne(LogLevel.Debug, "Info", "Error while starting data transfer: {0}", new object[] { exc });
				gvvee(FtpTransferState.None, -1, null, null);
				processor.gxirs(qptlm.klbht);
				throw;
			}
		}

		/// <summary>
		/// Called by EndTransfer in order to complete
		/// any preceding data transfer.
		/// </summary>
		/// <param name="processor">an object responsible
		/// for encoding a response into transfered stream
		/// if needed</param>
		/// <param name="reply">A last Reply from a server</param>
		/// <param name="cmd">the command that started transfer</param>
		/// <param name="transferSize">length of transfered data</param>
		/// <param name="remoteFileName">the remote file of the transfer</param>
		/// <param name="incomplete">if the upload was ended by the server</param>	
		/// <param name="releaseLock">If true, the session lock is released.</param>
		internal void qvtfq(
			podyj processor,
			FtpResponse reply,
			string cmd, long transferSize, string remoteFileName, bool incomplete, bool releaseLock)
		{
			try
			{
				int group = reply.Group;
				// A 1xx reply means the final reply is still pending. If the state is no longer
				// Reading, that reply has already been consumed elsewhere.
				if (group == 1)
				{
					// we need final 250 message
					if (afdft != FtpState.Reading)
					{
						labne(LogLevel.Debug, "Info", "Final transfer response already arrived.");
						return;
					}
					labne(LogLevel.Debug, "Info", "Waiting for data transfer ending message.");

					reply = veefv(0, true);
					labne(LogLevel.Debug, "Info", "Data transfer ended.");
				}
				bool sizeCheckBug = false;
				if (reply.Group != 2)
				{
					labne(LogLevel.Debug, "Info", "Transfer ended with error code {0}.", new object[] { reply.Code });

					// A 426, or a 451 from Pure-FTPd, on a non-APPE upload over TLS to Cerberus or
					// Pure-FTPd is re-checked with SIZE. If the remote size equals transferSize,
					// the error is ignored and the transfer counts as successful.
					if (reply.Code == 426 ||
						(reply.Code == 451 && dcpld == draralor.bdavj.PureFtpd))
					{
						/* 426 Connection closed; transfer aborted. */
						/* 451 Requested action aborted. Local error in processing. (Pure-FTPd) */

						if (ztipr == FtpTransferState.Uploading)
						{
							if (remoteFileName != null)
							{
								if (!szaru.KeepAliveDuringTransfer && !cmd.StartsWith("APPE ", StringComparison.Ordinal))
								{
									bool workaround = false;
									if ((dcpld == draralor.bdavj.CerberusFtp ||
										dcpld == draralor.bdavj.PureFtpd) &&
										uzkea == draralor.gfant.kvmyv)
									{
										workaround = true;
										labne(LogLevel.Debug, "Info", "Upload bug detected, applying workaround.");
									}
									if (workaround)
									{
										ufgfn("SIZE " + remoteFileName);
										FtpResponse resp = kzkxu(0);
										// If SIZE fails or the sizes differ, sizeCheckBug stays
										// false and the original error reply is thrown.
										if (resp.Group == 2)
										{
											long finalSize = oqkor.icgho(resp.Raw);
											// size check OK?
											if (finalSize == transferSize)
											{
												// pretend it's all right
												sizeCheckBug = true;
											}
										}
									}
								}
							}
						}
					}

					if (!sizeCheckBug)
					{
						throw new FtpException(reply);
					}
				}
				// Even with a 2xx reply, an upload the server ended early is reported as a
				// connection reset.
				if (incomplete)
				{
					labne(LogLevel.Debug, "Info", "Upload was ended by the server.");
					throw new SocketException((int)SocketError.ConnectionReset);
				}
				labne(LogLevel.Debug, "Info", "Transfer ended successfully.");

				if (szaru.KeepAliveDuringTransfer && sfapr > 0)
				{
					labne(LogLevel.Debug, "Info", "Checking for any outstanding NOOP responses.");
					// some keepalives were sent during the transfer, we need to check
					// for responses just to make sure nothing's left over
					while (iqzxq.cvkly(500000))
					{
						iqzxq.jiifq();
					}
					sfapr = 0;
				}
				if (uzkea == draralor.gfant.kvmyv)
				{
					//save the session for next time
					qmgzs = processor.Session;
				}
			}
			finally
			{
				// Runs even when the final reply throws, so the transfer state is always reset and
				// the lock released when requested.
				uhowb(releaseLock);
			}
		}

		/// <summary>
		/// Sets the transfer state fields corresponding
		/// to data and control socket states to
		/// the default state.
		/// </summary>
		/// <param name="releaseLock">whether the session lock is released</param>
		internal void uhowb(bool releaseLock)
		{
			try
			{
				// The processor in jqafv is kept only in mode 3. New processors receive the
				// previous one when they are created.
				if ((int)voshe != ProcessorPreservingMode)
				{
					jqafv = null;
				}
				zasic = null;

				gvvee(FtpTransferState.None, -1, null, null);
			}
			finally
			{
				if (releaseLock)
				{
					lxfrd();
				}
			}
		}

		#endregion

		#region FTP commands

		/// <summary>
		/// Opens a data connection and returns a Stream beginning at the server file.
		/// Connection must be established by Connect first.
		/// </summary>
		/// <param name="remotePath">A remote path for downloading.</param>
		/// <param name="origin">A relative origin of the stream position.</param>
		/// <param name="offset">A stream position.</param>
		/// <returns>A resulting stream.</returns>
		/// <exclude/>
		[AsyncMethod]
		public Stream GetDownloadStream(string remotePath, SeekOrigin origin, long offset)
		{
			fxdya(remotePath);
			VerifySeekOrigin(origin, offset);
			return GetDownloadStreamImpl(remotePath, origin, offset);
		}

		private Stream GetDownloadStreamImpl(string remotePath, SeekOrigin origin, long offset)
		{
			// On success the session lock stays held while the returned stream is open; it is
			// released through UnlockProcessor with releaseLock set. On failure it is released
			// here.
			cchyx();

			try
			{
				yebvg();

				// command
				if (origin == SeekOrigin.End)
				{
					// we got offset from the end, instead we should retrieve remote size
					offset += nortf(remotePath);
				}
				if (offset < 0)
				{
					throw new FtpException("Cannot seek before the beginning of the file.", FtpExceptionStatus.OperationFailure);
				}

				string cmd = "RETR " + remotePath;

				iifoc ti = iifoc.ewlsg(TransferAction.Downloading, remotePath, null, rrghc());

				jqafv = new wpcrk(true,
					this, jqafv, cmd, offset);

				BeginTransfer(cmd, false, jqafv, ti, offset, FtpTransferState.Downloading);

				// create data stream
				zasic = new FtpStream(jqafv);
				zasic.MaxDownloadSpeed = uebom;
				zasic.MaxUploadSpeed = agpib;
				Stream downloadStream = zasic;

				// With Zlib mode the caller reads decompressed data through the decorator, not the
				// raw FtpStream.
				if (voshe == FtpTransferMode.Zlib)
				{
					downloadStream = new CompressionStream(downloadStream, false);
				}

				// return it
				return downloadStream;
			}
			catch (System.Exception exc)
			{
				lxfrd();
				jbdld(exc);
				throw;
			}
		}

		/// <summary>
		/// Opens a data connection and returns a Stream beginning at the server file.
		/// Connection must be established by Connect first.
		/// </summary>
		/// <param name="remotePath">A remote path for uploading.</param>
		/// <param name="origin">A relative origin of the stream position.</param>
		/// <param name="offset">A stream position.</param>
		/// <returns>A resulting stream.</returns>
		/// <exclude/>
		[AsyncMethod]
		public Stream GetUploadStream(string remotePath, SeekOrigin origin, long offset)
		{
			fxdya(remotePath);
			VerifySeekOrigin(origin, offset);

			return GetUploadStreamImpl(remotePath, origin, offset);
		}

		private Stream GetUploadStreamImpl(string remotePath, SeekOrigin origin, long offset)
		{
			cchyx();

			try
			{
				yebvg();

				// command
				string cmd = ryedk() + " " + remotePath;

				// SeekOrigin.End with offset 0 becomes APPE and skips the SIZE request. Any other
				// end offset is turned into an absolute one. For example, a size of 500 and an
				// offset of -100 gives 400.
				if (origin == SeekOrigin.End && offset == 0)
				{
					// we have been explicitly asked to append from the end
					cmd = "APPE " + remotePath;
				}
				else if (origin == SeekOrigin.End)
				{
					// we got offset from the end, instead we should retrieve remote size
					offset += nortf(remotePath);
				}
				if (offset < 0)
				{
					throw new FtpException("Cannot seek before the beginning of the file.", FtpExceptionStatus.OperationFailure);
				}

				iifoc ti = iifoc.ewlsg(TransferAction.Uploading, remotePath, null, rrghc());

				jqafv = new FtpUploadStream(true,
					this, jqafv, cmd, offset, remotePath);

				BeginTransfer(cmd, false, jqafv, ti, offset, FtpTransferState.Uploading);

				zasic = new FtpStream(jqafv);
				zasic.MaxDownloadSpeed = uebom;
				zasic.MaxUploadSpeed = agpib;
				Stream uploadStream = zasic;

				if (voshe == FtpTransferMode.Zlib)
				{
					uploadStream = new CompressionStream(uploadStream, true, szaru.CompressionLevel);
				}

				return uploadStream;
			}
			catch (System.Exception exc)
			{
				lxfrd();
				jbdld(exc);
				throw;
			}
		}

		/// <summary>
		/// Connects to the specified server. Use another overload for other connection procedures.
		/// </summary>
		/// <param name="serverName">A name of the FTP server to connect. The serverName parameter admits
		/// a network hostname in domain or IP address format of a remote computer.</param>
		/// <returns>A welcome message from the server.</returns>
		[AsyncMethod]
		public string Connect(string serverName)
		{
			return DoConnect(serverName, DefaultPort, null, SslMode.None, szaru.SslUpgradeType);
		}

		/// <summary>
		/// Connects to the specified server. Use another overload for other connection procedures.
		/// </summary>
		/// <param name="serverName">A name of the FTP server to connect. The serverName parameter admits
		/// a network hostname in domain or IP address format of a remote computer.</param>
		/// <param name="serverPort">The port on the server to connect to. Generally set to DefaultPort.</param>
		/// <returns>A welcome message from the server.</returns>
		[AsyncMethod]
		public string Connect(string serverName, int serverPort)
		{
			return DoConnect(serverName, serverPort, null, SslMode.None, szaru.SslUpgradeType);
		}

		/// <summary>
		/// Connects to the specified server. Use another overload for other connection procedures.
		/// </summary>
		/// <param name="serverName">A name of the FTP server to connect. The serverName parameter admits
		/// a network hostname in domain or IP address format of a remote computer.</param>
		/// <param name="serverPort">The port on the server to connect to. Generally set to DefaultPort.</param>
		/// <param name="security">A security mode used when connecting to a server.</param>
		/// <returns>A welcome message from the server.</returns>
		[AsyncMethod]
		public string Connect(string serverName, int serverPort, SslMode security)
		{
			return DoConnect(serverName, serverPort, null, security, szaru.SslUpgradeType);
		}

		/// <summary>
		/// Connects to the specified server. Use another overload for other connection procedures.
		/// </summary>
		/// <param name="serverName">A name of the FTP server to connect. The serverName parameter admits
		/// a network hostname in domain or IP address format of a remote computer.</param>
		/// <param name="security">A security mode used when connecting to a server.</param>
		/// <returns>A welcome message from the server.</returns>
		[AsyncMethod]
		public string Connect(string serverName, SslMode security)
		{
			// Port 0 lets DoConnect pick the default port for the security mode.
			return DoConnect(serverName, 0, null, security, szaru.SslUpgradeType);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings object instead.", true)]
		public string Connect(string serverName, int serverPort, TlsParameters parameters, FtpSecurity security)
		{
			// Explicit3 is mapped to Explicit with the TumbleweedTunnel upgrade type; every other
			// value uses Any.
			FtpSecureUpgradeType upgr = (security == FtpSecurity.Explicit3) ? FtpSecureUpgradeType.TumbleweedTunnel : FtpSecureUpgradeType.Any;
			security = (security == FtpSecurity.Explicit3) ? FtpSecurity.Explicit : security;

			return DoConnect(serverName, serverPort, parameters, (SslMode)security, upgr);
		}

		#endregion

		#region core ASYNC/SYNC

		[AsyncMethod]
		internal string DoConnect(string serverName, int serverPort,
			TlsParameters parameters, SslMode security, FtpSecureUpgradeType upgr)
		{
			if (serverName == null)
				throw new ArgumentNullException("serverName", "Hostname cannot be null.");
			serverName = serverName.Trim();
			if (serverName.Length == 0)
				throw new ArgumentException("Hostname cannot be empty.", "serverName");
			// Port 0 selects DefaultImplicitSslPort for implicit TLS and DefaultPort otherwise.
			if (serverPort == 0)
			{
				if (security == SslMode.Implicit)
				{
					serverPort = DefaultImplicitSslPort;
				}
				else
				{
					serverPort = DefaultPort;
				}
			}

			// check if hostname contains ftp:// scheme
			if (serverName.StartsWith("ftp://", StringComparison.Ordinal))
			{
				Uri uri;
				try
				{
					uri = new Uri(serverName);
				}
				catch
				{
					uri = null;
				}
				if (uri != null)
				{
					if (uri.Port != DefaultPort && uri.Port != serverPort)
					{
						if (serverPort != DefaultPort)
							throw new InvalidOperationException("Two different server ports specified.");
						serverPort = uri.Port;
					}
					serverName = uri.Host;
				}
			}

			if (!HostUtil.IsValidHost(serverName))
				throw new ArgumentException("Hostname is invalid.", "serverName");

			if (serverPort < 1 || serverPort > 65535)
				throw ExceptionFactory.CreateArgumentOutOfRange("serverPort", serverPort,
					"Port is out of range of valid values.");

			// prepare the registration
			try
			{
				PreCheckRegistration(RegistrationHelper.GetCaller());
				CheckRegistration(RegistrationHelper.GetCaller());
			}
			catch (RegistrationException exc)
			{
				labne(LogLevel.Error, "Info", exc.Message);
				throw new FtpException(exc.Message);
			}

			// connect to the peer
			return DoConnectImpl(serverName, serverPort, parameters, security, upgr);
		}

		internal string DoConnectImpl(string serverName, int serverPort,
			TlsParameters parameters, SslMode security, FtpSecureUpgradeType upgr)
		{
			cchyx();

			try
			{
				try
				{
					// jeirk is used only when lwtpv is null. Otherwise the control connection
					// starts with a default FtpProxy.
					if (jeirk != null && lwtpv == null)
					{
						vvxrk = jeirk;
					}
					else
					{
						vvxrk = new FtpProxy();
					}

					// Proxy types that log in through FTP commands on the control connection are
					// refused together with TLS.
					if (security != SslMode.None)
					{
						switch (vvxrk.ProxyType)
						{
							case FtpProxyType.FtpSite:
							case FtpProxyType.FtpUser:
							case FtpProxyType.FtpOpen:
								throw new InvalidOperationException("TLS/SSL through FTP proxy is not possible.");
						}
					}

					suxxb(FtpState.Connecting);
					labne(LogLevel.Info, "Info", "Connecting to {0}:{1} using {2}.", new object[] { serverName, serverPort, ctkqj });

					if (lwtpv != null)
					{
						labne(LogLevel.Info, "Info", "Using proxy {0}.", new object[] { lwtpv });
					}
					else if (jeirk != null)
					{
						labne(LogLevel.Info, "Info", "Using proxy {0}.", new object[] { jeirk });
					}

					iqzxq = new osqpu(this);
					iqzxq.Connect(serverName, serverPort);
					ServerName = serverName;
					ServerPort = serverPort;

					if (security == SslMode.Implicit)
					{
						iqzxq.dpulc(vaqph, stykg);
						parameters = CreateTlsParameters(parameters);
						try
						{
							iqzxq.ogayh(parameters);
							parameters.Version = iqzxq.aebpw.Cipher.ToTlsVersion();
						}
						catch (TlsException ex)
						{
							string tlsData = ex.Data["TlsData"] as string;
							if (tlsData != null)
							{
								// The bytes received instead of a TLS handshake are inspected.
								// "SSH-" points to an SSH server, and three digits followed by a
								// space or hyphen look like a plain FTP reply.
								if (tlsData.StartsWith("SSH-", StringComparison.Ordinal))
								{
									throw new FtpException("Rebex FTP/SSL does not support SFTP/SSH protocol. Use Rebex SFTP or SSH component instead.", ex, FtpExceptionStatus.ServerProtocolViolation);
								}

								if (char.IsNumber(tlsData[0]) && char.IsNumber(tlsData[1]) && char.IsNumber(tlsData[2]) &&
									(tlsData[3] == ' ' || tlsData[3] == '-'))
								{
									throw new FtpException("Unable to connect to an ordinary FTP or explicitly secured FTP/SSL server using implicit FTP/SSL. Try using explicit security mode instead.", ex, FtpExceptionStatus.ServerProtocolViolation);
								}
							}
							throw new TlsException(ex.Message, ex);
						}
						ezkzf = true;
						ubldd = parameters;
						gpdef = security;
						noiuv = true;
					}

					suxxb(FtpState.Reading);
					FtpResponse response;
					try
					{
						response = kzkxu(2);
					}
					catch (FtpException ex)
					{
						if (ex.Status == FtpExceptionStatus.Timeout)
						{
							throw new FtpException("Timeout exceeded while waiting for welcome message. Make sure you are connecting to an ordinary FTP or explicitly secured FTP/SSL server.", ex, FtpExceptionStatus.Timeout);
						}
						throw new FtpException(ex);
					}

					xpbsi = "";
					whqpc = "";
					FtpProxyType proxyType = vvxrk.ProxyType;
					// A non-default port is appended as "host:port" to the target name sent to the
					// proxy in SITE, OPEN or USER.
					if (serverPort != DefaultPort)
					{
						serverName = serverName + ":" + serverPort;
					}

					string welcome = response.Raw;
					switch (proxyType)
					{
						// After a proxy login the proxy is replaced by a fresh FtpProxy that keeps
						// only its type. response then holds the target's reply, so vendor
						// detection below sees the target server and not the proxy.
						case FtpProxyType.FtpSite:
						case FtpProxyType.FtpOpen:
							if (!string.IsNullOrEmpty(vvxrk.UserName))
							{
								ufgfn("USER " + vvxrk.UserName);
								response = kzkxu(0);
								if (response.Group == 3)
								{
									fgxhc("PASS " + vvxrk.Password, "PASS **********");
									response = kzkxu(0);
								}
								if (response.Group != 2)
								{
									throw new FtpException(response);
								}
							}
							if (proxyType == FtpProxyType.FtpSite)
							{
								ufgfn("SITE " + serverName);
							}
							else
							{
								ufgfn("OPEN " + serverName);
							}
							response = kzkxu(2);
							vvxrk = new FtpProxy();
							vvxrk.ProxyType = proxyType;
							break;

						case FtpProxyType.FtpUser:
							// The target is encoded into the login. The user name gets "@host"
							// appended, and proxy credentials, if set, are also appended with "@".
							xpbsi = "@" + serverName;
							if (vvxrk.UserName != null && vvxrk.UserName.Length > 0)
							{
								xpbsi = "@" + vvxrk.UserName + xpbsi;
								if (vvxrk.Password != null && vvxrk.Password.Length > 0)
								{
									whqpc = "@" + vvxrk.Password;
								}
							}
							vvxrk = new FtpProxy();
							vvxrk.ProxyType = proxyType;
							break;

						case FtpProxyType.FtpDoubleLogin:
							ufgfn("USER " + vvxrk.UserName + "@" + serverName);
							response = kzkxu(0);
							if (response.Group == 3)
							{
								fgxhc("PASS " + vvxrk.Password, "PASS **********");
								response = kzkxu(0);
							}
							if (response.Group != 2)
							{
								throw new FtpException(response);
							}
							vvxrk = new FtpProxy();
							vvxrk.ProxyType = proxyType;
							break;

						default:
							if (welcome != null && welcome.IndexOf("Microsoft FTP Service (Version 5.0)", StringComparison.Ordinal) >= 0)
							{
								dcpld = draralor.bdavj.MicrosoftIis5;
							}
							vvxrk = (FtpProxy)vvxrk.Clone();
							break;
					}

					// detect the server software
					welcome = response.Raw;
					if (welcome != null)
					{
						if (welcome.IndexOf("Microsoft FTP Service (Version 5.0)", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.MicrosoftIis5;
						}
						else if (welcome.IndexOf("EFT Server", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.rmtvv;
							// Only EFT versions 6 and 7 are recognised, as adorf 60 and 70. Other
							// versions leave adorf unchanged.
							if (welcome.IndexOf(" 7.", StringComparison.Ordinal) > 0)
							{
								adorf = 70;
							}
							else if (welcome.IndexOf(" 6.", StringComparison.Ordinal) > 0)
							{
								adorf = 60;
							}
						}
						else if (welcome.IndexOf("GlobalSCAPE", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.rmtvv;
						}
						else if (welcome.IndexOf("WS_FTP", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.WsFtp;
						}
						else if (welcome.IndexOf("XFB Gateway", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.XfbGateway;
						}
						else if (welcome.IndexOf("zFTPServer", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.ZFtpServer;
						}
						else if (welcome.IndexOf("Serv-U", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.ServU;
						}
						else if (welcome.IndexOf("SecureTransport", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.SecureTransport;
						}
						else if (welcome.IndexOf("VShell", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.VShell;
						}
						else if (welcome.IndexOf("BulletProof FTP Server", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.BulletProof;
						}
						else if (welcome.IndexOf("Titan FTP Server", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.Titan;
						}
						else if (welcome.IndexOf("ProFTPD", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.ccexd;
							// ProFTPD defaults to 133 and is lowered to 132 only for the 1.3.2
							// check below.
							adorf = 133;
							if (welcome.IndexOf("ProFTPD 1.3.2", StringComparison.Ordinal) >= 0)
							{
								if (welcome.Length == 13 || (welcome.Length >= 14 && !char.IsDigit(welcome, 13)))
								{
									adorf = 132;
								}
							}
						}
						else if (welcome.IndexOf("Gene6", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.nqqyx;
							Match match = Regex.Match(welcome, ".*v(\\d+)\\.(\\d+)\\..*");
							if (match != null && match.Success)
							{
								// Major * 100 + minor. For example, "v3.10.0" gives 310. The
								// version must have at least three dot-separated parts to match.
								adorf = int.Parse(match.Groups[1].Value) * 100 + int.Parse(match.Groups[2].Value);
							}
						}
						else if (welcome.IndexOf("vsFTPd", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.walqh;
							if (welcome.IndexOf("vsFTPd 1.", StringComparison.Ordinal) >= 0)
							{
								// vsFTPd 1.x gives 10, 2.0 gives 20, and any other version gives
								// 21.
								adorf = 10;
							}
							else if (welcome.IndexOf("vsFTPd 2.0", StringComparison.Ordinal) >= 0)
							{
								adorf = 20;
							}
							else
							{
								adorf = 21;
							}
						}
						else if (welcome.IndexOf("Pure-FTPd", StringComparison.Ordinal) >= 0)
						{
							dcpld = draralor.bdavj.PureFtpd;
						}
					}

					oijfg = true;
					// Explicit TLS is negotiated after the welcome and any proxy login, and before
					// feature detection, so FEAT is sent over the secured connection.
					if (security == SslMode.Explicit)
					{
						SecureInternal(parameters, upgr);
						gpdef = security;
					}

					ftryl();
					// On success the lock is released here. Every failure path below closes the
					// session before the exception leaves.
					lxfrd();
					return welcome;
				}
				catch (SocketException ex)
				{
					ltgyk(draralor.qptlm.njwjy);
					throw new FtpException(ex, FtpExceptionStatus.SocketError);
				}
				catch (ProxySocketException ex)
				{
					ltgyk(draralor.qptlm.njwjy);
					FtpExceptionStatus status;
					// Proxy socket failures are mapped to the matching FtpExceptionStatus, and
					// anything unlisted becomes SocketError.
					switch (ex.Status)
					{
						case ProxySocketExceptionStatus.ConnectFailure:
							status = FtpExceptionStatus.ConnectFailure;
							break;
						case ProxySocketExceptionStatus.NameResolutionFailure:
							status = FtpExceptionStatus.NameResolutionFailure;
							break;
						case ProxySocketExceptionStatus.ProxyNameResolutionFailure:
							status = FtpExceptionStatus.ProxyNameResolutionFailure;
							break;
						case ProxySocketExceptionStatus.ConnectionClosed:
							status = FtpExceptionStatus.ConnectionClosed;
							break;
						case ProxySocketExceptionStatus.Timeout:
							status = FtpExceptionStatus.Timeout;
							break;
						default:
							status = FtpExceptionStatus.SocketError;
							break;
					}
					throw new FtpException(ex.Message, ex, status);
				}
				catch (TlsException ex)
				{
					ltgyk(draralor.qptlm.qqxph);
					throw new TlsException(ex.Message, ex);
				}
				catch
				{
					ltgyk(draralor.qptlm.qqxph);
					throw;
				}
			}
			catch (System.Exception exc)
			{
				jbdld(exc);
				throw;
			}
		}

		#endregion
	}
}
