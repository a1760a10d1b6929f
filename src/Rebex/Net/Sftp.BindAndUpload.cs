/*
 * Binds an Sftp object to a transport and moves file data over it. Three entry paths prepare the
 * session. rknvr runs GSSAPI authentication on an existing connection, dnzee adopts an
 * authenticated SshSession, and xovjb adopts an ISocket. Each first checks the session state under
 * sessionLock, then builds the protocol object hmrxj and calls ljedt with SftpState.Ready. Uploads
 * start in uumjl (local file) or bumss (stream), go through argument checks, and reach yynyq,
 * which opens a remote handle and sends buffers as pipelined write requests. Downloads start in
 * uqwkm or mjerh and hand the stream to xydkw.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using draralor;

namespace Rebex.Net
{
    /// <summary>
    /// Provides access files on an SSH2 SFTP server.
    /// </summary>
    public partial class Sftp
        : Rebex.Net.NetworkSession, Rebex.Net.IFtp
    {
        /// <summary>
        /// Does GSSAPI authentication on an already connected session, then opens the SFTP channel.
        /// Under sessionLock it requires that the object is not disposed, that ftkyz is false and
        /// bkhlv is set, that neither rcsps nor adtxh exists yet, and that no other initialization
        /// is running.
        /// </summary>
        private void rknvr(Rebex.Net.SshGssApiCredentials credentials, OperationState context)
        {
            lock (sessionLock) {
                if (aghqa == SftpState.Disposed)
                    throw new System.ObjectDisposedException(eqazo);

                if ((ftkyz) || (bkhlv == null))
                    throw new System.InvalidOperationException("Not connected to the server.");

                if ((rcsps != null) || (adtxh != null))
                    throw new System.InvalidOperationException("Already authenticated to the server.");

                if (yoyly)
                    throw new System.InvalidOperationException("Already initializing a session.");

                // Setting yoyly inside the lock makes a concurrent second call fail with "Already
                // initializing". The finally block clears it whether the call succeeds or fails.
                yoyly = true;
            }

            try {
                // The caller's credentials are cloned first, so filling in TargetName from
                // ServerName below never changes the object the caller passed in.
                credentials = credentials.Clone();
                if (credentials.TargetName == null) {
                    if (ServerName == null)
                        throw new System.InvalidOperationException("Target host name needs to be specified for GSSAPI authentication.");

                    credentials.TargetName = ServerName;
                }

                // Options from ytitm are copied to bkhlv before authenticating, so the
                // authentication step uses them.
                bkhlv.Options = ytitm.dnpyv();
                // When bkhlv is a ccz, the internal hstpx overload is used so the OperationState
                // reaches authentication. Otherwise the public Authenticate is called without it.
                var wpboxInternal = bkhlv as ccz;
                if (wpboxInternal is null)
                    bkhlv.Authenticate(credentials);
                else
                    wpboxInternal.hstpx(credentials, context);
                // The user name is taken from bkhlv only after authentication has succeeded.
                base.UserName = bkhlv.UserName;

                // open SFTP subsystem on new channel
                ztuee(context);

                // The state becomes Ready only after the channel and protocol setup in ztuee have
                // finished. Any exception there skips this call.
                ljedt(SftpState.Ready, context);
                return;
            }
            catch (System.Net.Sockets.SocketException ex) {
                throw ijwlk(ex, context);
            }
            catch (SshException ex) {
                // A locally raised SshException with protocol code "13" becomes an SftpException
                // with OperationFailure status and the message from lcxcc. All other SshExceptions
                // are converted by rsgvi.
                if (!(bool)ex.Data["SshRemote"] && ex.ProtocolCode == "13")
                    throw new SftpException(ex.lcxcc(), ex, SftpExceptionStatus.OperationFailure);

                throw rsgvi(ex, context);
            }
            catch (System.Exception wkgcq) {
                donoc(context, false);
                hfxze(wkgcq);
                throw;
            }
            finally {
                // The flag is reset under the same lock that set it, so the state checks above
                // always see a consistent value.
                lock (sessionLock)
                    yoyly = false;
            }
        }

        /// <summary>
        /// Opens a session channel, starts the SFTP subsystem or a custom command on it, and wraps
        /// the channel in pxunt. It then creates the protocol object oqkzr and runs trpep with a
        /// server-type hint chosen from exjhx, storing the detected type. It finishes with qijae.
        /// Both the GSSAPI path and the SshSession bind path depend on this sequence.
        /// </summary>
        private void ztuee(OperationState context)
        {
            // open subsystem / command on a new channel
            var bufferSize = ytitm.UseLargeBuffers ? 2 * 1024 * 1024 : 131072;

            // rcsps is assigned before the subsystem request. It is the field that later "Already
            // authenticated" and "Already connected" checks test.
            rcsps = bkhlv.OpenChannel(SshChannelType.Session, bufferSize);
            try {
                var cmd = ytitm.CustomCommand;
                // A null or empty CustomCommand requests the "sftp" subsystem. Otherwise the
                // command text is run with RequestExec.
                if (string.IsNullOrEmpty(cmd))
                    rcsps.RequestSubsystem("sftp");
                else
                    rcsps.RequestExec(cmd);
            } catch (SshException ex) {
                // Only OperationFailure is turned into an SftpException with a fixed message. Any
                // other SshException status is rethrown unchanged.
                if (ex.Status == SshExceptionStatus.OperationFailure)
                    throw new SftpException("SFTP subsystem request has failed.", SftpExceptionStatus.OperationFailure);
                throw;
            }

            // The channel wrapper receives khhmg and pazok from this object before the protocol
            // object is created on top of it.
            wpbox = new draralor.pxunt(rcsps);
            wpbox.pbtqb = this.khhmg;
            wpbox.lbshn = this.pazok;

            // initialize SFTP subsystem
            hmrxj = new draralor.oqkzr(this, this.tfmst, this.exjhx);
            hmrxj.wvfvk = bjvwg;

            SftpServerType serverType;
            // The nine aursy values listed here give a Windows hint to trpep. Any other value
            // gives Unknown.
            switch (exjhx) {
                case draralor.aursy.wkffy:
                case draralor.aursy.ejqkq:
                case draralor.aursy.zkzhf:
                case draralor.aursy.asttb:
                case draralor.aursy.imlhe:
                case draralor.aursy.cfsoj:
                case draralor.aursy.jicqt:
                case draralor.aursy.mzrdq:
                case draralor.aursy.nzecc:
                    serverType = SftpServerType.Windows;
                    break;
                default:
                    serverType = SftpServerType.Unknown;
                    break;
            }

            // initialize protocol and get server type
            var wpboxResult = this.hmrxj.trpep(this.wpbox, serverType, context);
            // A server type already stored in wlcwk is kept. Only Unknown is replaced by the type
            // that trpep returned.
            if (this.wlcwk == SftpServerType.Unknown)
                this.wlcwk = wpboxResult;

            qijae(context);
        }

        /// <summary>
        /// Binds <see cref="Sftp"/> to an existing <see cref="Rebex.Net.SshSession"/>.
        /// After a successful call, <see cref="Sftp"/> and <b>SshSession</b> share their connections.
        /// </summary>
        /// <param name="session">Connection to be used by Sftp.</param>
        [Rebex.Utils.AsyncMethod]
        public void Bind(Rebex.Net.SshSession session)
        {
            // Bind rejects a null session and a session that is not yet authenticated before any
            // state of this object is touched.
            if (session == null)
                throw new System.ArgumentNullException(nameof(session));
            if (!session.IsAuthenticated)
                throw new System.InvalidOperationException("Not authenticated to the server.");

            // bbcau runs before the bind itself. The bind is then done with a null OperationState.
            bbcau();

            dnzee(session, null);
        }

        /// <summary>
        /// Adopts the given session as bkhlv and opens the SFTP channel on it. Unlike rknvr, it
        /// refuses the call when nkdno is already set and when any connection or channel exists.
        /// </summary>
        private void dnzee(Rebex.Net.SshSession session, OperationState context)
        {
            lock (sessionLock) {
                if (aghqa == SftpState.Disposed)
                    throw new System.ObjectDisposedException(eqazo);

                if (nkdno || (ftkyz) || (rcsps != null) || (adtxh != null))
                    throw new System.InvalidOperationException("Already connected to the server.");

                if (yoyly)
                    throw new System.InvalidOperationException("Already initializing a session.");

                yoyly = true;
            }

            try {
                // The session is adopted before the channel is opened. iimug is set to false and
                // nkdno to true, and the server name, port and user name are copied from the
                // session.
                bkhlv = session;
                iimug = false;
                nkdno = true;
                ServerName = session.ServerName;
                ServerPort = session.ServerPort;
                UserName = session.UserName;

                // okboq runs after the session values are copied and before ztuee opens the
                // channel.
                okboq();

                // open SFTP subsystem on new channel
                ztuee(context);

                ljedt(SftpState.Ready, context);
                return;
            }
            catch (System.Net.Sockets.SocketException ex) {
                throw ijwlk(ex, context);
            }
            catch (SshException ex) {
                // Here every SshException goes through rsgvi. There is no special case for
                // protocol code "13" as in rknvr.
                throw rsgvi(ex, context);
            }
            catch (System.Exception wkgcq) {
                donoc(context, false);
                hfxze(wkgcq);
                throw;
            }
            finally {
                lock (sessionLock)
                    yoyly = false;
            }
        }

        /// <summary>
        /// Binds <see cref="Sftp"/> to an existing custom <see cref="ISocket"/>'s connection.
        /// </summary>
        /// <param name="socket">Connection to be used by Sftp.</param>
        public void Bind(Rebex.Net.ISocket socket)
        {
            // bbcau runs first, then the socket is bound with a null OperationState.
            bbcau();

            xovjb(socket, null);
        }

        /// <summary>
        /// Runs the SFTP protocol directly over an ISocket, with no SSH channel. The whole setup
        /// runs while holding sessionLock and does not use the yoyly flag. ljedt is called only
        /// after the lock has been released.
        /// </summary>
        private void xovjb(ISocket socket, OperationState context)
        {
            lock (sessionLock) {
                if (aghqa == SftpState.Disposed)
                    throw new System.ObjectDisposedException(eqazo);

                // Only nkdno and ftkyz are checked here. An existing rcsps or adtxh does not block
                // this path.
                if (nkdno || ftkyz)
                    throw new System.InvalidOperationException("Already connected to the server.");

                try {
                    adtxh = socket;
                    nkdno = true;

                    // initialize SFTP subsystem
                    hmrxj = new draralor.oqkzr(this, this.tfmst, draralor.aursy.nfauk);
                    hmrxj.wvfvk = bjvwg;
                    // The protocol object is built with aursy.nfauk and initialized through ixmgx
                    // on the socket instead of trpep on a channel.
                    var wpboxResult = hmrxj.ixmgx(this.adtxh, context);

                    // if not already given in constructor
                    if (this.wlcwk == SftpServerType.Unknown)
                        this.wlcwk = wpboxResult;

                    qijae(context);
                }
                catch (System.Net.Sockets.SocketException ex) {
                    throw ijwlk(ex, context);
                }
                catch (System.Exception wkgcq) {
                    donoc(context, false);
                    hfxze(wkgcq);
                    throw;
                }
            }

            // The state becomes Ready outside the lock, and only when no exception escaped the
            // setup block.
            ljedt(SftpState.Ready, context);
        }

        /// <summary>
        /// Uploads a local file. localOffset and remoteOffset must be zero or more. length may be
        /// -1 for "until end of file", and any value below -1 is rejected. The upload then
        /// continues in vaeii with a null context.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        private long uumjl(draralor.stgmo openFlags, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc transferInfo)
        {
            kdqsk(localPath);

            if (localOffset < 0)
                throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");

            zxvug(remotePath);

            if (remoteOffset < 0)
                throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");

            if (length < -1)
                throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");

            return vaeii(openFlags, null, remotePath, localPath, remoteOffset, localOffset, length, transferInfo);
        }

        /// <summary>
        /// Opens the local file for reading, seeks to localOffset, and uploads from there through
        /// yynyq. When RestoreDateTime is nonzero it then copies the local creation and
        /// modification times to the remote file. The returned count is the value yynyq reported.
        /// </summary>
        internal long vaeii(draralor.stgmo openFlags, OperationState context, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc transferInfo)
        {
            FileStream fileStream = null;
            try {
                try {
                    // open input file
                    fileStream = draralor.yqtvm.deesm(localPath, FileMode.Open, FileAccess.Read, FileShare.Read, ctbmc);

                    // seek to LocalOffset
                    if (localOffset > 0)
                        fileStream.Seek(localOffset, SeekOrigin.Begin);

                } catch (System.Exception wkgcq) {
                    // Failures while opening or seeking the local file are passed to hfxze and
                    // rethrown before any remote operation starts.
                    hfxze(wkgcq);
                    throw;
                }

                long totalWrittenOut = yynyq(openFlags, context, remotePath, fileStream, remoteOffset, length, transferInfo);
                // Setting the reference to null after closing keeps the finally block from closing
                // the stream a second time.
                fileStream.Close();
                fileStream = null;

                // restore file date & time
                if (ytitm.RestoreDateTime != 0) {
                    // get info from stream item
                    var localItem = transferInfo.Item as Rebex.IO.LocalItem;
                    // get info from file
                    if (localItem == null) {
                        // When transferInfo.Item is not a LocalItem, the times are read from the
                        // local path instead.
                        localItem = new Rebex.IO.LocalItem(localPath);
                    }

                    var attributes = new SftpAttributes();

                    if (localItem.CreationTime != null)
                        attributes.Created = localItem.CreationTime.Value;
                    if (localItem.LastWriteTime != null)
                        attributes.Modified = localItem.LastWriteTime.Value;

                    // zrsqg is called only when ddccd is nonzero.
                    if (attributes.ddccd != 0)
                        zrsqg(remotePath, attributes, context);
                }

                return totalWrittenOut;
            } finally {
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        /// <summary>
        /// Uploads from a caller-supplied stream, starting at its current position. Validation
        /// matches uumjl except that there is no local offset. The stream is not opened or closed
        /// here.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        private long bumss(draralor.stgmo openFlags, string remotePath, System.IO.Stream sourceStream, long remoteOffset, long length, draralor.iifoc transferInfo)
        {
            zxvug(remotePath);

            if (sourceStream == null)
                throw new System.ArgumentNullException(nameof(sourceStream), "Stream cannot be null.");

            if (remoteOffset < 0)
                throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");

            if (length < -1)
                throw draralor.zjdis.cpbwk("length", length, "Argument is out of range of valid values.");

            return yynyq(openFlags, null, remotePath, sourceStream, remoteOffset, length, transferInfo);
        }

        /// <summary>
        /// Core upload loop. It canonicalizes the path, opens a remote handle, and then reads
        /// buffers from sourceStream. With Ascii transfers to a Unix server it converts CR LF to
        /// LF. Each buffer is sent with hpzls at remoteOffset, and at most queueLength write
        /// requests are left unacknowledged. Every pending status is collected and the handle is
        /// closed before returning the number of bytes sent.
        /// </summary>
        private long yynyq(draralor.stgmo openFlags, OperationState context, string remotePath, System.IO.Stream sourceStream, long remoteOffset, long length, draralor.iifoc transferInfo)
        {
            // critical becomes true only after the final progress report. The outer finally uses
            // it to decide whether to raise FileTransferred.
            bool critical = false;

            // localOffset counts bytes passed to hpzls in this call, after CR removal. It limits
            // reads against length, is stored in abort exceptions, and is the return value.
            var localOffset = 0L;

            try {
                var restoreCriticalException = false;
                draralor.oqkzr pwidd;

                #region Init

                // start operation in queue
                lock (sessionLock) {
                    // uzjzu runs and hmrxj is read while holding the lock. The rest of the method
                    // then uses this pwidd snapshot.
                    uzjzu();
                    pwidd = this.hmrxj;

                    // create context if not given
                    if (context == null) {
                        // A context created here is added to runningOperations.
                        // restoreCriticalException marks it so the inner finally removes it again.
                        // A context passed in by the caller is never added or removed here.
                        restoreCriticalException = true;
                        context = new OperationState(null);
                        runningOperations.Add(context);
                    }

                    // The canonical path replaces remotePath for the rest of the method and is
                    // also stored in transferInfo.ltboq.
                    remotePath = szdrj(remotePath); // canonicalize the remote file path
                    transferInfo.ltboq = remotePath;
                }

                // determine length to write
                long requestedLength;
                // The expected size is the bytes left in the stream, except when rwnvj is true and
                // the stream cannot seek or DisableProgressPercentage is set; then length is used.
                // A nonnegative length then caps it. For example, a 10000-byte stream at position
                // 2000 with length 5000 gives min(8000, 5000) = 5000.
                if (!transferInfo.rwnvj)
                    requestedLength = sourceStream.Length - sourceStream.Position;
                else if (sourceStream.CanSeek && !ytitm.DisableProgressPercentage)
                    requestedLength = sourceStream.Length - sourceStream.Position;
                else
                    requestedLength = length;

                if (length >= 0)
                    requestedLength = System.Math.Min(requestedLength, length);

                // raise start event
                transferInfo.dozuj = requestedLength;
                // The FileTransferring event and the hkyty and fbjto fields are set only when
                // rwnvj is true. The FileTransferred block at the end follows the same rule.
                if (transferInfo.rwnvj) {
                    transferInfo.hkyty = requestedLength;
                    transferInfo.fbjto = context.TransferId;

                    ngmoe(Rebex.IO.TransferProgressState.FileTransferring, transferInfo, context);
                }

                // open remote file
                openFlags |= draralor.stgmo.tsoeh;
                draralor.rbkfw remoteHandle = null;
                // The handle is first opened without nkfhg, with false as the third argument. This
                // happens when aarpy is clear and remoteOffset is positive, or when exjhx is
                // wkffy. If that returns null, or was not tried, the open is repeated with nkfhg
                // added and true.
                if ((((openFlags & draralor.stgmo.aarpy) == 0) && (remoteOffset > 0)) || (this.exjhx == draralor.aursy.wkffy)) {
                    remoteHandle = pwidd.ljmdm(remotePath, openFlags, false, context);
                }

                if (remoteHandle == null) {
                    openFlags |= draralor.stgmo.nkfhg;
                    remoteHandle = pwidd.ljmdm(remotePath, openFlags, true, context);
                }
                #endregion

                // init request queue
                int queueLength;
                // A queueLength of 0 means the status of each write is awaited right after it is
                // sent, because the queue count exceeds 0 after every enqueue.
                if (!ytitm.DisableTransferQueue) {
                    queueLength = ytitm.UploadQueueLength;
                }
                else {
                    queueLength = 0;
                    betvz(LogLevel.Debug, "Info", "Request queuing disabled.");
                }

                // init other variables
                var writeRequestIds = new Queue();

                // totalWrittenOut, lastUpdate and givenOffset are passed by reference to every
                // cnimu call, which updates them across calls.
                long totalWrittenOut = 0;
                int lastUpdate = System.Environment.TickCount;
                long givenOffset = 0;
                // The write size is 4096 bytes with UseSmallPackets, and UploadBufferSize
                // otherwise.
                int writeSize;
                // determine buffer size
                if (ytitm.UseSmallPackets)
                    writeSize = 4096;
                else
                    writeSize = ytitm.UploadBufferSize;

                #region While there is any data to be transferred
                try {
                    // report transfer initialized
                    cnimu(SftpTransferState.Uploading, false, 0L, transferInfo, ref givenOffset, ref totalWrittenOut, ref lastUpdate, context);

                    // initialize checksumming object
                    Rebex.Security.Cryptography.IHashTransform transform;
                    // With LogChecksums, a SHA-1 transform takes in every byte sent, and the hash
                    // is logged when the upload finishes.
                    if (ytitm.LogChecksums)
                        transform = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.SHA1).CreateTransform();
                    else
                        transform = null;

                    // read data from source
                    byte[] inputBuffer = new byte[writeSize + 1]; // extra byte for \r translation
                    // feedLastByte is true when the previous buffer ended in CR during ASCII
                    // translation. That CR was held back and is sent as byte 0 of the next buffer.
                    bool feedLastByte = false;
                    while (true) {
                        // end on abort request
                        lock (sessionLock) {
                            // The abort flag is checked under the lock before each buffer. The
                            // exception carries localOffset, the number of bytes sent so far.
                            if (context.sclaa) {
                                betvz(LogLevel.Debug, "Info", "Aborting operation.");
                                throw new SftpException("The operation was aborted.", null, SftpExceptionStatus.OperationAborted, localOffset);
                            }
                        }

                        int size = writeSize;

                        // A pazok value from 1 to 1023 limits each chunk to pazok * 256 bytes. For
                        // example, pazok 8 gives chunks of at most 2048 bytes. 0 or 1024 and above
                        // leaves writeSize in effect.
                        if ((pazok > 0) && (pazok < 1024))
                            size = System.Math.Min(size, pazok * 256);

                        int read = size;

                        // When length is nonnegative, the read is capped at the bytes still
                        // allowed. Once the cap is reached, read is zero or less, the stream is
                        // not read, and the loop ends.
                        if (!feedLastByte) {
                            // read data to send
                            if (length >= 0)
                                read = (int)System.Math.Min(length - localOffset, read);

                            if (read > 0)
                                read = sourceStream.Read(inputBuffer, 0, read);
                        }
                        else { // send the held-back '\r' followed by the next data
                            // The held-back CR is placed at index 0, and up to read - 1 new bytes
                            // are read after it. The buffer has one spare byte beyond writeSize,
                            // so this fits.
                            feedLastByte = false;
                            if (length >= 0)
                                read = (int)System.Math.Min(length - localOffset, read);

                            inputBuffer[0] = 13;

                            if (read > 1)
                                read = 1 + sourceStream.Read(inputBuffer, 1, read - 1);

                            // If nothing followed the held-back CR, either because the stream
                            // ended or because length allowed only this byte, the CR is sent
                            // alone. Both offsets advance by 1, and read is set to 0 so the loop
                            // takes its finishing branch.
                            if (read <= 1) {
                                // send the held-back '\r' alone
                                var feedActiveRequestId = pwidd.hpzls(remoteHandle, remoteOffset, inputBuffer, 0, 1, context);

                                writeRequestIds.Enqueue(feedActiveRequestId);
                                if (transform != null)
                                    transform.Process(inputBuffer, 0, read);

                                localOffset++;
                                remoteOffset++;

                                cnimu(SftpTransferState.Uploading, false, localOffset, transferInfo, ref givenOffset, ref totalWrittenOut, ref lastUpdate, context);

                                read = 0;
                            }
                        }


                        // if data exists
                        if (read > 0) {
                            // add translation
                            if ((iynjo == SftpTransferType.Ascii) &&
                                (wlcwk == SftpServerType.Unix)) {
                                // remove \r from \r\n
                                for (var i = 1; i < read; i++) {
                                    // Each LF that follows a CR is moved left over the CR together
                                    // with the rest of the buffer, and read shrinks by one. For
                                    // example, "a\r\nb" with read 4 becomes "a\nb" with read 3.
                                    if ((inputBuffer[i] == 10) && (inputBuffer[i - 1] == 13)) {
                                        System.Array.Copy(inputBuffer, i, inputBuffer, i - 1, read - i);
                                        read--;
                                    }
                                }

                                // hold back trailing '\r' until the next data is read
                                if (inputBuffer[read - 1] == 13) {
                                    // A trailing CR is held back because its LF may start the next
                                    // read. If the buffer held only that CR, nothing is sent and
                                    // the loop reads again.
                                    feedLastByte = true;
                                    read--;
                                    if (read == 0) // continue to read of terminating byte
                                        continue;
                                }
                            }

                            // send data as packet
                            var writeRequestId = pwidd.hpzls(remoteHandle, remoteOffset, inputBuffer, 0, read, context);

                            // Requests stay queued so their statuses can be collected in order.
                            writeRequestIds.Enqueue(writeRequestId);
                            if (transform != null)
                                transform.Process(inputBuffer, 0, read);

                            // dequeue and read status
                            if (writeRequestIds.Count > queueLength) {
                                writeRequestId = (uint)writeRequestIds.Dequeue();
                                pwidd.unpnw(writeRequestId, context);
                            }
                            // Both offsets advance by the number of bytes actually sent, which
                            // after CR removal can be fewer than were read.
                            localOffset += read;
                            remoteOffset += read;

                            cnimu(SftpTransferState.Uploading, false, localOffset, transferInfo, ref givenOffset, ref totalWrittenOut, ref lastUpdate, context);
                        }
                        else { // read == 0 only when finishing

                            // Reaching this branch means no more data will be sent. The SHA-1 hash
                            // is logged as lowercase hex without separators.
                            if (transform != null) {
                                var sha1 = transform.GetHash();
                                labne(LogLevel.Info, "Info", "SHA-1 checksum of data uploaded to '{0}': {1}", remotePath, BitConverter.ToString(sha1).Replace("-", "").ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }

                            // read finished - check for remaining responses
                            cnimu(SftpTransferState.Uploading, true, localOffset, transferInfo, ref givenOffset, ref totalWrittenOut, ref lastUpdate, context);

                            // upload operation finished
                            critical = true;

                            // With EnableFileSync, argtb is called on the handle through hmrxj
                            // after the final progress report.
                            if (ytitm.EnableFileSync)
                                hmrxj.argtb(remoteHandle, context);

                            // The inner finally still runs after this return and collects any
                            // outstanding write statuses before the handle is closed.
                            return localOffset;
                        }
                    }
                }
                finally {
                    // Only a context created by this method is removed from runningOperations.
                    if (restoreCriticalException) {
                        // Only a context created at the start of this method is removed here.
                        lock (sessionLock)
                            runningOperations.Remove(context);
                    }

                    // wait for all outstanding requests
                    while (writeRequestIds.Count > 0) {
                        // Every outstanding write status is collected, on success, abort or error,
                        // before tfdbl closes the remote handle.
                        var writeRequestId = (uint)writeRequestIds.Dequeue();
                        pwidd.unpnw(writeRequestId, context);
                    }

                    pwidd.tfdbl(remoteHandle, true, context);
                }
                #endregion
            }
            catch (System.Net.Sockets.SocketException ex) {
                // Socket and SSH exceptions are converted by ijwlk and rsgvi. Unlike the session
                // setup paths, other exceptions only go through hfxze, with no call to donoc.
                throw ijwlk(ex, context);
            }
            catch (Rebex.Net.SshException ex) {
                throw rsgvi(ex, context);
            }
            catch (System.Exception wkgcq) {
                hfxze(wkgcq);
                throw;
            }
            finally {
                // raise successfully-transferred event
                if (critical) {
                    // Counters and the transferred event are updated only when rwnvj is true,
                    // matching the start event above.
                    if (transferInfo.rwnvj) {
                        // The counters and the FileTransferred event are updated only after the
                        // final report was reached. jqwjw grows by the bytes sent.
                        transferInfo.nlufs++;
                        transferInfo.lkgar++;
                        transferInfo.jqwjw += localOffset;
                        ngmoe(Rebex.IO.TransferProgressState.FileTransferred, transferInfo, context);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads to a local file. Both offsets must be zero or more. length is not checked here
        /// and goes straight to djewh with a null context.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        private long uqwkm(System.IO.FileMode mode, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc transferInfo)
        {
            // check parameters validity
            zxvug(remotePath);
            kdqsk(localPath);

            if (remoteOffset < 0)
                throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");

            if (localOffset < 0)
                throw draralor.zjdis.cpbwk("localOffset", localOffset, "Argument is out of range of valid values.");


            return djewh(mode, null, remotePath, localPath, remoteOffset, localOffset, length, transferInfo);
        }

        /// <summary>
        /// Opens or creates the local file, downloads into it through xydkw, and closes it. When
        /// RestoreDateTime is nonzero it then applies the remote times to the local file with
        /// qvlds.
        /// </summary>
        internal long djewh(System.IO.FileMode mode, OperationState context, string remotePath, string localPath, long remoteOffset, long localOffset, long length, draralor.iifoc transferInfo)
        {
            lock (sessionLock)
                uzjzu();

            // open local file
            System.IO.FileStream outFile = null;

            // When localOffset is positive, the file is opened with the caller's mode and moved
            // forward by localOffset from the position it has after opening. Otherwise
            // FileMode.Create truncates or creates the file, ignoring mode.
            try {
                try {
                    // open file / seek to position
                    if (localOffset > 0) // open existing file and seek towards the end
                    {
                        outFile = draralor.yqtvm.deesm(localPath, mode, FileAccess.Write, FileShare.Read, ctbmc);
                        outFile.Seek(localOffset, SeekOrigin.Current);
                    }
                    else {
                        outFile = draralor.yqtvm.deesm(localPath, FileMode.Create, FileAccess.Write, FileShare.Read, ctbmc);
                    }

                } catch (System.Exception wkgcq) {
                    hfxze(wkgcq);
                    throw;
                }

                // write content
                long totalWrittenOut = xydkw(context, remotePath, outFile, remoteOffset, length, transferInfo);
                // The file is closed before the times are set, and the reference is cleared so the
                // finally block does not close it again.
                outFile.Close();
                outFile = null;

                // restore file date & time
                if (ytitm.RestoreDateTime != 0) {
                    // get info from source
                    var item = transferInfo.Item;
                    // The remote times are looked up with balva only when transferInfo has no
                    // item, or when its item has none of the three times.
                    if ((item == null) ||
                        ((item.LastWriteTime == null) && (item.LastAccessTime == null) && (item.CreationTime == null))) {
                        item = balva(remotePath, true, true, true, false, context);
                    }

                    // set parameters from source
                    try {
                        // Errors while setting local times go through hfxze and are rethrown, even
                        // though the data was already written.
                        draralor.yqtvm.qvlds(localPath, item, ytitm.RestoreDateTime);
                    } catch (System.Exception wkgcq) {
                        hfxze(wkgcq);
                        throw;
                    }
                }

                return totalWrittenOut;
            } finally {
                if (outFile != null)
                    outFile.Close();
            }
        }

        /// <summary>
        /// Downloads into a caller-supplied stream, which is neither opened nor closed here. The
        /// path, the stream and remoteOffset are checked. length goes to xydkw unchecked, with a
        /// null context.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        private long mjerh(string remotePath, System.IO.Stream outputStream, long remoteOffset, long length, draralor.iifoc transferInfo)
        {
            // check parameters validity
            zxvug(remotePath);

            if (outputStream == null)
                throw new System.ArgumentNullException(nameof(outputStream), "Stream cannot be null.");

            if (remoteOffset < 0)
                throw draralor.zjdis.cpbwk("remoteOffset", remoteOffset, "Argument is out of range of valid values.");

            return xydkw(null, remotePath, outputStream, remoteOffset, length, transferInfo);
        }
    }
}
