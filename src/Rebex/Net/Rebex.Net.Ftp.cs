/*
 * Implements part of an FTP client session: sending commands on the control connection, reading
 * replies, setting the transfer type, mode, protection, restart offset and data channel endpoint,
 * and ending or aborting operations. Each command goes through fgxhc, which moves afdft to Sending
 * and then to Reading. Replies come back through veefv, which blocks, or uqwhc, which polls; both
 * move afdft on according to the reply group. Abort and the async end helper share
 * operationInProgress and smrre under sessionLock, and pjgnl runs the abort exchange for a running
 * transfer before resetting transfer state. When uasyr or hiohu is set, command parameters are
 * encrypted and replies decrypted.
 */
using System;
using draralor;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
namespace Rebex.Net
{
    /// <summary>
    /// Provides data transfer using the FTP protocol.
    /// </summary>
    public partial class Ftp : NetworkSession, IFtp, draralor.djfhz, System.IDisposable
    {
        #region Asynchronous operation helpers

        /// <summary>
        /// Completes an asynchronous call through ihbta.jcdgd and returns its result object,
        /// handing any failure back through error instead of throwing. When ftp is null no session
        /// fields are touched. An abort FtpException whose zhmsf flag is false becomes an
        /// OperationCanceledException that keeps the FtpException as its inner exception, so the
        /// caller can tell a user abort apart from other failures.
        /// </summary>
        private static object byrnp(System.IAsyncResult asyncResult, Ftp ftp, string methodName, out System.Exception error, params System.Enum[] arguments)
        {
            draralor.ihbta result = draralor.ihbta.jcdgd(asyncResult, ftp, methodName, arguments);
            if (ftp != null)
            {
                // The async bookkeeping is reset under the same lock Abort takes, so Abort never
                // sees a half-cleared state.
                lock (ftp.sessionLock)
                {
                    ftp.asyncOperation = null;
                    ftp.asyncCallerContext = null;
                    bme operation = (bme)result.dgdjk;
                    // operationInProgress is cleared only for operations other than default and qdhjp. smrre is
                    // always cleared, so Abort can act on the next operation.
                    if (operation != default(bme) && operation != bme.qdhjp)
                    {
                        ftp.operationInProgress = false;
                    }

                    ftp.smrre = false;
                }
            }

            error = result.weelf;
            FtpException ftpError = error as FtpException;
            // The zhmsf flag decides whether the abort is reported as cancellation or left as an
            // FtpException.
            if (ftpError != null && ftpError.Status == FtpExceptionStatus.OperationAborted && !ftpError.zhmsf)
            {
                error = new System.OperationCanceledException(ftpError.Message, ftpError);
            }

            return result.ibmcj;
        }

        /// <summary>
        /// Throwing form of byrnp. A cancellation built by byrnp, which carries an inner exception,
        /// is turned back into an FtpException with status OperationAborted. Any FtpException is
        /// rethrown as a new FtpException built from it. Every other error, including a
        /// cancellation without an inner exception, is wrapped with status AsyncError. So callers
        /// of this helper only ever see FtpException.
        /// </summary>
        private static object mxaja(System.IAsyncResult asyncResult, Ftp ftp, string methodName, params System.Enum[] arguments)
        {
            System.Exception error;
            object result = byrnp(asyncResult, ftp, methodName, out error, arguments);
            if (error == null)
            {
                return result;
            }

            System.OperationCanceledException canceled = error as System.OperationCanceledException;
            if (canceled != null && canceled.InnerException != null)
            {
                error = new FtpException(canceled.Message, canceled.InnerException, FtpExceptionStatus.OperationAborted);
            }

            FtpException ftpError = error as FtpException;
            if (ftpError != null)
            {
                throw new FtpException(ftpError);
            }

            throw new FtpException("Asynchronous call exception.", error, FtpExceptionStatus.AsyncError);
        }

        private static bool zlmzq(object state, bme operation)
        {
            return false;
        }

        #endregion
        #region Public methods

        #region Session state handling

        /// <summary>
        /// Aborts the current session operation.
        /// </summary>

