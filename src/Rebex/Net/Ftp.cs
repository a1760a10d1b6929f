/*
 * Holds the per-session state of an FTP client, plus its logging helpers, teardown, settings
 * guard, single-command path and event plumbing. The logging helpers read LogWriter once and build
 * a message only when the writer's level lets it through. A property setter brackets its change
 * with CheckState and UpdateState, which hold the session lock in between. SendCommandFast always
 * ends with lxfrd, whether the command succeeded or failed. Each event is raised directly on the
 * calling thread or handed to eventDispatcher, depending on that field and on
 * szaru.RaiseEventsFromCurrentThread.
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Net.Security;
using System.Net.NetworkInformation;
using System.Net.Cache;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Rebex;
using Rebex.IO;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using draralor;
namespace Rebex.Net
{
    public partial class Ftp : NetworkSession, IFtp, djfhz, IDisposable
    {
        /// <summary>
        /// 21 is the standard FTP control port, and 990 is the standard port for FTP over implicit
        /// TLS.
        /// </summary>
        public const int DefaultPort = 21;
        public const int DefaultImplicitSslPort = 990;
        internal const string LogSourceName = "Ftp";
        /// <summary>
        /// Sets the size of the oqihk array and the starting values of fqajw and orldr, all 65536
        /// bytes.
        /// </summary>
        private const int DefaultBufferSize = 65536;
        // One field block for the whole class, under the names the obfuscated layer of
        // Rebex.Net.Ftp.cs and the other Ftp.*.cs parts uses.
        internal FtpSettings szaru;
        internal FtpState afdft;
        internal FtpTransferState ztipr;
        internal osqpu iqzxq;
        internal FtpStream zasic;
        internal podyj jqafv;
        internal ISocketFactory lwtpv;
        internal FtpProxy jeirk;
        internal draralor.bdavj dcpld;
        internal int adorf;
        internal FtpExtensions lwjzz;
        internal FtpTransferMode voshe;
        internal FtpTransferMode tezuf;
        internal FtpTransferType modup;
        internal int xzwxj = -1;
        internal draralor.gfant uzkea;
        internal draralor.pcioi vyyab;
        internal draralor.pcioi iydpm;
        internal byte[] oqihk = new byte[DefaultBufferSize];
        internal int fqajw = DefaultBufferSize;
        internal int orldr = DefaultBufferSize;
        internal int uebom;
        internal int agpib;
        internal int sfapr;
        internal int sykgj;
        internal int xnsoo;
        internal int? xkris;
        internal long chnwf;
        internal bool oijfg;
        internal bool scyym;
        internal bool zziqv = true;
        internal bool noiuv;
        /// <summary>
        /// CheckState refuses setting changes while this is true, and ltgyk clears it when the
        /// session closes.
        /// </summary>
        internal bool operationInProgress;
        internal bool smrre;
        internal bool ezkzf;
        internal bool nycel;
        internal bool vbfcy;
        internal bool vnxyq;
        internal bool spyly;
        internal bool jfran;
        /// <summary>
        /// Read from the platform once per process and shared by all instances.
        /// </summary>
        internal static readonly char[] doebv = System.IO.Path.GetInvalidPathChars();
        /// <summary>
        /// Used as the object name in the ObjectDisposedException that CheckState throws.
        /// </summary>
        internal string ctkqj = "Ftp";
        internal string xpbsi = "";
        internal string whqpc = "";
        internal string ruwpy = "";
        internal SslMode gpdef;
        internal TlsParameters ubldd;
        internal TlsSession qmgzs;
        internal EventHandler<FtpTlsDebugEventArgs> stykg;
        internal System.Security.Cryptography.ICryptoTransform uasyr;
        internal System.Security.Cryptography.ICryptoTransform hiohu;
        internal ihbta asyncOperation;
        internal object asyncCallerContext;
        internal object mualh;
        /// <summary>
        /// Holds the CR and LF characters.
        /// </summary>
        internal static readonly char[] unkpk = new char[] { '\r', '\n' };
        internal lvbvn eventDispatcher;
        internal bool suppressTransferProgress;
        internal EventHandler<ListItemReceivedEventArgs> genericListItemReceived;
        internal EventHandler<Rebex.IO.ProblemDetectedEventArgs> genericProblemDetected;
        internal EventHandler<Rebex.IO.TraversingEventArgs> genericTraversing;
        internal EventHandler<Rebex.IO.TransferProgressChangedEventArgs> genericTransferProgressChanged;
        internal EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> genericDeleteProgressChanged;
        internal static Func<string, Exception> ojboi;
        private static Ftp.bmf<string, Ftp.bmd> sexnr;
        private static Ftp.bmf<string, Ftp.bmd> teqbr;
        private static Ftp.bmf<long, Ftp.bmd> gepun;
        private static Ftp.bmf<long, Ftp.bmd> gplwg;
        private static Ftp.bmf<long, Ftp.bmd> kjzmg;
        private static Ftp.bmf<long, Ftp.bmd> mlbhj;
        private static Ftp.bmf<long, Ftp.bmd> sdizs;
        private static Ftp.bmf<long, Ftp.bmd> yqmem;
        private static Ftp.bmf<string, Checksum> qpwxx;
        private static Ftp.bmf<string, Checksum> smxro;
        private xzccw sessionLog;
        /// <summary>
        /// The session's log writer over LogWriter, as handed to sockets and proxies; it hides confidential data dumps.
        /// </summary>
        internal xzccw ihjhn
        {
            // Creates the wrapper on first use and then reassigns its dqren to the current
            // LogWriter on every read, so a LogWriter swapped later is still used.
            get
            {
                (sessionLog ??= new xzccw(typeof(Ftp), InstanceId)).dqren = LogWriter;
                return sessionLog;
            }
        }
        internal void betvz(LogLevel level, string area, string message)
        {
            // Reading the property once means the null check, the level check and the Write all
            // use the same writer. A message is written when its level is at or above the writer's
            // threshold.
            ILogWriter writer = LogWriter;
            if (writer != null && writer.Level <= level)
            {
                writer.Write(level, typeof(Ftp), InstanceId, area, message);
            }
        }
        internal void betvz(LogLevel level, string area, string message, Exception error)
        {
            // The exception's string form is appended after a space. A null error leaves only the
            // trailing space.
            betvz(level, area, message + " " + error);
        }
        internal void labne(LogLevel level, string area, string format, params object[] args)
        {
            ILogWriter writer = LogWriter;
            if (writer != null && writer.Level <= level)
            {
                // Formatting happens only after the level check passes, so a filtered-out call
                // never formats its arguments.
                writer.Write(level, typeof(Ftp), InstanceId, area, licmh.cubxy(format, args));
            }
        }
        internal void xamsr(LogLevel level, string area, string message, byte[] data, int offset, int count)
        {
            ihjhn.meykt(level, area, message, data, offset, count);
        }
        /// <summary>
        /// The encoding of commands and replies on the control connection.
        /// </summary>
        internal System.Text.Encoding gbkvd()
        {
            // When kqsau is null, the library-wide EncodingTools.Default is used instead.
            return kqsau ?? EncodingTools.Default;
        }
        /// <summary>
        /// Closes the control and data connections and leaves the session disconnected.
        /// </summary>
        internal void ltgyk(qptlm reason)
        {
            betvz(LogLevel.Debug, "Info", "Closing session (" + reason + ").");
            // Each connection field is cleared before its connection is shut down, so anything
            // that runs during or after the close finds no connection on the session.
            osqpu control = iqzxq;
            iqzxq = null;
            if (control != null)
            {
                control.Close();
            }
            podyj data = jqafv;
            jqafv = null;
            // The stream is only detached here and is not closed, while the data connection gets
            // the close reason through gxirs.
            zasic = null;
            if (data != null)
            {
                data.gxirs(reason);
            }
            // Resetting these flags lets CheckState and later operations proceed on a reconnected
            // session instead of seeing a stale busy state.
            operationInProgress = false;
            oijfg = false;
            scyym = false;
            // A disposed session stays Disposed, and any other state moves to Disconnected.
            if (afdft != FtpState.Disposed)
            {
                suxxb(FtpState.Disconnected);
            }
        }
        /// <summary>
        /// Escapes a file name for a command line: a CR in a pathname is sent as CR NUL
        /// (RFC 959, RFC 2640), so it does not end the command.
        /// </summary>
        internal static string nvrbn(string path)
        {
            // For example, "a\rb" becomes "a\r\0b", while a lone LF is left as it is. A null path
            // throws NullReferenceException.
            return path.Replace("\r", "\r\0");
        }
        /// <summary>
        /// MLSD names a directory and takes no mask: a mask in the last part of the arguments is
        /// taken off, and returned as the pattern the names of the listed items must match.
        /// </summary>
        private static string FixWildcardsInMlsdFsh(string arguments, out System.Text.RegularExpressions.Regex mask)
        {
            // With null arguments the result and the mask are both null. Otherwise the split is
            // done by SftpItemCollection.gngub with false as its third argument.
            mask = null;
            if (arguments == null)
                return null;
            return SftpItemCollection.gngub(arguments, out mask, false);
        }
        /// <summary>
        /// Transfer info of an upload or download from or to a stream.
        /// </summary>
        internal iifoc hsrxj(TransferAction action, string remotePath, System.IO.Stream stream)
        {
            // Uses cqthk with false, while the file-path and delete variants below use ewlsg. All
            // three pass the result of rrghc.
            return iifoc.cqthk(action, remotePath, stream, false, rrghc());
        }
        /// <summary>
        /// Transfer info of an upload or download from or to a local file.
        /// </summary>
        internal iifoc rqalx(TransferAction action, string remotePath, string localPath)
        {
            return iifoc.ewlsg(action, remotePath, localPath, rrghc());
        }
        /// <summary>
        /// Transfer info of a delete or a directory removal.
        /// </summary>
        internal iifoc ueats(string remotePath)
        {
            // Has no local side, so the local path is null.
            return iifoc.ewlsg(TransferAction.Deleting, remotePath, null, rrghc());
        }
        /// <summary>
        /// A setting may change only on a live object with no operation running. CheckState
        /// takes the session lock, so no operation starts while the setting changes; the
        /// setter's UpdateState releases it.
        /// </summary>
        private void CheckState()
        {
            // The lock is taken before the checks, so the state cannot change between the test and
            // the update. When a check fails, the lock is released before the throw so it is not
            // left held. When the checks pass, the lock stays held and the caller must call
            // UpdateState on the same thread, because Monitor is owned by a thread. A disposed
            // object reports ObjectDisposedException even if an operation is also flagged.
            System.Threading.Monitor.Enter(sessionLock);
            if (afdft == FtpState.Disposed || operationInProgress)
            {
                System.Threading.Monitor.Exit(sessionLock);
                if (afdft == FtpState.Disposed)
                    throw new ObjectDisposedException(ctkqj);
                throw new InvalidOperationException("Another operation is pending.");
            }
        }
        private void UpdateState()
        {
            // Monitor.Exit throws SynchronizationLockException if this thread does not hold the
            // lock, so it must only follow a successful CheckState.
            System.Threading.Monitor.Exit(sessionLock);
        }
        /// <summary>
        /// The error a failed TLS negotiation of this session reports.
        /// </summary>
        private static Exception nnjhq(string message)
        {
            return new FtpException(message, FtpExceptionStatus.OperationFailure);
        }
        /// <summary>
        /// Whether the session is still ready for the next item of a batch after a problem.
        /// </summary>
        internal bool mbpag
        {
            get
            {
                // Any state other than Ready counts as not ready.
                return afdft == FtpState.Ready;
            }
        }
        /// <summary>
        /// Sends one command under the session lock and returns its 2xx reply.
        /// </summary>
        internal FtpResponse SendCommandFast(string command)
        {
            // The order is cchyx, then yebvg, then sending the line with ufgfn, then reading the
            // reply with kzkxu(2). On any failure jbdld is handed the exception, and the bare
            // throw rethrows it with its original stack. The finally block runs lxfrd on both
            // paths.
            cchyx();
            try
            {
                yebvg();
                ufgfn(command);
                return kzkxu(2);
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
        internal int SessionId
        {
            get
            {
                // Returns the same number as InstanceId, which also tags every log entry of this
                // session.
                return InstanceId;
            }
        }
        public event EventHandler<FtpResponseReadEventArgs> ResponseRead;
        public event EventHandler<FtpCommandSentEventArgs> CommandSent;
        /// <summary>
        /// Hidden from designers and IntelliSense by these attributes, but still raised through
        /// RaiseStateChanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler<FtpStateChangedEventArgs> StateChanged;
        [Obsolete("TransferProgress event has been deprecated. Please use TransferProgressChanged event instead.", false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler<FtpTransferProgressEventArgs> TransferProgress;
        [Obsolete("BatchTransferProgress event has been deprecated. Please use TransferProgressChanged event instead.", false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler<FtpBatchTransferProgressEventArgs> BatchTransferProgress;
        [Obsolete("BatchTransferProgress event has been deprecated. Please use ProblemDetected event instead.", false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<FtpBatchTransferProblemDetectedEventArgs> BatchTransferProblemDetected;
        public event EventHandler<FtpListItemReceivedEventArgs> ListItemReceived;
        public event EventHandler<FtpProblemDetectedEventArgs> ProblemDetected;
        public event EventHandler<FtpTraversingEventArgs> Traversing;
        public event EventHandler<FtpTransferProgressChangedEventArgs> TransferProgressChanged;
        public event EventHandler<FtpDeleteProgressChangedEventArgs> DeleteProgressChanged;
        public event EventHandler<SslCertificateValidationEventArgs> ValidatingCertificate;
        /// <summary>
        /// Handlers added through the IFtp interface go into separate generic fields rather than
        /// the public class events. This is why the handler checks below test both sets.
        /// </summary>
        event EventHandler<ListItemReceivedEventArgs> IFtp.ListItemReceived
        {
            add
            {
                genericListItemReceived += value;
            }
            remove
            {
                genericListItemReceived -= value;
            }
        }
        event EventHandler<Rebex.IO.ProblemDetectedEventArgs> IFtp.ProblemDetected
        {
            add
            {
                genericProblemDetected += value;
            }
            remove
            {
                genericProblemDetected -= value;
            }
        }
        event EventHandler<Rebex.IO.TraversingEventArgs> IFtp.Traversing
        {
            add
            {
                genericTraversing += value;
            }
            remove
            {
                genericTraversing -= value;
            }
        }
        event EventHandler<Rebex.IO.TransferProgressChangedEventArgs> IFtp.TransferProgressChanged
        {
            add
            {
                genericTransferProgressChanged += value;
            }
            remove
            {
                genericTransferProgressChanged -= value;
            }
        }
        event EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> IFtp.DeleteProgressChanged
        {
            add
            {
                genericDeleteProgressChanged += value;
            }
            remove
            {
                genericDeleteProgressChanged -= value;
            }
        }
        bool djfhz.bfsjl
        {
            get
            {
                // True when at least one ValidatingCertificate handler is attached.
                return ValidatingCertificate != null;
            }
        }
        SslSettings djfhz.lwfpc { get { return Settings; } }
        /// <summary>
        /// Forwards through the explicit ICertificateEventSource implementation rather than raising
        /// ValidatingCertificate directly.
        /// </summary>
        void djfhz.hhhdg(SslCertificateValidationEventArgs e) { ((ICertificateEventSource)this).RaiseCertificateReceived(e); }
        internal bool HasListItemReceivedHandlers
        {
            get
            {
                return ListItemReceived != null || genericListItemReceived != null;
            }
        }
        internal bool hhgts
        {
            get
            {
                // Checks only the obsolete BatchTransferProgress event.
                return BatchTransferProgress != null;
            }
        }
        internal bool pipao
        {
            get
            {
                // True when a handler is attached to any of three events: the obsolete batch
                // event, the public event or the interface event.
                return BatchTransferProblemDetected != null || ProblemDetected != null || genericProblemDetected != null;
            }
        }
        internal bool djavn
        {
            get
            {
                return Traversing != null || genericTraversing != null;
            }
        }
        internal bool ftgic
        {
            get
            {
                return TransferProgressChanged != null || genericTransferProgressChanged != null;
            }
        }
        internal bool ercsa
        {
            get
            {
                return DeleteProgressChanged != null || genericDeleteProgressChanged != null;
            }
        }
        private bool IsTransferProgressEnabled
        {
            get
            {
                // suppressTransferProgress silences the obsolete event without removing its
                // handlers.
                return TransferProgress != null && !suppressTransferProgress;
            }
        }
        /// <summary>
        /// The obsolete event reports every action, including listings, while the newer event skips
        /// listings. For example, a Listing transfer with only a TransferProgressChanged handler
        /// gives false, but with a TransferProgress handler it gives true.
        /// </summary>
        private bool ShouldReportProgress(iifoc transfer)
        {
            if (IsTransferProgressEnabled)
            {
                return true;
            }
            if (ftgic)
            {
                return transfer.yprtt != TransferAction.Listing;
            }
            return false;
        }
        private void RaiseEvent<T>(Action<T> handler, T args)
        {
            // With no dispatcher, or with RaiseEventsFromCurrentThread set, the handler runs
            // inline on the calling thread. Otherwise the call goes through the dispatcher's
            // dtjeu.
            if (eventDispatcher == null || szaru.RaiseEventsFromCurrentThread)
            {
                handler.Invoke(args);
                return;
            }
            eventDispatcher.dtjeu<T>(handler, args);
        }
        private void RaiseEventAndWait<T>(Action<T> handler, T args)
        {
            if (eventDispatcher == null || szaru.RaiseEventsFromCurrentThread)
            {
                handler.Invoke(args);
                return;
            }
            // Differs from RaiseEvent only in using the dispatcher's ufsrq instead of dtjeu. ubpbg
            // is the caller that uses it.
            eventDispatcher.ufsrq<T>(handler, args);
        }
        /// <summary>
        /// Protected virtual, so a subclass can override it. The base version does nothing when no
        /// handler is attached.
        /// </summary>
        protected virtual void OnResponseRead(FtpResponseReadEventArgs e)
        {
            if (ResponseRead != null)
            {
                ResponseRead(this, e);
            }
        }
        protected virtual void OnCommandSent(FtpCommandSentEventArgs e)
        {
            if (CommandSent != null)
            {
                CommandSent(this, e);
            }
        }
        protected virtual void OnStateChanged(FtpStateChangedEventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }
        private void RaiseStateChanged(FtpState oldState, FtpState newState)
        {
            // Checking for handlers first avoids building the event arguments when nobody listens.
            // OnStateChanged checks again when it actually runs.
            if (StateChanged != null)
            {
                this.RaiseEvent<FtpStateChangedEventArgs>(new Action<FtpStateChangedEventArgs>(this.OnStateChanged), new FtpStateChangedEventArgs(oldState, newState));
            }
        }
        protected virtual void OnTransferProgress(FtpTransferProgressEventArgs e)
        {
            if (IsTransferProgressEnabled)
            {
                TransferProgress(this, e);
            }
        }
        private void RaiseTransferProgress(FtpTransferState progressState, bool finished, string remotePath, string localPath, long bytesTransferred, long bytesSinceLastEvent, int speed, long bytesTotal)
        {
            // Uses the same enabled test as ShouldReportProgress, so suppressTransferProgress also
            // blocks this event.
            if (IsTransferProgressEnabled)
            {
                this.RaiseEvent<FtpTransferProgressEventArgs>(new Action<FtpTransferProgressEventArgs>(this.OnTransferProgress), new FtpTransferProgressEventArgs(progressState, finished, remotePath, localPath, bytesTransferred, bytesSinceLastEvent, speed, bytesTotal));
            }
        }
        private void OnBatchTransferProblemDetected(FtpBatchTransferProblemDetectedEventArgs e)
        {
            if (BatchTransferProblemDetected != null)
            {
                BatchTransferProblemDetected(this, e);
            }
        }
        /// <summary>
        /// Wraps the problem in the obsolete event's arguments and raises it only when that event
        /// has a handler. The newer ProblemDetected handlers are not reached by this method.
        /// </summary>
        internal void ubpbg(ykhma problem)
        {
            if (BatchTransferProblemDetected != null)
            {
                this.RaiseEventAndWait<FtpBatchTransferProblemDetectedEventArgs>(new Action<FtpBatchTransferProblemDetectedEventArgs>(this.OnBatchTransferProblemDetected), new FtpBatchTransferProblemDetectedEventArgs(problem));
            }
        }
    }
}
