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
        /// Standard FTP control port.
        /// </summary>
        public const int DefaultPort = 21;
        /// <summary>
        /// Standard port for implicit FTPS, where TLS starts before any FTP command is sent.
        /// </summary>
        public const int DefaultImplicitSslPort = 990;
        internal const string LogSourceName = "Ftp";
        /// <summary>
        /// 64 KiB (65536 bytes).
        /// </summary>
        private const int DefaultBufferSize = 65536;
        private FtpSettings settings;
        private ISocketFactory socketFactory;
        private int timeout;
        private int port;
        private FtpTransferType transferType;
        private FtpTransferMode transferMode;
        private osqpu controlConnection;
        private podyj dataConnection;
        private ohuea dataListener;
        private FtpState state;
        private FtpTransferState transferState;
        private lvbvn eventDispatcher;
        private ihbta logWriter;
        private bool disposed;
        private bool suppressTransferProgress;
        private bool aborting;
        private int lastResponseCode;
        private bool secured;
        private bool loggedIn;
        private string currentDirectory;
        private bool currentDirectoryValid;
        private FtpExtensions enabledExtensions;
        private int keepAliveInterval;
        private FtpTransferMode supportedTransferModes;
        private FtpProxy proxy;
        private bool passive;
        private string welcomeMessage;
        private string systemType;
        private int dataPortRangeStart;
        private int dataPortRangeEnd;
        private bdavj featureSet;
        private int uploadBufferLength;
        private pcioi uploadBuffer;
        private pcioi downloadBuffer;
        private bool compressionEnabled;
        private int? dataPortOverride;
        private bool ignorePassiveModeAddress;
        private EventHandler<FtpTlsDebugEventArgs> tlsDebug;
        private gfant tlsSocket;
        private TlsParameters tlsParameters;
        private bool secureDataConnection;
        private TlsSession tlsSession;
        private SslMode sslMode;
        private System.Security.Cryptography.ICryptoTransform encryptor;
        private System.Security.Cryptography.ICryptoTransform decryptor;
        private EventHandler<ListItemReceivedEventArgs> genericListItemReceived;
        private EventHandler<Rebex.IO.ProblemDetectedEventArgs> genericProblemDetected;
        private EventHandler<Rebex.IO.TraversingEventArgs> genericTraversing;
        private EventHandler<Rebex.IO.TransferProgressChangedEventArgs> genericTransferProgressChanged;
        private EventHandler<Rebex.IO.DeleteProgressChangedEventArgs> genericDeleteProgressChanged;
        private long restartOffset;
        private static Func<string, Exception> exceptionFactory;
        private static Ftp.bmf<string, Ftp.bmd> firstStringHandler;
        private static Ftp.bmf<string, Ftp.bmd> secondStringHandler;
        private static Ftp.bmf<long, Ftp.bmd> firstLongHandler;
        private static Ftp.bmf<long, Ftp.bmd> secondLongHandler;
        private static Ftp.bmf<long, Ftp.bmd> thirdLongHandler;
        private static Ftp.bmf<long, Ftp.bmd> fourthLongHandler;
        private static Ftp.bmf<long, Ftp.bmd> fifthLongHandler;
        private static Ftp.bmf<long, Ftp.bmd> sixthLongHandler;
        private static Ftp.bmf<string, Checksum> firstChecksumHandler;
        private static Ftp.bmf<string, Checksum> secondChecksumHandler;
        /// <summary>
        /// Exposes the base session's InstanceId under the name used by this class.
        /// </summary>
        internal int SessionId
        {
            get
            {
                return InstanceId;
            }
        }
        public event EventHandler<FtpResponseReadEventArgs> ResponseRead;
        public event EventHandler<FtpCommandSentEventArgs> CommandSent;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler<FtpStateChangedEventArgs> StateChanged;
        /// <summary>
        /// The false argument makes use of this event a compiler warning, not an error, so existing
        /// subscribers still build.
        /// </summary>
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
        /// Handlers added through the IFtp interface go into separate generic fields, not into the
        /// public events. Each Has*Handlers check must therefore test both, or an interface-only
        /// subscriber would be missed.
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
        /// <summary>
        /// True only while at least one ValidatingCertificate handler is attached.
        /// </summary>
        bool djfhz.bfsjl
        {
            get
            {
                return ValidatingCertificate != null;
            }
        }
        /// <summary>
        /// True if a handler is attached through either the class event or the IFtp event.
        /// </summary>
        internal bool HasListItemReceivedHandlers
        {
            get
            {
                return ListItemReceived != null || genericListItemReceived != null;
            }
        }
        internal bool HasBatchTransferProgressHandlers
        {
            get
            {
                return BatchTransferProgress != null;
            }
        }
        /// <summary>
        /// The obsolete BatchTransferProblemDetected event still counts, so its subscribers keep
        /// problem detection switched on.
        /// </summary>
        internal bool HasProblemDetectedHandlers
        {
            get
            {
                return BatchTransferProblemDetected != null || ProblemDetected != null || genericProblemDetected != null;
            }
        }
        internal bool HasTraversingHandlers
        {
            get
            {
                return Traversing != null || genericTraversing != null;
            }
        }
        internal bool HasTransferProgressChangedHandlers
        {
            get
            {
                return TransferProgressChanged != null || genericTransferProgressChanged != null;
            }
        }
        internal bool HasDeleteProgressChangedHandlers
        {
            get
            {
                return DeleteProgressChanged != null || genericDeleteProgressChanged != null;
            }
        }
        /// <summary>
        /// suppressTransferProgress silences only the obsolete TransferProgress event.
        /// TransferProgressChanged subscribers are not affected by it.
        /// </summary>
        private bool IsTransferProgressEnabled
        {
            get
            {
                return TransferProgress != null && !suppressTransferProgress;
            }
        }
        /// <summary>
        /// Decides whether a transfer should produce progress at all. A subscriber to the obsolete
        /// TransferProgress event gets progress for every transfer, listings included;
        /// TransferProgressChanged alone never gets progress for listings.
        /// </summary>
        private bool ShouldReportProgress(iifoc transfer)
        {
            if (IsTransferProgressEnabled)
            {
                return true;
            }
            if (HasTransferProgressChangedHandlers)
            {
                return transfer.yprtt != TransferAction.Listing;
            }
            return false;
        }
        /// <summary>
        /// Runs the handler inline when there is no dispatcher or when the settings ask for events
        /// on the current thread. Otherwise it passes the handler to the dispatcher through dtjeu.
        /// </summary>
        private void RaiseEvent<T>(Action<T> handler, T args)
        {
            if (eventDispatcher == null || settings.RaiseEventsFromCurrentThread)
            {
                handler.Invoke(args);
                return;
            }
            eventDispatcher.dtjeu<T>(handler, args);
        }
        /// <summary>
        /// Same inline rule as RaiseEvent, but the dispatcher path goes through ufsrq. Problem
        /// events use this variant, so keep the two methods separate.
        /// </summary>
        private void RaiseEventAndWait<T>(Action<T> handler, T args)
        {
            if (eventDispatcher == null || settings.RaiseEventsFromCurrentThread)
            {
                handler.Invoke(args);
                return;
            }
            eventDispatcher.ufsrq<T>(handler, args);
        }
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
        /// <summary>
        /// The null check avoids building event args when nobody listens. OnStateChanged checks
        /// again because a handler can be removed before a dispatched call runs.
        /// </summary>
        private void RaiseStateChanged(FtpState oldState, FtpState newState)
        {
            if (StateChanged != null)
            {
                this.RaiseEvent<FtpStateChangedEventArgs>(new Action<FtpStateChangedEventArgs>(this.OnStateChanged), new FtpStateChangedEventArgs(oldState, newState));
            }
        }
        /// <summary>
        /// Rechecks the enabled flag at invocation time. When the call runs through the dispatcher,
        /// a suppression or unsubscribe made after queueing still drops the event.
        /// </summary>
        protected virtual void OnTransferProgress(FtpTransferProgressEventArgs e)
        {
            if (IsTransferProgressEnabled)
            {
                TransferProgress(this, e);
            }
        }
        private void RaiseTransferProgress(FtpTransferState progressState, bool finished, string remotePath, string localPath, long bytesTransferred, long bytesSinceLastEvent, int speed, long bytesTotal)
        {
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
        /// Raised with RaiseEventAndWait, unlike the progress and state events, which use
        /// RaiseEvent.
        /// </summary>
        internal void RaiseBatchTransferProblemDetected(ykhma problem)
        {
            if (BatchTransferProblemDetected != null)
            {
                this.RaiseEventAndWait<FtpBatchTransferProblemDetectedEventArgs>(new Action<FtpBatchTransferProblemDetectedEventArgs>(this.OnBatchTransferProblemDetected), new FtpBatchTransferProblemDetectedEventArgs(problem));
            }
        }
    }
}