        public void Abort()
        {
            // Abort returns early, only logging, when no operation is running or an abort is
            // already pending, so repeated calls are harmless.
            object lock_ = sessionLock;
            lock (lock_)
            {
                // operationInProgress and smrre are read and set under sessionLock, so concurrent calls reach yxgjh at
                // most once until smrre is cleared by byrnp or pjgnl.
                if (!operationInProgress)
                {
                    betvz(LogLevel.Info, "Info", "Not aborting operation, nothing to abort.");
                    return;
                }

                if (smrre)
                {
                    betvz(LogLevel.Info, "Info", "Already aborting operation.");
                    return;
                }

                betvz(LogLevel.Info, "Info", "Aborting operation.");
                yxgjh();
                smrre = true;
            }

        }
        #endregion
        #endregion
        #region Private methods
        #region Transfer block header encoding and decoding

        /// <summary>
        /// Encrypts the parameter part of a command, everything after its first space, and leaves
        /// the verb readable. Commands with no space or with nothing after the space are returned
        /// as they are. The parameter bytes are padded with zero bytes up to a whole number of
        /// output blocks: with a block size of 16, 20 bytes become a 32-byte buffer (16 * (20 / 16
        /// + 1)), while 32 bytes stay 32. The buffer is transformed in place and Base64-encoded
        /// with its trailing '=' removed; gktyz undoes both steps on replies.
        /// </summary>
        private string bfzqa(string command, System.Text.Encoding encoding, System.Security.Cryptography.ICryptoTransform transform)
        {
            // find space
            int spaceIndex = command.IndexOf(' ');
            if (spaceIndex < 0)
            {
                // no parameters
                return command;
            }

            // find header
            string header = command.Substring(spaceIndex + 1);
            if (header.Length == 0)
            {
                // empty header
                return command;
            }

            int blockSize = transform.OutputBlockSize;
            byte[] data = encoding.GetBytes(header);
            if (data.Length % blockSize != 0)
            {
                byte[] padded = new byte[blockSize * ((data.Length / blockSize) + 1)];
                data.CopyTo(padded, 0);
                data = padded;
            }

            // The input and output buffers are the same array, so the transform must handle
            // in-place blocks of exactly data.Length bytes.
            transform.TransformBlock(data, 0, data.Length, data, 0);
            return command.Substring(0, spaceIndex + 1) + System.Convert.ToBase64String(data).TrimEnd(new char[] { '=' });
        }

        /// <summary>
        /// Writes one command line to the control connection, ending it with CRLF and encoding it
        /// with the encoding from gbkvd. The parameter is encrypted only when uasyr is set.
        /// </summary>
        private void hryhq(string command)
        {
            string line = command;
            if (uasyr != null)
            {
                line = bfzqa(command, gbkvd(), uasyr);
            }

            byte[] data = gbkvd().GetBytes(line + "\r\n");
            iqzxq.vctsu(data);
        }

        #endregion

        /// <summary>
        /// Sends a command and logs its own text.
        /// </summary>
        private void ufgfn(string command)
        {
            fgxhc(command, null);
        }

        /// <summary>
        /// Sends a command and leaves the session waiting for a reply, so each call must be
        /// followed by a reply read such as kzkxu or veefv. When logText is given it is written to
        /// the log instead of the command, and the ixtyk scope is opened with true for the duration
        /// of the send. A disposed session throws before any state changes. A closed connection
        /// reports qtpae to ltgyk before rethrowing; a socket error reports njwjy and becomes an
        /// FtpException with status SendFailure.
        /// </summary>
        private void fgxhc(string command, string logText)
        {
            if (afdft == FtpState.Disposed)
            {
                throw new ObjectDisposedException(ctkqj);
            }

            try
            {
                suxxb(FtpState.Sending);
                yxgjh();
                using (ihjhn.ixtyk(logText != null))
                {
                    hryhq(command);
                }

                if (logText != null)
                {
                    fypad(logText);
                }

                else
                {
                    fypad(command);
                }

                // Set only after a successful send; on failure afdft keeps the Sending value.
                suxxb(FtpState.Reading);

            }


            catch (FtpException error)
            {
                if (error.Status == FtpExceptionStatus.ConnectionClosed)
                {
                    ltgyk(draralor.qptlm.qtpae);
                }

                throw;
            }

            catch (System.Net.Sockets.SocketException error)
            {
                ltgyk(draralor.qptlm.njwjy);
                throw new FtpException(error, FtpExceptionStatus.SendFailure);
            }

        }

