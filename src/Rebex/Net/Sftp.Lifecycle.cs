/*
 * Raises the session's events, logs the SFTP messages that are sent and received, resolves remote
 * paths, and handles state changes, teardown and disposal. Each event raiser checks a flag or a
 * handler and then sends its arguments through xxvow or gdfqz along with the caller's
 * OperationState. The On*-style targets call the typed handler first and then the general one.
 * Relative paths are joined with the current directory pzwuk and normalized by sozfu. aghqa is
 * changed only under sessionLock, and Disposed is final. donoc and Dispose tear down the SSH
 * objects and then let vkbcm clear the connection fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

using draralor;

namespace Rebex.Net
{
    public partial class Sftp : NetworkSession, IFtp, IDisposable
    {
        #region fields

        private readonly ArrayList runningOperations = new ArrayList();
        /// <summary>
        /// Guards the aghqa swaps in ljedt and Dispose and the bulk field reset in vkbcm, so a
        /// state change never interleaves with a reset.
        /// </summary>
        private object sessionLock = new object();
        private Encoding tfmst = EncodingTools.Default;
        private int bjvwg = 60000;

        #endregion

        #region events invoking

        /// <summary>
        /// [Sftp.cs] / Raises the TransferProgress event.
        /// </summary>
        ///
        /// <param name="e">Arguments of the event being raised.</param>
        ///
        /// <remarks>
        /// If you handle this event in a derived class, be sure to call <b>base.OnTransferProgress</b>
        /// in your event handler to ensure <see cref="Sftp"/> functionality.
        /// </remarks>
        protected virtual void OnTransferProgress(SftpTransferProgressEventArgs e)
        {
            if (ldxvy != null)
                ldxvy(this, e);
        }

        /// <summary>
        /// Calls lrzjv only when it is non-null. cxgwd checks it too before it builds the
        /// arguments.
        /// </summary>
        internal virtual void edpwd(SftpBatchTransferProblemDetectedEventArgs e)
        {
            if (lrzjv != null)
            {
                lrzjv(this, e);
            }
        }

        internal virtual void eovzf(SftpBatchTransferProgressEventArgs e)
        {
            // This raiser is gated by the qxrhk flag instead of a null test, so ggjzy is called
            // whenever qxrhk is true.
            if (qxrhk)
            {
                ggjzy(this, e);
            }
        }

        internal virtual void cotyr(SftpListItemReceivedEventArgs e)
        {
            // Each delegate is copied to a local before the null test, so the test and the call
            // use the same value. The typed handler runs first, and then the general handler gets
            // the same arguments object.
            EventHandler<SftpListItemReceivedEventArgs> handler = nizrf;
            if (handler != null)
            {
                handler(this, e);
            }
            EventHandler<ListItemReceivedEventArgs> customHandler = lwygh;
            if (customHandler != null)
            {
                customHandler(this, e);
            }
        }

        internal void dhwoj(SftpProblemDetectedEventArgs e)
        {
            // Same two-step dispatch as cotyr: the typed handler qyezz first, then lcqbf with the
            // same arguments.
            EventHandler<SftpProblemDetectedEventArgs> handler = qyezz;
            if (handler != null)
            {
                handler(this, e);
            }
            EventHandler<Rebex.IO.ProblemDetectedEventArgs> customHandler = lcqbf;
            if (customHandler != null)
            {
                customHandler(this, e);
            }
        }

        internal void hcgia(SftpTraversingEventArgs e)
        {
            // Same two-step dispatch: jivus, then uvvut.
            EventHandler<SftpTraversingEventArgs> handler = jivus;
            if (handler != null)
            {
                handler(this, e);
            }
            EventHandler<Rebex.IO.TraversingEventArgs> customHandler = uvvut;
            if (customHandler != null)
            {
                customHandler(this, e);
            }
        }

        internal void awadu(SftpTransferProgressChangedEventArgs e)
        {
            // Same two-step dispatch: rabef, then nyywo.
            EventHandler<SftpTransferProgressChangedEventArgs> handler = rabef;
            if (handler != null)
            {
                handler(this, e);
            }
            EventHandler<Rebex.IO.TransferProgressChangedEventArgs> customHandler = nyywo;
            if (customHandler != null)
            {
                customHandler(this, e);
            }
        }

        internal void vxazr(SftpDeleteProgressChangedEventArgs e)
        {
            // Same two-step dispatch: sttlj, then xlohg.
            EventHandler<SftpDeleteProgressChangedEventArgs> handler = sttlj;
            if (handler != null)
            {
                handler(this, e);
            }
            EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> customHandler = xlohg;
            if (customHandler != null)
            {
                customHandler(this, e);
            }
        }

        private void cnimu(SftpTransferState state, bool isFinal, long position, iifoc item, ref long lastPosition, ref long speed, ref int lastTick, OperationState context)
        {
            // Nothing is measured or reported unless glgwt is set.
            if (!glgwt)
                return;

            // The bytes moved since the last accepted sample, truncated to int. When delta is zero
            // or negative, no timing is done and the report goes out at once.
            int delta = (int)(position - lastPosition);
            if (delta > 0)
            {
                int now = Environment.TickCount;
                // Plain int subtraction keeps elapsed correct across an Environment.TickCount
                // wraparound in the default unchecked context.
                int elapsed = now - lastTick;
                // Samples closer together than 100 ms are not measured. For example, 50000 bytes
                // over 250 ms gives 50000*1000/250 = 200000 bytes per second.
                if (elapsed >= 100)
                {
                    lastTick = now;
                    lastPosition = position;

                    long currentSpeed = delta;
                    currentSpeed = (currentSpeed * 1000) / elapsed;

                    // The speed value doubles as a phase marker. At 0 (first sample) the
                    // measurement is thrown away and -1 is stored. While it is negative, the next
                    // measurement is taken as is. Once it is positive, the code keeps a moving
                    // average weighted 7:1.
                    if (speed <= 0)
                    {
                        if (speed == 0)
                            currentSpeed = -1;

                        speed = currentSpeed;
                    }
                    else
                    {
                        // For example, an old speed of 800 and a new one of 1600 give
                        // (5600+1600)/8 = 900.
                        speed = (speed * 7 + currentSpeed) / 8;
                    }
                }
                else
                {
                    // A sample that is too soon is dropped unless it is the final one. A final
                    // sample still reports but leaves lastTick and lastPosition unchanged.
                    if (!isFinal)
                        return;
                }
            }

            // A non-positive speed (not yet measured) is passed as 0.
            wmqop(item, state, isFinal, position, delta, speed > 0 ? speed : 0, context);

            // The item keeps the last positive speed, the absolute position and a running sum of
            // deltas.
            if (gmmoz && delta > 0)
            {
                if (speed > 0)
                    item.rphnl = speed;
                item.wvsqc = position;
                item.dsixz += delta;

                long reported = position;
                // The reported position is capped at item.dozuj. For example, position 1100 with
                // dozuj 1000 reports 1000, while wvsqc still holds 1100.
                if (item.wvsqc > item.dozuj)
                    reported = item.dozuj;

                pmorp(Rebex.IO.TransferProgressState.DataBlockProcessed, item, reported, delta, context);
            }
        }

        private void bdjir(SftpState oldState, SftpState newState, OperationState context)
        {
            // The event arguments are built only when dumak is non-null.
            if (dumak != null)
                xxvow<SftpStateChangedEventArgs>(OnStateChanged, new SftpStateChangedEventArgs(oldState, newState), context);
        }

        private void wmqop(iifoc item, SftpTransferState state, bool isFinal, long position, int delta, long speed, OperationState context)
        {
            if (ldxvy != null)
            {
                // The name and size fields come from the item, while the position, delta and speed
                // come from cnimu.
                SftpTransferProgressEventArgs e = new SftpTransferProgressEventArgs(item.fbjto, state, item.ltboq, item.jjmob, item.dozuj, isFinal, position, delta, speed);
                xxvow<SftpTransferProgressEventArgs>(OnTransferProgress, e, context);
            }
        }

        /// <exclude/>
        internal void qfllh(SftpBatchTransferOperation operation, iifoc item, OperationState context)
        {
            if (qxrhk)
            {
                // Wraps a progress-changed argument with the default state, position 0 and delta 0
                // inside the batch arguments.
                xxvow<SftpBatchTransferProgressEventArgs>(eovzf, new SftpBatchTransferProgressEventArgs(operation, new SftpTransferProgressChangedEventArgs(default(Rebex.IO.TransferProgressState), item, 0, 0)), context);
            }
        }

        /// <exclude/>
        internal void cxgwd(ykhma problem, OperationState context)
        {
            if (lrzjv != null)
            {
                // Problem events go through gdfqz, as in iorej and jrjzz, while progress and
                // traversal events use xxvow.
                gdfqz<SftpBatchTransferProblemDetectedEventArgs>(edpwd, new SftpBatchTransferProblemDetectedEventArgs(problem), context);
            }
        }

        /// <exclude/>
        internal void iorej(SftpProblemDetectedEventArgs e, OperationState context)
        {
            if (pvrsc)
            {
                gdfqz<SftpProblemDetectedEventArgs>(dhwoj, e, context);
            }
        }

        /// <exclude/>
        internal void enugp(object data, OperationState context)
        {
            if (zjiux)
            {
                xxvow<SftpTraversingEventArgs>(hcgia, new SftpTraversingEventArgs(data), context);
            }
        }

        /// <exclude/>
        private void pyjth(Rebex.IO.TraversingState state, iifoc item, OperationState context)
        {
            if (zjiux)
            {
                xxvow<SftpTraversingEventArgs>(hcgia, new SftpTraversingEventArgs(state, item), context);
            }
        }

        /// <exclude/>
        internal void etyrd(object data, OperationState context)
        {
            if (gmmoz)
            {
                xxvow<SftpTransferProgressChangedEventArgs>(awadu, new SftpTransferProgressChangedEventArgs(data), context);
            }
        }

        private void ngmoe(Rebex.IO.TransferProgressState state, iifoc item, OperationState context)
        {
            // Reports the position already stored on the item (wvsqc) with a zero delta.
            pmorp(state, item, item.wvsqc, 0, context);
        }

        private void pmorp(Rebex.IO.TransferProgressState state, iifoc item, long position, int delta, OperationState context)
        {
            if (gmmoz)
            {
                xxvow<SftpTransferProgressChangedEventArgs>(awadu, new SftpTransferProgressChangedEventArgs(state, item, position, delta), context);
            }
        }

        /// <exclude/>
        internal void fgmjm(object data, OperationState context)
        {
            if (glubl)
            {
                xxvow<SftpDeleteProgressChangedEventArgs>(vxazr, new SftpDeleteProgressChangedEventArgs(data), context);
            }
        }

        private void nleym(Rebex.IO.DeleteProgressState state, iifoc item, OperationState context)
        {
            if (glubl)
            {
                xxvow<SftpDeleteProgressChangedEventArgs>(vxazr, new SftpDeleteProgressChangedEventArgs(state, item), context);
            }
        }

        private void jrjzz(SftpListItemReceivedEventArgs e, OperationState context)
        {
            if (lonvv)
            {
                gdfqz<SftpListItemReceivedEventArgs>(cotyr, e, context);
            }
        }

        #endregion

        #region session debugging

        /// <exclude/>
        internal void swrdd(ojmox message, OperationState context)
        {
            ILogWriter logWriter = LogWriter;
            if (logWriter != null)
            {
                // qnxag and qwktf messages are logged at Debug and all others at Info. A line is
                // written only when ihjhn.Level, compared as an int, is at or below that level.
                LogLevel level = (message is qnxag || message is qwktf) ? LogLevel.Debug : LogLevel.Info;
                if ((int)ihjhn.Level <= (int)level)
                {
                    betvz(level, "Command", message.ToString());
                }
            }

            // CommandSent is raised whether or not a log writer exists.
            if (cbaxs != null)
            {
                xxvow<SftpCommandSentEventArgs>(OnCommandSent, new SftpCommandSentEventArgs(message.ToString()), context);
            }
        }

        /// <exclude/>
        internal void iyptp(Type messageType, ojmox message, OperationState context)
        {
            ILogWriter logWriter = LogWriter;
            // Returns early when there is no log writer and sfyet is null. So jouoi is marked
            // below only when one of them exists.
            if (logWriter == null && sfyet == null)
                return;

            LogLevel level = LogLevel.Info;
            // A qwktf response whose qpfhq is 0 drops to Debug. So does a qnxag type whose message
            // is a ursnb. Every other message stays at Info.
            if (messageType == typeof(qwktf))
            {
                ikmir response = message as ikmir;
                if (response.qpfhq == 0)
                    level = LogLevel.Debug;
            }
            else if (messageType == typeof(qnxag))
            {
                if (message is ursnb)
                    level = LogLevel.Debug;
            }
            else if (messageType == typeof(bdoin) || messageType == typeof(ixzba))
            {
                bxaaz packet = message as bxaaz;
                if (packet != null)
                {
                    // For bdoin and ixzba types, the message is flagged through jouoi when it is a
                    // bxaaz, and the level is left at Info.
                    packet.jouoi = true;
                }
            }

            if (logWriter != null && (int)ihjhn.Level <= (int)level)
            {
                betvz(level, "Response", message.ToString());
            }

            if (sfyet != null)
            {
                xxvow<SftpResponseReadEventArgs>(OnResponseRead, new SftpResponseReadEventArgs(message.ToString()), context);
            }
        }

        #endregion

        private void bbcau()
        {
            try
            {
                // A gwxiq thrown here is logged at Error and rethrown as an SftpException that
                // carries only its message, not the original exception.
                tuvgb(xqevn.uoatj());
            }
            catch (gwxiq ex)
            {
                betvz(LogLevel.Error, "Info", ex.Message);
                throw new SftpException(ex.Message);
            }
        }

        #region file names

        /// <exclude/>
        internal string szdrj(string path)
        {
            // Resolves the path without collapsing "." and ".." segments.
            return ilzgu(path, false);
        }

        /// <exclude/>
        internal string ilzgu(string path, bool resolveRelative)
        {
            // When ytitm.qtttw is set, the path is returned unchanged. An empty path means the
            // current directory pzwuk.
            if (ytitm.qtttw)
                return path;

            if (path.Length == 0)
                return pzwuk;
            if (path[0] == '/')
                return sozfu(path, resolveRelative);
            // Relative paths are prefixed with pzwuk. For example, pzwuk "/home/u" and "a/../b"
            // with resolveRelative true give "/home/u/b".
            if (!ytitm.DisablePathNormalization)
                return sozfu(pzwuk + '/' + path, resolveRelative);
            else
                return pzwuk.TrimEnd(new char[] { '/' }) + '/' + path;
        }

        /// <exclude/>
        private string sozfu(string path, bool resolveRelative)
        {
            if (ytitm.DisablePathNormalization)
                return path;

            // An input made only of slashes trims down to empty and returns the root "/".
            path = path.TrimEnd(new char[] { '/' });
            if (path.Length == 0)
                return "/";

            List<string> segments = new List<string>();
            // Empty segments from repeated slashes are always dropped. "." is dropped only when
            // resolveRelative is true and is otherwise kept as written.
            string[] parts = path.Split(new char[] { '/' });
            for (int index = 0; index < parts.Length; index++)
            {
                switch (parts[index])
                {
                    case "":
                        break;

                    case ".":
                        if (resolveRelative)
                            break;
                        segments.Add(parts[index]);
                        break;

                    case "..":
                        if (!resolveRelative)
                        {
                            segments.Add(parts[index]);
                            break;
                        }
                        // ".." pops the previous segment, and at the root it is simply dropped. So
                        // "/a/./b/../c/" gives "/a/c" when resolving and "/a/./b/../c" when not.
                        if (segments.Count > 0)
                            segments.RemoveAt(segments.Count - 1);
                        break;

                    default:
                        segments.Add(parts[index]);
                        break;
                }
            }
            if (segments.Count == 0)
                return "/";
            if (segments.Count == 1)
                return "/" + segments[0];
            return "/" + string.Join("/", segments.ToArray());
        }

        private string vxnpl(string path)
        {
            string result = yqtvm.biuoe(path);
            // When vcxwq.yvvna is not found in the transformed text, the original path is
            // returned, not the transformed one.
            int index = result.IndexOf(vcxwq.yvvna);
            if (index < 0)
                return path;

            index++;
            // Keeps the text from one character past the match, turns backslashes into forward
            // slashes, and ensures a leading "/".
            result = result.Substring(index, result.Length - index);
            result = result.Replace("\\", "/");
            if (!result.StartsWith("/", StringComparison.Ordinal))
                result = "/" + result;

            return result;
        }

        private string svkng(string path, OperationState context)
        {
            string result = null;
            // The server is asked through hmrxj.helkc unless EnableBrokenRealPathWorkaround is
            // set. With that setting, only the local vxnpl conversion is used.
            if (!ytitm.EnableBrokenRealPathWorkaround)
            {
                result = hmrxj.helkc(path, false, context);
                if (result == null)
                {
                    // A null answer is tolerated only for the exjhx values ghndz, imlhe, dyedg and
                    // wvnli, which then fall back to vxnpl. For any other value it fails with
                    // status 2.
                    switch (exjhx)
                    {
                        case aursy.ghndz:
                        case aursy.imlhe:
                        case aursy.dyedg:
                        case aursy.wvnli:
                            break;
                        default:
                            throw new SftpException(2u, "No such directory.");
                    }
                }
            }
            if (result == null)
            {
                result = vxnpl(path);
            }

            // Trailing slashes are removed so directory paths compare the same way, and the root
            // stays "/".
            result = result.TrimEnd(new char[] { '/' });
            if (result.Length == 0)
                result = "/";
            return result;
        }

        internal string grttl(string path, out Regex mask)
        {
            // Null passes through with a null mask. It is checked before the character scan so the
            // scan never runs on null.
            if (path == null)
            {
                mask = null;
                return path;
            }

            if (path.IndexOfAny(uzlkm) >= 0)
            {
                throw new ArgumentException("Illegal characters in path.", "path");
            }

            if (path.Length == 0)
            {
                throw new ArgumentException("Path cannot be empty.", "path");
            }

            // Mask parsing is told to use Unix rules only when wlcwk is Unix.
            return SftpItemCollection.gngub(path, out mask, wlcwk == SftpServerType.Unix);
        }
        #endregion

        #region state management

        /// <summary>
        /// Only the state swap is locked. The state event is raised after the lock is released, so
        /// handlers run without holding sessionLock.
        /// </summary>
        private void ljedt(SftpState newState, OperationState context)
        {
            SftpState oldState;
            lock (sessionLock)
            {
                // Setting the same state raises no event. Once aghqa is Disposed, no later change
                // is applied, so Disposed is final.
                if (aghqa == newState || aghqa == SftpState.Disposed)
                    return;

                oldState = aghqa;
                aghqa = newState;
            }
            bdjir(oldState, newState, context);
        }

        private void kospq()
        {
            // eqazo is the object name given to ObjectDisposedException.
            if (aghqa == SftpState.Disposed)
                throw new ObjectDisposedException(eqazo);
        }

        private void gxkjl()
        {
            kospq();
            // Checks for disposal first, then requires nkdno to be exactly true.
            if (nkdno != true)
            {
                throw new System.InvalidOperationException("Not connected to the server.");
            }
        }

        /// <summary>
        /// Requires the instance not to be disposed, hmrxj to be present and no login (yoyly) in progress.
        /// </summary>
        private void uzjzu()
        {
            kospq();
            if (hmrxj == null || yoyly)
            {
                throw new System.InvalidOperationException("Not authenticated to the server.");
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Sftp"/> class.
        /// </summary>
        public Sftp()
        {
            // vkbcm sets every connection field to its initial value before the settings object is
            // created. aghqa is not assigned here.
            vcxwq.ftdta();
            vkbcm();
            ytitm = new SftpSettings();
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes resources occupied by this instance. The object is not usable after this method was called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes resources occupied by this instance.
        /// </summary>
        /// <param name="disposing"><b>true</b> when called from Dispose(),
        /// <b>false</b> when called from object's destructor.</param>
        protected virtual void Dispose(bool disposing)
        {
            SftpState state;
            // Disposed is set under the lock, so ljedt ignores any later state change, including
            // the Disconnected that donoc would raise.
            lock (sessionLock)
            {
                state = aghqa;
                if (state != SftpState.Disposed)
                    aghqa = SftpState.Disposed;
            }

            // pgzwy and bkhlv are touched only on an explicit Dispose. bkhlv is disposed only when
            // iimug is set. The finalizer path just resets fields.
            if (disposing)
            {
                if (pgzwy != null)
                    pgzwy.Close();

                if (iimug && bkhlv != null)
                    bkhlv.Dispose();
            }

            vkbcm();
        }

        ~Sftp()
        {
            Dispose(false);
        }

        #endregion

        private void donoc(OperationState context, bool graceful)
        {
            try
            {
                // For exjhx values ejqkq, zkzhf and bmpvg, the channel shutdown is skipped.
                // Otherwise rcsps is shut down, and an SshException from that is logged without
                // stopping the teardown.
                switch (exjhx)
                {
                    case aursy.ejqkq:
                    case aursy.zkzhf:
                    case aursy.bmpvg:
                        break;

                    default:
                        {
                            try
                            {
                                if (rcsps != null)
                                    rcsps.Shutdown();
                            }
                            catch (SshException ex)
                            {
                                labne(LogLevel.Error, "Info", "Error while closing the SSH channel: {0}", ex);
                            }
                        }
                        break;
                }

                // bkhlv is released only when iimug is set. A graceful close calls Disconnect
                // before Dispose, and a forced one only disposes.
                if (iimug && bkhlv != null)
                {
                    if (graceful)
                    {
                        // disconnect from the server gracefully
                        bkhlv.Disconnect();
                        bkhlv.Dispose();
                    }
                    else
                    {
                        bkhlv.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
                SshException sshError = ex as SshException;
                // An SshException with any status other than ConnectionClosed logs just its
                // message. ConnectionClosed and non-SSH errors are logged through labne with the
                // full exception. Either way, the teardown continues.
                if (sshError != null && sshError.Status != SshExceptionStatus.ConnectionClosed)
                {
                    betvz(LogLevel.Error, "Info", ex.Message);
                }
                else
                {
                    labne(LogLevel.Error, "Info", "Error while shutting down the SSH session: {0}", ex);
                }
                // ignore exception - we're closing the connection anyway
            }

            // These steps run even if the SSH shutdown failed: close adtxh, clear nkdno, report
            // Disconnected, then reset all fields.
            if (adtxh != null)
                adtxh.Close();

            nkdno = false;

            ljedt(SftpState.Disconnected, context);
            vkbcm();
        }

        private Exception xopkd(ProxySocketException error)
        {
            // hfxze may throw first if the object was disposed. Unlike rsgvi and ijwlk, this
            // mapping does not tear the session down.
            hfxze(error);

            SftpExceptionStatus status;
            switch (error.Status)
            {
                case ProxySocketExceptionStatus.ConnectFailure:
                    status = SftpExceptionStatus.ConnectFailure;
                    break;
                case ProxySocketExceptionStatus.NameResolutionFailure:
                    status = SftpExceptionStatus.NameResolutionFailure;
                    break;
                case ProxySocketExceptionStatus.ProxyNameResolutionFailure:
                    status = SftpExceptionStatus.ProxyNameResolutionFailure;
                    break;
                case ProxySocketExceptionStatus.ConnectionClosed:
                    status = SftpExceptionStatus.ConnectionClosed;
                    break;
                // Any proxy status not listed above becomes SocketError.
                default:
                    status = SftpExceptionStatus.SocketError;
                    break;
            }

            return new SftpException(error.Message, error, status);
        }

        private Exception rsgvi(SshException error, OperationState context)
        {
            // If the session was disposed, hfxze throws before donoc. Otherwise the connection is
            // torn down without a graceful disconnect.
            hfxze(error);
            donoc(context, false);

            return new SftpException(error);
        }

        private Exception ijwlk(SocketException error, OperationState context)
        {
            hfxze(error);
            donoc(context, false);

            // The message text comes from pdnzi.pgssz, and the SocketException is kept as the
            // inner exception.
            return new SftpException(pdnzi.pgssz(error), error, SftpExceptionStatus.SocketError);
        }

        private void hfxze(Exception error)
        {
            // Writes the full exception text, including the stack trace, when ihjhn is set and its
            // level allows Error.
            if (ihjhn != null && (int)ihjhn.Level <= (int)LogLevel.Error)
                betvz(LogLevel.Error, "Info", error.ToString());

            // While disposed, any error other than ObjectDisposedException is replaced by this
            // SftpException, which is thrown instead of returning.
            if (aghqa == SftpState.Disposed && !(error is ObjectDisposedException))
            {
                throw new SftpException("Sftp object was disposed while an operation was in progress.", error, SftpExceptionStatus.OperationFailure);
            }
        }

        /// <summary>
        /// Resets connection and session fields to their initial values under sessionLock. It is used by
        /// the constructor, Dispose and donoc, and it does not change aghqa.
        /// </summary>
        private void vkbcm()
        {
            lock (sessionLock)
            {
                bkhlv = null;
                iimug = false;
                adtxh = null;
                nkdno = false;
                rcsps = null;
                wpbox = null;
                hmrxj = null;
                ftkyz = false;
                yoyly = false;
                pzwuk = null;
                ytoar = null;
                // exjhx goes back to nfauk and wwjtc to an empty int?. The server identity fields
                // and server type are cleared too, so a new connection starts from the unknown
                // state.
                exjhx = aursy.nfauk;
                wwjtc = new int?();
                ServerName = null;
                ServerPort = 0;
                UserName = null;
                wlcwk = SftpServerType.Unknown;
            }
        }
    }
}