        /// <summary>
        /// Swallows replies to keep-alive NOOPs sent during a transfer. sfapr counts NOOPs sent by
        /// uqwhc that have had no reply yet, so at most that many replies are absorbed. A reply
        /// matches if its code is 211 to 213, or 200 with one of the listed texts, or one of two
        /// specific 451 and 500 replies. On a match the counter drops by one and true is returned,
        /// so the caller drops the reply.
        /// </summary>
        private bool zjxca(FtpResponse response)
        {
            if (sfapr <= 0)
            {
                return false;
            }

            if (!szaru.KeepAliveDuringTransfer)
            {
                return false;
            }

            bool isNoopResponse = (response.Code >= 211 && response.Code <= 213) || ((response.Code == 200 && ((response.Description.StartsWith("OK", System.StringComparison.Ordinal)) || (response.Description.StartsWith("NOOP", System.StringComparison.Ordinal)) || (response.Description.StartsWith("Command NOOP succeed", System.StringComparison.Ordinal)) || (response.Description.StartsWith("No-operation ", System.StringComparison.Ordinal)) || (response.Description.StartsWith("No operation ", System.StringComparison.Ordinal)) || (response.Description.StartsWith("Ok. Parameter was ", System.StringComparison.Ordinal)) || (response.Description.StartsWith("Command okay", System.StringComparison.Ordinal)) || (response.Description.StartsWith("I successfully done nothin", System.StringComparison.Ordinal)) || (response.Description.EndsWith("(NOOP)", System.StringComparison.Ordinal)))) || ((response.Code == 451 && response.Description.StartsWith("Another command is currently pending", System.StringComparison.Ordinal)) || (response.Code == 500 && response.Description == "Unknown command")));
            if (!isNoopResponse)
            {
                return false;
            }

            betvz(LogLevel.Debug, "Info", "NOOP response detected.");
            sfapr--;
            return true;
        }

        /// <summary>
        /// Polls for a reply without waiting for it, valid only in the Ready or Reading state. It
        /// first sends a keep-alive if more than szaru.gbbss ticks have passed since sykgj. Then it
        /// reads a reply only if cvkly reports data, waiting 0 when immediate is set and 1
        /// otherwise, and returns null when nothing is available. A reply in group 2, 4 or 5 moves
        /// the session to Ready; groups 1 and 3 leave the state as it was.
        /// </summary>
        internal FtpResponse uqwhc(bool immediate)
        {
            switch (afdft)
            {
                case FtpState.Ready:
                case FtpState.Reading:
                    if (szaru.KeepAliveDuringTransfer)
                    {
                        int now = Environment.TickCount;
                        int elapsed = now - sykgj;
                        // elapsed time since last read/send
                        if (elapsed > szaru.gbbss)
                        {
                            TlsSocket socket = iqzxq.aebpw;
                            // With wgyua set and a TLS socket present, a zero-length send is used
                            // instead of a NOOP, so no reply has to be absorbed and sfapr stays
                            // unchanged.
                            if (szaru.wgyua && socket != null)
                            {
                                socket.Send(oqihk, 0, 0, SocketFlags.None);
                                betvz(LogLevel.Debug, "Info", "Sent empty data over control connection.");
                            }

                            else
                            {
                                fypad("NOOP");
                                iqzxq.olkpm();
                                // Each NOOP raises the count that zjxca later lowers when it meets
                                // the matching reply.
                                sfapr++;
                            }

                            sykgj = now;
                        }
                    }

                    if (!iqzxq.cvkly(immediate ? 0 : 1))
                    {
                        return null;
                    }

                    FtpResponse response;
                    try
                    {
                        response = iqzxq.jiifq();
                    }

                    catch (FtpException ex)
                    {
                        if (ex.Status == FtpExceptionStatus.ConnectionClosed)
                        {
                            ltgyk(draralor.qptlm.qtpae);
                        }

                        throw;
                    }

                    catch (System.Net.Sockets.SocketException ex)
                    {
                        ltgyk(draralor.qptlm.njwjy);
                        throw new FtpException(ex, FtpExceptionStatus.SocketError);
                    }

                    if (response != null)
                    {
                        // An absorbed NOOP reply is reported as no reply, so the caller polls
                        // again.
                        if (zjxca(response))
                        {
                            response = null;
                        }
                    }

                    if (response != null)
                    {
                        switch (response.Group)
                        {
                            case 2:
                            case 4:
                            case 5:
                                suxxb(FtpState.Ready);
                                break;
                        }
                    }

                    return response;

                case FtpState.Disposed:
                    throw new ObjectDisposedException(ctkqj);
                default:
                    throw new InvalidOperationException("No response from the server is expected.");
            }
        }

        /// <summary>
        /// Decrypts a reply line in place when hiohu is set and returns whether it did. Lines
        /// shorter than 5 characters, lines with neither '-' nor ' ' after the code, and lines with
        /// " Entering Passive Mode" right after the code are left as they are. The part after the
        /// first four characters is Base64 with its padding restored: a 10-character payload is
        /// padded to (10 + 3) / 4 * 4 = 12 characters. It is then decrypted in place, decoded with
        /// gbkvd's encoding and stripped of trailing NUL characters, which removes the zero padding
        /// added by bfzqa.
        /// </summary>
        internal bool gktyz(ref string line)
        {
            if (hiohu == null)
            {
                return false;
            }

            if (line.Length < 5)
            {
                // message too short (where 5 = length("{code}{delim}*"))
                return false;
            }

            if (line[3] != '-' && line[3] != ' ')
            {
                // invalid delimiter
                return false;
            }

            if (line.IndexOf(" Entering Passive Mode", System.StringComparison.Ordinal) == 3)
            {
                // non-secure message
                return false;
            }

            string payload = line.Substring(4);
            payload = payload.PadRight((payload.Length + 3) / 4 * 4, '=');
            byte[] data = System.Convert.FromBase64String(payload);
            hiohu.TransformBlock(data, 0, data.Length, data, 0);
            payload = gbkvd().GetString(data, 0, data.Length);
            line = line.Substring(0, 4) + payload.TrimEnd(new char[] { '\0' });
            return true;
        }

        /// <summary>
        /// Blocks until a final reply arrives and checks its group. expectedGroup 0 accepts any
        /// reply; otherwise any reply in another group, group 1 included, is thrown as an
        /// FtpException. Group 3 moves the session to Processing, so a follow-up command can be
        /// sent; groups 2, 4 and 5 move it to Ready. When detectNoop is true, keep-alive NOOP
        /// replies are skipped. While no reply is ready, rywgo is called and the read is retried.
        /// The session must already be Reading, that is, a command was sent through fgxhc.
        /// </summary>
        internal FtpResponse veefv(int expectedGroup, bool detectNoop)
        {
            if (afdft != FtpState.Reading)
            {
                if (afdft == FtpState.Disposed)
                {
                    throw new ObjectDisposedException(ctkqj);
                }

                throw new InvalidOperationException("No response from the server is expected.");
            }

            try
            {
                yxgjh();
                while (true)
                {
                    FtpResponse response = iqzxq.jiifq();
                    if (response != null)
                    {
                        if (detectNoop)
                        {
                            if (zjxca(response))
                            {
                                yxgjh();
                                continue;
                            }
                        }

                        if (response.Group != 1)
                        {
                            if (response.Group == 3)
                            {
                                // eg. 332 Need account for login
                                suxxb(FtpState.Processing);
                            }

                            else
                            {
                                suxxb(FtpState.Ready);
                            }
                        }

                        if (expectedGroup == 0 || response.Group == expectedGroup)
                        {
                            return response;
                        }

                        else
                        {
                            throw new FtpException(response);
                        }
                    }

                    rywgo();
                }
            }

            catch (FtpException ex)
            {
                if (ex.Status == FtpExceptionStatus.ConnectionClosed)
                {
                    ltgyk(draralor.qptlm.qtpae);
                }

                throw;
            }

            catch (SocketException ex)
            {
                ltgyk(draralor.qptlm.njwjy);
                throw new FtpException(ex, FtpExceptionStatus.SocketError);
            }
        }

        /// <summary>
        /// Blocking reply read that does not skip NOOP replies; an unexpected group throws.
        /// </summary>
        internal FtpResponse kzkxu(int expectedGroup)
        {
            return veefv(expectedGroup, false);
        }

        private void gquvu(FtpTransferType transferType)
        {
            switch (transferType)
            {
                case FtpTransferType.Ascii:
                case FtpTransferType.Binary:
                    break;
                default:
                    throw draralor.zjdis.cpbwk("transferType", transferType, "Argument is out of range of valid values.");
            }

            char typeCode = (transferType == FtpTransferType.Ascii) ? 'A' : 'I';
            ufgfn("TYPE " + typeCode);
            kzkxu(2);
            xzwxj = (int)transferType;
        }

        /// <summary>
        /// Switches the transfer mode with MODE S, Z or B. Zlib falls back to Stream unless bit 256
        /// is set in both lwjzz and fsfie, and Block falls back to Stream unless dcpld is utpil. No
        /// command is sent when voshe already holds the resulting mode. Any reply is accepted
        /// without an exception, but voshe changes only on 2xx, so a refused mode keeps the
        /// previous one.
        /// </summary>
        private void snfxq(FtpTransferMode transferMode)
        {
            switch (transferMode)
            {
                case FtpTransferMode.Zlib:
                    if (((long)lwjzz & (long)fsfie & 256) == 0)
                    {
                        transferMode = FtpTransferMode.Stream;
                    }

                    break;
                case FtpTransferMode.Block:
                    if (dcpld != draralor.bdavj.utpil)
                    {
                        transferMode = FtpTransferMode.Stream;
                    }

                    break;
            }

            if (voshe == transferMode)
                return;
            char modeCode;
            switch (transferMode)
            {
                case FtpTransferMode.Stream:
                    modeCode = 'S';
                    break;
                case FtpTransferMode.Zlib:
                    modeCode = 'Z';
                    break;
                case FtpTransferMode.Block:
                    modeCode = 'B';
                    break;
                default:
                    throw draralor.zjdis.cpbwk("transferMode", transferMode, "Argument is out of range of valid values.");
            }

            ufgfn("MODE " + modeCode);
            FtpResponse response = kzkxu(0);
            if (response.Group == 2)
            {
                voshe = transferMode;
            }
        }

        /// <summary>
        /// Announces the coming command with PRET, only while nycel is set. A 2xx reply lets the
        /// transfer go on. A 5xx reply clears nycel so later transfers skip PRET, but this call
        /// still throws. Every other reply also throws.
        /// </summary>
        private void siwqf(string command)
        {
            if (nycel)
            {
                ufgfn("PRET " + command);
                FtpResponse response = kzkxu(0);
                if (response.Group == 2)
                {
                    return;
                }
                else if (response.Group == 5)
                {
                    nycel = false;
                }

                throw new FtpException(response);
            }

        }

        /// <summary>
        /// Sends the active-mode data channel command for the local endpoint. A non-IP endpoint
        /// throws OperationFailure. When nwcfk is set to an address other than IPAddress.None, that
        /// address replaces the local one and the port is kept. Whether the extended form is built
        /// depends on ForceExtendedDataChannelCommand. A 2xx reply is required.
        /// </summary>
        private void quqek(System.Net.EndPoint endPoint)
        {
            System.Net.IPEndPoint ipEndPoint = endPoint as System.Net.IPEndPoint;
            if (ipEndPoint == null)
            {
                throw new FtpException("Unable to transfer data because the FTP control channel is running over a non-TCP socket.", FtpExceptionStatus.OperationFailure);
            }

            if (nwcfk != IPAddress.None)
            {
                ipEndPoint = new System.Net.IPEndPoint(nwcfk, ipEndPoint.Port);
            }

            string command = draralor.oqkor.jwign(ipEndPoint, szaru.ForceExtendedDataChannelCommand);
            ufgfn(command);
            kzkxu(2);

        }

        private static bool jmifs(System.Net.IPAddress address)
        {
            switch (address.AddressFamily)
            {
                case System.Net.Sockets.AddressFamily.InterNetwork:
                    // IPv4
                    break;
                default:
                    return false;
            }

            byte[] bytes = address.GetAddressBytes();
            if (bytes.Length != 4)
            {
                return false;
            }

            if (System.BitConverter.IsLittleEndian)
            {
                System.Array.Reverse(bytes, 0, bytes.Length);
            }

            uint value = System.BitConverter.ToUInt32(bytes, 0);
            if ((value & 0xff000000) == 0xa000000)
            {
                // 10.0.0.0/8
                return true;
            }

            if ((value & 0xfff00000) == 0xac100000)
            {
                // 172.16.0.0/12
                return true;
            }

            if ((value & 0xffff0000) == 0xc0a80000)
            {
                // 192.168.0.0/16
                return true;
            }

            if ((value & 0xff000000) == 0x7f000000)
            {
                // 127.0.0.0/8
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the passive-mode command. EPSV is used when forced by settings, when bit 2048 is
        /// set in both lwjzz and fsfie, or when the control connection uses a non-IPv4 address;
        /// PASV is used otherwise. controlEndPoint is null when the control connection's endpoint
        /// is not an IPEndPoint, and in that case the choice rests only on the first two
        /// conditions.
        /// </summary>
        private string bcsls(out System.Net.IPEndPoint controlEndPoint, out bool extended)
        {
            controlEndPoint = iqzxq.xbvuq as System.Net.IPEndPoint;
            if (szaru.ForceExtendedDataChannelCommand || ((long)lwjzz & (long)fsfie & 2048) != 0)
            {
                extended = true;
                return "EPSV";

            }

            if (controlEndPoint != null)
            {
                System.Net.IPAddress address = controlEndPoint.Address;
                if (address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    // IPv6
                    extended = true;
                    return "EPSV";
                }
            }

            extended = false;
            return "PASV";
        }

        private System.Net.IPEndPoint zyaht()
        {
            System.Net.IPEndPoint controlEndPoint;
            bool extended;
            string command = bcsls(out controlEndPoint, out extended);
            ufgfn(command);
            FtpResponse response = kzkxu(2);
            // When dcpld is psrpd, a second reply may follow the passive reply. If cvkly reports
            // one within the given wait, the state is forced back to Reading and that reply must
            // also be 2xx.
            if (dcpld == draralor.bdavj.psrpd)
            {
                if (iqzxq.cvkly(500000))
                {
                    afdft = FtpState.Reading;
                    kzkxu(2);
                }
            }

            bool ignoreAddress = szaru.IgnorePassiveModeAddress;
            System.Net.IPEndPoint endPoint = draralor.oqkor.yqbnp(controlEndPoint, command, response.Raw);
            if (controlEndPoint == null)
            {
                if (ignoreAddress)
                {
                    switch (vvxrk.ProxyType)
                    {
                        case FtpProxyType.None:
                        case FtpProxyType.Socks4:
                        case FtpProxyType.Socks4a:
                        case FtpProxyType.Socks5:
                        case FtpProxyType.HttpConnect:
                            labne(LogLevel.Info, "Info", "Using server name '{0}' instead of received address {1}.", new object[] { ServerName, endPoint.Address });
                            endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.None, endPoint.Port);
                            break;
                    }
                }

                return endPoint;
            }

            // A non-IPv4 control connection always gets the parsed endpoint, with no address
            // rewriting.
            if (controlEndPoint.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                // ignore IPv6
                return endPoint;
            }

            if (draralor.kifgr.aucbp(endPoint.Address.GetAddressBytes(), System.Net.IPAddress.Any.GetAddressBytes()))
            {
                // 0.0.0.0
                return new System.Net.IPEndPoint(System.Net.IPAddress.None, endPoint.Port);
            }

            if (ignoreAddress == false)
            {
                if (szaru.DisableInvalidPassiveModeAddressWorkaround == false)
                {
                    ignoreAddress = (jmifs(controlEndPoint.Address) == false) && jmifs(endPoint.Address);
                }
            }

            if (!ignoreAddress)
            {
                return endPoint;
            }

            if (!controlEndPoint.Address.Equals(endPoint.Address))
            {
                labne(LogLevel.Info, "Info", "Using server address {0} instead of received address {1}.", new object[] { controlEndPoint.Address, endPoint.Address });
            }

            return new System.Net.IPEndPoint(controlEndPoint.Address, endPoint.Port);
        }

        /// <summary>
        /// Brings data channel protection to the requested level with PBSZ 0 followed by PROT P or
        /// PROT C. Nothing is sent when uzkea already holds that level. A non-2xx PBSZ reply is
        /// tolerated when ezkzf is set or in implicit TLS mode. In implicit mode the new level is
        /// recorded whatever the PROT reply is; otherwise a non-2xx PROT reply throws and uzkea
        /// keeps its old value.
        /// </summary>
        private void ewank(bool protect)
        {
            draralor.gfant protection = protect ? draralor.gfant.kvmyv : draralor.gfant.hspeg;
            if (protection != uzkea)
            {
                ufgfn("PBSZ 0");
                FtpResponse response = kzkxu(0);
                if (ezkzf == false && gpdef != SslMode.Implicit && response.Group != 2)
                {
                    throw new FtpException(response);
                }

                if (protect)
                {
                    ufgfn("PROT P");
                }

                else
                {
                    ufgfn("PROT C");
                }

                response = kzkxu(0);
                if (gpdef == SslMode.Implicit)
                {
                    uzkea = protection;
                }
                else if (response.Group == 2)
                {
                    uzkea = protection;
                }
                else
                {
                    throw new FtpException(response);
                }
            }
        }

        /// <summary>
        /// Sets the restart offset before a transfer command. APPE never gets a REST. Negative
        /// positions count as 0. REST is skipped only when both the requested position and the last
        /// sent one in chnwf are 0. REST needs a 3xx reply, and chnwf is updated only after that
        /// reply arrives.
        /// </summary>
        private void sfwhg(string command, long position)
        {
            bool isAppend = command.StartsWith("APPE", System.StringComparison.Ordinal);
            if (!isAppend)
            {
                if (position < 0)
                {
                    position = 0;
                }

                if (chnwf != position || position != 0)
                {
                    ufgfn("REST " + position);
                    kzkxu(3);
                    chnwf = position;
                }

            }

        }

        /// <summary>
        /// Sends the abort through iqzxq.joagy and logs ABOR. The flag passed is true only when
        /// signals are not disabled in settings, a proxy is in use, and dcpld is not nxoka.
        /// </summary>
        private void nioaf()
        {
            bool sendSignals = true;
            if (szaru.DoNotSendSignals)
            {
                sendSignals = false;
            }
            else if (vvxrk.ProxyType == FtpProxyType.None)
            {
                sendSignals = false;
            }
            else if (dcpld == draralor.bdavj.nxoka)
            {
                sendSignals = false;
            }

            iqzxq.joagy(sendSignals);
            fypad("ABOR");
        }

        #endregion
        #region Internal methods

        /// <summary>
        /// Runs the abort exchange for a running transfer, reporting failures with the transfer
        /// position. After ABOR, a non-4xx reply, other than 550 when dcpld is utpil, means the
        /// server ignored the abort; a timeout or an OperationAborted error means no reply came. In
        /// either case transfer.gxirs is told glrob and another reply is read. An ignored abort
        /// then returns, as it does when DoNotSendAbort is set. Otherwise a final 2xx is expected;
        /// some listed error replies also count as success. The finally block always resets the
        /// transfer state and closes the data channel when closeDataChannel stays true.
        /// </summary>
        internal void pjgnl(draralor.wpcrk transfer, long position, bool closeDataChannel)
        {
            if (afdft == FtpState.Disposed)
            {
                // already aborted
                return;
            }

            betvz(LogLevel.Info, "Info", "Aborting download.");
            try
            {
                // Set at the start so Abort logs 'Already aborting' instead of starting a second
                // abort while this one runs; it is cleared again in the finally block.
                smrre = true;
                FtpResponse response = null;
                FtpException error = null;
                bool timedOut = false;
                bool abortIgnored = false;
                if (szaru.DoNotSendAbort == false)
                {
                    nioaf();
                    try
                    {
                        xnsoo = System.Environment.TickCount;
                        response = kzkxu(0);
                        if (response.Group != 4)
                        {
                            if (response.Code != 550 || dcpld != draralor.bdavj.utpil)
                            {
                                abortIgnored = true;
                                suxxb(FtpState.Reading);
                            }
                        }
                    }

                    catch (FtpException ftpException)
                    {
                        response = null;
                        error = ftpException;
                    }

                    // Only a timeout or an OperationAborted error lets the exchange go on; any
                    // other read error ends it at once.
                    if (error != null)
                    {
                        if (error.Status != FtpExceptionStatus.Timeout && error.Status != FtpExceptionStatus.OperationAborted)
                        {
                            throw new FtpException(error.Message, error, error.Status, position);
                        }

                        timedOut = true;
                    }
                }
                else
                {
                    abortIgnored = true;
                }

                if (timedOut || abortIgnored)
                {
                    betvz(LogLevel.Debug, "Info", "Abort failed or ignored.");
                    transfer.gxirs(draralor.qptlm.glrob);
                    try
                    {
                        xnsoo = System.Environment.TickCount;
                        response = kzkxu(0);
                    }

                    catch (FtpException readError)
                    {
                        if (readError.Status != FtpExceptionStatus.Timeout && readError.Status != FtpExceptionStatus.OperationAborted)
                        {
                            throw new FtpException(readError.Message, readError, readError.Status, position);
                        }

                        response = null;
                    }

                    if (abortIgnored)
                    {
                        return;
                    }
                }

                // A 426 reply gets extra handling for some dcpld values. For ghmll, one more reply
                // is read directly and anything other than 426 throws. For wqfkf with the text
                // "ABORT", the transfer keeps its data channel and the session waits in Reading
                // for a further reply, which is read after this method returns.
                if (response != null && response.Code == 426)
                {
                    switch (dcpld)
                    {
                        case draralor.bdavj.ghmll:
                            response = iqzxq.jiifq();
                            if (response != null && response.Code != 426)
                            {
                                throw new FtpException(response);
                            }

                            // ignore
                            return;
                        case draralor.bdavj.wqfkf:
                            if (response.Description == "ABORT")
                            {
                                betvz(LogLevel.Debug, "Info", "Abort accepted. Additional response expected.");
                                transfer.hskdc();
                                // additional response expected
                                closeDataChannel = false;
                                suxxb(FtpState.Reading);
                                return;
                            }

                            break;
                    }
                }

                // The final reply is read with the state forced to Reading, since the earlier
                // reads may have left it Ready.
                error = null;
                suxxb(FtpState.Reading);
                try
                {
                    xnsoo = System.Environment.TickCount;
                    kzkxu(2);
                }

                catch (FtpException readError)
                {
                    error = readError;
                }

                if (error != null)
                {
                    // These protocol errors count as a finished abort: 500 mentioning BOR, 550
                    // about the lost network name, and 426 when the reply before it was 2xx. Any
                    // other protocol error is rethrown with the position.
                    if (error.Status == FtpExceptionStatus.ProtocolError)
                    {
                        switch (error.Response.Code)
                        {
                            case 500:
                                if (error.Response.Description.IndexOf("BOR", System.StringComparison.Ordinal) >= 0)
                                {
                                    return;
                                }

                                break;
                            case 550:
                                if (error.Response.Description.IndexOf("network name is no longer available", System.StringComparison.Ordinal) >= 0)
                                {
                                    return;
                                }

                                break;
                            case 426:
                                if (response != null && response.Group == 2)
                                {
                                    return;
                                }

                                break;
                        }

                        throw new FtpException(error.Message, error, error.Status, position);
                    }
                    else if (error.Status != FtpExceptionStatus.Timeout && error.Status != FtpExceptionStatus.OperationAborted)
                        throw new FtpException(error.Message, error, error.Status, position);

                    // After a timeout, any reply already held by iqzxq.hqeig is checked; group 0
                    // or 2 is accepted, the connection is resynchronised through jsxtl and the
                    // session becomes Ready.
                    if (iqzxq == null)
                    {
                        throw new FtpException(error.Message, error, error.Status, position);
                    }

                    response = iqzxq.hqeig();
                    if (response.Group != 0 && response.Group != 2)
                    {
                        throw new FtpException(error.Message, error, error.Status, position);
                    }

                    iqzxq.jsxtl();
                    suxxb(FtpState.Ready);
                }

                return;
            }

            finally
            {
                try
                {
                    // The block-mode field jqafv is kept in Block mode and cleared in every other
                    // mode.
                    if (voshe != FtpTransferMode.Block)
                    {
                        jqafv = null;
                    }

                    zasic = null;
                    smrre = false;
                    gvvee(FtpTransferState.None, -1, null, null);
                }

                finally
                {
                    // The nested finally ensures lxfrd still runs when resetting the transfer
                    // state throws.
                    if (closeDataChannel)
                    {
                        lxfrd();
                    }
                }
            }
        }
        #endregion
    }
}
