/*
 * Exposes the FTP client's configuration and status as properties, and turns asynchronous requests
 * into calls on the synchronous implementations. Several setters validate or clamp their input,
 * call CheckState before storing into a private field, and call UpdateState after storing. The
 * connection-dependent getters take sessionLock and throw InvalidOperationException when there is
 * no connection. Begin* and *Async methods validate arguments on the caller's thread, pack them
 * into an object array with a bme value, and pass them to rxspb. InvokeOperation casts each array
 * element by position, so every packing order must match its case there.
 */
namespace Rebex.Net {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
using draralor;
    using System.Xml.Serialization;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Microsoft.Win32.SafeHandles;
    using Rebex.IO;

    /// <summary>
    /// FTP client component (File Transfer Protocol).
    /// </summary>
    public partial class Ftp : NetworkSession, IFtp, ICommonSslComponent, IDisposable {
        #region Properties

        /// <summary>
        /// Maps the internal FtpTransferType onto the shared TransferType enum. Only Ascii maps to
        /// Ascii; every other internal value is reported as Binary.
        /// </summary>
        TransferType IFtp.TransferType {
            get {
                // The default branch folds any non-Ascii value, including values not defined in
                // the enum, into Binary, so the getter never throws.
                switch (TransferType) {
                    case FtpTransferType.Ascii:
                        return Rebex.Net.TransferType.Ascii;
                    default:
                        return Rebex.Net.TransferType.Binary;
                }
            }
            set {
                // Unlike the getter, the setter is strict. It accepts only the two defined values
                // and writes them through the public TransferType property rather than a field.
                switch (value) {
                    case Rebex.Net.TransferType.Ascii:
                        TransferType = FtpTransferType.Ascii;
                        break;

                    case Rebex.Net.TransferType.Binary:
                        TransferType = FtpTransferType.Binary;
                        break;

                    // A numeric value cast to TransferType that is neither Ascii nor Binary ends
                    // here, and the property stays unchanged.
                    default:
                        throw Tools.CreateArgOutOfRangeException(nameof(value), value, "Argument is out of range of valid values.");
                }
            }
        }

        /// <summary>
        /// Gets or sets the global FTP transfer mode.
        /// </summary>
        /// <value>The FTP transfer mode.</value>
        public FtpTransferMode TransferMode {
            get {
                return tezuf;
            }
            // The setter accepts only Stream, Block and Zlib. CheckState runs before tezuf is
            // written, so if CheckState throws, the mode stays as it was.
            set {
                switch (value) {
                    case FtpTransferMode.Stream:
                    case FtpTransferMode.Block:
                    case FtpTransferMode.Zlib:
                        CheckState();
                        tezuf = value;
                        break;

                    // An out-of-range value throws here, before UpdateState at the end of the
                    // setter is reached.
                    default:
                        throw Tools.CreateArgOutOfRangeException(nameof(value), value, "Argument is out of range of valid values.");
                }

                // Runs only after a valid mode has been stored, because the default branch leaves
                // the setter by throwing.
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets whether the passive connection mode should be used for transfers.
        /// </summary>
        /// <value>
        /// <c>true</c> to use a passive connection mode for transfers; otherwise, <c>false</c>.
        /// </value>
        public bool Passive {
            get {
                return zziqv;
            }
            // Stored directly, with no CheckState or UpdateState call and no lock, unlike the
            // other transfer settings in this file.
            set {
                zziqv = value;
            }
        }

        /// <devdoc>
        /// Client options property. This option is deprecated.
        /// </devdoc>
        [Obsolete("Options property has been deprecated. Please use Settings property instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public FtpOptions Options {
            get {
                return szaru.GetOptions();
            }
            // Refuses the old API once the settings object's ManualVersion is above 1.
            // ManualVersion rises by one on each assignment to Settings.
            set {
                if (szaru.ManualVersion > 1) {
                    throw new InvalidOperationException("Invalid call of old API. Use the Settings properties instead.");
                }

                // The options are applied to the current settings object under sessionLock, so the
                // write is serialized with the other locked property accesses.
                lock (sessionLock) {
                    szaru.SetOptions(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets FTP specific setting.
        /// </summary>
        /// <value><see cref="FtpSettings"/> object.</value>
        public FtpSettings Settings {
            get {
                return szaru;
            }
            // Null is rejected, so the getter and the explicit interface views built on it always
            // have a settings object to return.
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "Value cannot be null.");
                }

                // Under the lock the new object replaces the old one and then gets its own
                // ManualVersion incremented. The increment lands on the newly assigned object, so
                // assigning a fresh object with ManualVersion 1 raises it to 2, and Options
                // assignments are refused from then on.
                lock (sessionLock) {
                    szaru = value;
                    szaru.ManualVersion++;
                }
            }
        }

        #region Explicit interface definitions

        /// <summary>
        /// Exposes the same settings object through the SSL component interface. This relies on
        /// FtpSettings being assignable to SslSettings.
        /// </summary>
        SslSettings ICommonSslComponent.SslSettings {
            get { return Settings; }
        }

        IFtpSettings IFtp.Settings {
            get { return Settings; }
        }

        #endregion

        /// <summary>
        /// <para>Gets server supported extensions.</para>
        /// </summary>
        /// <remarks>
        /// <exception cref="InvalidOperationException">Server extensions are not available, because
        /// connection has not been established yet.</exception>
        /// </remarks>
        public FtpExtensions SupportedExtensions {
            // Checks oijfg, the field also returned by IsConnected, and does so under sessionLock
            // so the flag and lwjzz are read together.
            get {
                lock (sessionLock) {
                    if (!oijfg) {
                        throw new InvalidOperationException("Not connected to the server.");
                    }

                    return lwjzz;
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets extensions to be used by client (subject to server support).</para>
        /// </summary>
        public FtpExtensions EnabledExtensions {
            get {
                return fsfie;
            }
            // Stored between CheckState and UpdateState like the other transfer settings. The
            // value is not checked against SupportedExtensions here.
            set {
                CheckState();
                fsfie = value;
                UpdateState();
            }
        }

        /// <summary>
        /// <para>Gets or sets download bandwidth limit in bytes per second.</para>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// MaxDownloadSpeed value is not valid. A valid value is from 0 to Int32.MaxValue.</exception>
        public int MaxDownloadSpeed {
            get {
                return uebom;
            }
            set {
                // Zero passes this check, and so does every positive int. Only negative values are
                // rejected.
                if (value < 0) {
                    throw Tools.CreateArgOutOfRangeException(nameof(value), value, "Argument is out of range of valid values.");
                }

                lock (sessionLock) {
                    uebom = value;
                    // zasic is read once into a local so the null test and the assignment use the
                    // same object, even if the field is replaced. When it is null, only the stored
                    // limit changes.
                    var c = zasic;
                    if (c != null) {
                        c.MaxDownloadSpeed = uebom;
                    }
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets upload bandwidth limit in bytes per second.</para>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// MaxUploadSpeed value is not valid. A valid value is from 0 to Int32.MaxValue.</exception>
        public int MaxUploadSpeed {
            get {
                return agpib;
            }
            set {
                // Same rule as MaxDownloadSpeed: negative values throw, zero and positive values
                // are stored and pushed to zasic when it exists.
                if (value < 0) {
                    throw Tools.CreateArgOutOfRangeException(nameof(value), value, "Argument is out of range of valid values.");
                }

                lock (sessionLock) {
                    agpib = value;
                    var c = zasic;
                    if (c != null) {
                        c.MaxUploadSpeed = agpib;
                    }
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets upload staging buffer length.</para>
        /// </summary>
        /// <value>
        /// <para>The size, in bytes, of the internal buffer.</para>
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// UploadBufferLength value is not valid. A valid value is from 2048 to 16777216.
        /// </exception>
        public int UploadBufferLength {
            get {
                return fqajw;
            }
            set {
                // The accepted range is 2048 to 16777216 bytes inclusive (16 × 1024 × 1024). For
                // example, 1024 throws, while 2048 and 16777216 are accepted.
                if (value < 2048 || value > 16777216) {
                    throw Tools.CreateArgOutOfRangeException(nameof(value), value, "Argument is out of range of valid values.");
                }

                // Runs before the buffer is reallocated, so a throwing CheckState leaves both
                // oqihk and fqajw untouched.
                CheckState();
                // The oqihk array only grows and never shrinks. For example, with an 8192-byte
                // array, setting 4096 keeps the array and sets fqajw to 4096, while setting 65536
                // allocates a new 65536-byte array. This assumes oqihk is never null.
                if (value > oqihk.Length) {
                    oqihk = new byte[value];
                }

                // fqajw holds the requested length, which can be smaller than oqihk.Length after
                // the length has been reduced.
                fqajw = value;
                UpdateState();
            }
        }

        /// <summary>
        /// <para>Gets or sets range of local ports that may be used for data transfers.</para>
        /// </summary>
        /// <remarks>
        /// <para>If set to null, any port that is available to the client will be used.</para>
        /// </remarks>
        public PortRange DataPortRange {
            get {
                return fgsrg;
            }
            set {
                // Null is replaced with PortRange.Any, so fgsrg never holds null after this setter
                // runs.
                if (value == null) {
                    value = PortRange.Any;
                }

                CheckState();
                fgsrg = value;
                UpdateState();
            }
        }

        /// <summary>
        /// <para>Gets or sets IP address that is used to establish data connection.</para>
        /// </summary>
        public IPAddress DataAddress {
            get {
                return nwcfk;
            }
            // Null is passed through unchanged; nothing here validates the address.
            set {
                CheckState();
                nwcfk = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gets or sets whether any data transfers (LIST, RETR, STOR and similar) are secured.
        /// </summary>
        public bool SecureTransfers {
            get {
                return dryin;
            }
            // Stored directly, with no CheckState, UpdateState or lock.
            set {
                dryin = value;
            }
        }

        /// <summary>
        /// <para>Gets a value that indicates whether the client is using a TLS secured connection.</para>
        /// </summary>
        /// <remarks>
        /// <exception cref="InvalidOperationException">Connection does not exist.</exception>
        /// </remarks>
        public bool IsSecured {
            get {
                lock (sessionLock) {
                    // The precondition is that iqzxq exists, not that oijfg is set. This differs
                    // from SupportedExtensions, which tests oijfg.
                    if (iqzxq == null) {
                        throw new InvalidOperationException("Not connected to the server.");
                    }

                    return noiuv;
                }
            }
        }

        /// <summary>
        /// <para>Gets parameters of TLS security mechanism.</para>
        /// </summary>
        /// <remarks>
        /// <exception cref="InvalidOperationException">Connection does not exist.</exception>
        /// </remarks>
        public TlsSocket TlsSocket {
            get {
                lock (sessionLock) {
                    if (iqzxq == null) {
                        throw new InvalidOperationException("Not connected to the server.");
                    }

                    // The returned object is taken from the connection object while the lock is
                    // held; reading it afterwards is not covered by the lock.
                    return iqzxq.aebpw;
                }
            }
        }

        /// <summary>
        /// <para>Timeout for double-connection data transfer operation.</para>
        /// </summary>
        /// <value>
        /// <para>The timeout for double-connection transfer operations such as downloading and uploading in milliseconds.</para>
        /// <para>Any positive number or -1 can be specified, where -1 indicates that there
        /// is no timeout - thus the method can block indefinitely.</para>
        /// </value>
        public int Timeout {
            get {
                return kwdjg;
            }
            set {
                // Values are normalized before storing. Below -1 throws. -1 and 0 become -1,
                // meaning no timeout. 1 to 999 are raised to 1000. For example, 250 is stored as
                // 1000, 0 as -1, and 5000 unchanged.
                if (value < -1) {
                    throw Tools.CreateArgOutOfRangeException(nameof(value), value, "Timeout is out of range of valid values.");
                }
                else if (value < 1) {
                    value = -1;
                }
                else if (value < 1000) {
                    value = 1000;
                }

                CheckState();
                kwdjg = value;
                UpdateState();
            }
        }

        /// <summary>
        /// <para>Gets or sets FTP ABOR command timeout.</para>
        /// </summary>
        /// <value>
        /// <para>FTP ABOR command timeout in milliseconds.</para>
        /// <para>Values less than 1000 are silently replaced with 1000.</para>
        /// </value>
        public int AbortTimeout {
            get {
                return mjktl;
            }
            set {
                // There is no error path. Any value below 1000, including zero and negatives, is
                // silently stored as 1000, so the timeout can never be disabled.
                if (value < 1000) {
                    value = 1000;
                }

                CheckState();
                mjktl = value;
                UpdateState();
            }
        }

        /// <devdoc>
        /// Interval for sending KEEP ALIVE commands during data transfer. 
        /// 
        /// <para>
        /// This property is obsolete and will be removed. Use <see cref="Settings.KeepAliveDuringTransferInterval"/> instead.
        /// </para>
        /// </devdoc>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("KeepAliveDuringTransferInterval property has been deprecated and will be removed. Use Settings.KeepAliveDuringTransferInterval instead.", true)]
        [Browsable(false)]
        public int KeepAliveDuringTransferInterval {
            // Marked obsolete with the error flag set, so callers fail to compile. Both accessors
            // forward to the settings object, which holds the actual value.
            get {
                return szaru.KeepAliveDuringTransferInterval;
            }
            set {
                szaru.KeepAliveDuringTransferInterval = value;
            }
        }

        #endregion

        #region Realization of the IFtp interface

        /// <summary>
        /// <para>Gets a value that indicates whether the client is connected.</para>
        /// </summary>
        public override bool IsConnected {
            // Returns oijfg, the same flag that SupportedExtensions requires to be set.
            get {
                return oijfg;
            }
        }

        /// <summary>
        /// <para>Gets a value that indicates whether client user is authenticated.</para>
        /// </summary>
        public override bool IsAuthenticated {
            get {
                return scyym;
            }
        }

        /// <summary>
        /// <para>Gets the current operation state.</para>
        /// </summary>
        public FtpState State {
            get {
                return afdft;
            }
        }

        /// <summary>
        /// Compares against FtpState.Ready only; every other state, including any busy or transfer
        /// state, yields false.
        /// </summary>
        internal bool IsReady {
            get {
                return afdft == FtpState.Ready;
            }
        }

        /// <summary>
        /// <para>Gets a value that indicates whether an operation is in progress.</para>
        /// </summary>
        public bool IsBusy {
            get {
                return operationInProgress;
            }
        }

        /// <summary>
        /// <para>Gets the current transfer state.</para>
        /// </summary>
        public FtpTransferState TransferState {
            get {
                return ztipr;
            }
        }

        /// <summary>
        /// <para>Gets local network endpoint.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">Control connection does not exist.</exception>
        public EndPoint LocalEndPoint {
            get {
                lock (sessionLock) {
                    if (iqzxq == null) {
                        throw new InvalidOperationException("Not connected to the server.");
                    }

                    return iqzxq.xbvuq;
                }
            }
        }

        /// <summary>
        /// <para>Gets remote network endpoint.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">Control connection does not exist.</exception>
        public EndPoint RemoteEndPoint {
            get {
                lock (sessionLock) {
                    if (iqzxq == null) {
                        throw new InvalidOperationException("Not connected to the server.");
                    }

                    return iqzxq.RemoteEndPoint;
                }
            }
        }

        #endregion

        #region Version information

        /// <summary>
        /// Gets the <see cref="System.Version"/> of the component.
        /// </summary>
        public static new Version Version {
            // Declared static new, so it hides the base member. The version is read from the Ftp
            // type rather than from any instance.
            get { return Tools.GetComponentVersion(typeof(Ftp)); }
        }

        #endregion

        internal int OperationCount {
            get {
                return adorf;
            }
        }

        internal bdavj SessionInfo {
            get {
                return dcpld;
            }
        }

        #region Asynchronous Tasks

        /// <summary>
        /// Static dispatcher from a bme value and an object array to the synchronous
        /// implementation. Each element is cast by position, so the element count, order and boxed
        /// type must match the array built by the matching Begin* or *Async method. A boxed int
        /// where long is cast throws InvalidCastException. Void operations return null.
        /// </summary>
        private static object InvokeOperation(object session, Enum method, object[] args) {
            var ftp = (Ftp)session;
            // The Enum is unboxed to bme. Any value outside the cases below reaches the default
            // branch and throws InvalidOperationException.
            switch ((bme)method) {
                case bme.GetDownloadStream:
                    return ftp.GetDownloadStreamImpl((string)args[0], (SeekOrigin)args[1], (long)args[2]);
                case bme.GetUploadStream:
                    return ftp.GetUploadStreamImpl((string)args[0], (SeekOrigin)args[1], (long)args[2]);
                case bme.Connect:
                    // Receives the five values that BeginConnect and ConnectAsync pack after
                    // validation: host, port, TLS parameters, SslMode and upgrade type.
                    return ftp.DoConnectImpl((string)args[0], (int)args[1], (TlsParameters)args[2], (SslMode)args[3], (FtpSecureUpgradeType)args[4]);
                case bme.Disconnect:
                    return ftp.Disconnect();
                case bme.Secure:
                    ftp.SecureConnection((TlsParameters)args[0], (FtpSecureUpgradeType)args[1]);
                    return null;
                case bme.Site:
                    return ftp.SiteImpl((string)args[0]);
                case bme.CopyToAnotherServer:
                    ftp.CopyToAnotherServer((Ftp)args[0], (string)args[1], (string)args[2]);
                    return null;
                case bme.TransferFile:
                    return ftp.ijqaf((string)args[0], (string)args[1], (string)args[2], (long)args[3], (long)args[4], (long)args[5], (iifoc)args[6]);
                case bme.TransferStream:
                    return ftp.putFile((string)args[0], (string)args[1], (Stream)args[2], (long)args[3], (long)args[4], (iifoc)args[5]);
                case bme.CreateDirectory:
                    return ftp.CreateDirectoryCore((string)args[0]);
                case bme.GetNameList:
                    // Name listing reuses the raw listing implementation, with the listing type
                    // fixed to NameList instead of taken from args.
                    return ftp.GetRawListImpl((string)args[0], FtpListingType.NameList);
                case bme.DeleteFile:
                    ftp.xyzsw((string)args[0], (iifoc)args[1]);
                    return null;
                case bme.KeepAlive:
                    ftp.KeepAliveImpl();
                    return null;
                case bme.Rename:
                    ftp.RenameImpl((string)args[0], (string)args[1]);
                    return null;
                case bme.GetList:
                    return ftp.GetList((string)args[0]);
                case bme.GetItems:
                    // GetItems and QueryItems share this implementation and differ only in the bme
                    // value they carry.
                    return ftp.GetItemsImpl((umxrb)args[0]);
                case bme.QueryItems:
                    return ftp.GetItemsImpl((umxrb)args[0]);
                case bme.GetFileToStream:
                    return ftp.GetFile((string)args[0], (Stream)args[1], (long)args[2]);
                case bme.PutFile:
                    // The single-file upload reuses ijqaf, passing ftp.ryedk() as its first
                    // argument and 0 as its fourth. Only the qwril member of the result is
                    // returned.
                    return ftp.ijqaf(ftp.ryedk(), (string)args[0], (string)args[1], 0, (long)args[2], (long)args[3], (iifoc)args[4]).qwril;
                case bme.GetFiles:
                    ftp.DownloadLegacy((string)args[0], (string)args[1], (FtpBatchTransferOptions)args[2], (FtpActionOnExistingFiles)args[3]);
                    return null;
                case bme.Download:
                    ftp.DownloadItems((umxrb)args[0], (string)args[1], (Rebex.IO.TransferMethod)args[2], (Rebex.IO.MoveMode)args[3], (Rebex.IO.LinkProcessingMode)args[4], (Rebex.IO.ActionOnExistingFiles)args[5]);
                    return null;
                case bme.PutFiles:
                    ftp.UploadLegacy((string)args[0], (string)args[1], (FtpBatchTransferOptions)args[2], (FtpActionOnExistingFiles)args[3]);
                    return null;
                case bme.Upload:
                    ftp.UploadItems((umxrb)args[0], (string)args[1], (Rebex.IO.TransferMethod)args[2], (Rebex.IO.MoveMode)args[3], (Rebex.IO.LinkProcessingMode)args[4], (Rebex.IO.ActionOnExistingFiles)args[5]);
                    return null;
                case bme.GetFileLength:
                    return ftp.GetFileLengthCore((string)args[0]);
                case bme.Login:
                    return ftp.LoginCore((string)args[0], (string)args[1], (string)args[2]);
                case bme.ClearCommandChannel:
                    ftp.ClearCommandChannelImpl();
                    return null;
                case bme.ryvyz:
                    ftp.ReinitializeCore();
                    return null;
                case bme.SetFileDateTime:
                    ftp.juhzq((string)args[0], (DateTime)args[1], (bool)args[2]);
                    return null;
                case bme.GetFileDateTime:
                    return ftp.GetFileDateTimeImpl((string)args[0], false);
                case bme.FileExists:
                    return ftp.FileExistsCore((string)args[0]);
                case bme.DirectoryExists:
                    return ftp.DirectoryExistsCore((string)args[0]);
                case bme.GetChecksum:
                    return ftp.wnpzr((Rebex.IO.ChecksumAlgorithm)args[0], (string)args[1], (long)args[2], (long)args[3], (bool)args[4]);
                case bme.ChangeDirectory:
                    // ChangeDirectory and ChangeDirectoryUp both go through emvpn. The "Up" case
                    // passes ".." instead of reading args.
                    ftp.emvpn((string)args[0], false);
                    return null;
                case bme.GetCurrentDirectory:
                    return ftp.amuve();
                case bme.ChangeDirectoryUp:
                    ftp.emvpn("..", false);
                    return null;
                case bme.GetSystemName:
                    return ftp.GetSystemNameImpl();
                case bme.GetRawList:
                    return ftp.GetRawListImpl((string)args[0], (FtpListingType)args[1]);
                case bme.RemoveDirectory:
                    // RemoveDirectory and DeleteDirectory both map to ctsij with the same argument
                    // layout.
                    ftp.ctsij((string)args[0], (iifoc)args[1]);
                    return null;
                case bme.DeleteItems:
                    ftp.runBatchCommand((umxrb)args[0]);
                    return null;
                case bme.SendCommand:
                    ftp.SendCommandCore((string)args[0]);
                    return null;
                case bme.DeleteDirectory:
                    ftp.ctsij((string)args[0], (iifoc)args[1]);
                    return null;
                case bme.ReadResponse:
                    return ftp.ReadResponseCore();
                case bme.GetFileToPath:
                    return ftp.lgdeb((string)args[0], (string)args[1], (long)args[2], (long)args[3], (iifoc)args[4]);
                case bme.GetFileInfo:
                    return ftp.GetItemInternal((string)args[0], (bool)args[1]);
                case bme.LocalChecksum:
                    // Both local checksum cases call the static calcLocalChk and do not use the
                    // ftp instance. They differ in reading a path with an int argument or a
                    // Stream.
                    return calcLocalChk((FtpChecksumType)args[0], (string)args[1], (int)args[2], (long)args[3]);
                case bme.CalculateLocalChecksum:
                    return calcLocalChk((FtpChecksumType)args[0], (Stream)args[1], (long)args[2]);
                default:
                    throw new InvalidOperationException("Invalid asynchronous method.");
            }
        }

        /// <summary>
        /// Builds the Task-based form of an operation. The AsyncCompletion record holds the
        /// session, operation kind, optional converter and a TaskCompletionSource, and its
        /// OnCompleted method is the callback given to rxspb. The Task is returned at once, and its
        /// completion depends on that callback.
        /// </summary>
        private static Task<TResult> yrqjk<TResult, TInnerResult>(Ftp ftp, bme method, bmf<TResult, TInnerResult> converter, object state, params object[] args) {
            var operation = new AsyncCompletion<TResult, TInnerResult>();
            operation.Session = ftp;
            operation.Kind = method;
            operation.Converter = converter;
            // The state object passed here becomes the returned Task's AsyncState.
            operation.Completion = new TaskCompletionSource<TResult>(state);
            // Observed is computed from the session and operation kind before the operation is
            // handed to rxspb.
            operation.Observed = zlmzq(operation.Session, operation.Kind);
            AsyncCallback callback = new AsyncCallback(operation.OnCompleted);
            // The Task path passes true as the first argument, while every Begin* method in this
            // file passes false.
            rxspb(true, operation.Session, operation.Kind, callback, state, args);
            return operation.Completion.Task;
        }

        /// <summary>
        /// The shortcut used when no result conversion is needed: the outer and inner result types
        /// are the same and the converter is null.
        /// </summary>
        private static Task<TResult> pnpve<TResult>(Ftp ftp, bme method, object state, params object[] args) {
            return yrqjk<TResult, TResult>(ftp, method, null, state, args);
        }

        internal IAsyncResult BeginGetDownloadStream(string remotePath, SeekOrigin origin, long offset, AsyncCallback callback, object state) {
            // Validation runs before anything is queued, so a bad path or seek combination throws
            // directly to the caller instead of surfacing through the async result.
            fxdya(remotePath);
            VerifySeekOrigin(origin, offset);

            // The array order (path, origin, offset) matches the casts in the GetDownloadStream
            // case of InvokeOperation.
            return rxspb(false, this, bme.GetDownloadStream, callback, state, new object[] { remotePath, origin, offset });
        }

        /// <devdoc>
        /// Asynchronous operation result.
        /// </devdoc>
        public Task<Stream> GetDownloadStreamAsync(string remotePath, SeekOrigin origin, long offset, object state = null) {
            fxdya(remotePath);
            VerifySeekOrigin(origin, offset);

            return pnpve<Stream>(this, bme.GetDownloadStream, state, remotePath, origin, offset);
        }

        /// <summary>
        /// <para>Finishes an asynchronous initialization of the download
        /// operation (retrieve) which has been started by a call to
        /// one of the <b>BeginGetDownloadStream</b> methods.</para>
        /// </summary>
        /// <param name="asyncResult">The reference to the pending asynchronous operation request.</param>
        /// <returns>A <see cref="Stream"/> object, which designates the stream to read
        /// the retrieved bytes on.</returns>
        internal Stream EndGetDownloadStream(IAsyncResult asyncResult) {
            // Completes the operation through mxaja, allowing only the GetDownloadStream kind, and
            // casts the returned object to Stream.
            return (Stream)mxaja(asyncResult, this, "GetDownloadStream", new Enum[] { bme.GetDownloadStream });
        }

        internal IAsyncResult BeginGetUploadStream(string remotePath, SeekOrigin origin, long offset, AsyncCallback callback, object state) {
            fxdya(remotePath);
            VerifySeekOrigin(origin, offset);

            return rxspb(false, this, bme.GetUploadStream, callback, state, new object[] { remotePath, origin, offset });
        }

        public Task<Stream> GetUploadStreamAsync(string remotePath, SeekOrigin origin, long offset, object state = null) {
            fxdya(remotePath);
            VerifySeekOrigin(origin, offset);

            return pnpve<Stream>(this, bme.GetUploadStream, state, remotePath, origin, offset);
        }

        /// <summary>
        /// The upload counterpart of EndGetDownloadStream; it allows only the GetUploadStream kind.
        /// </summary>
        internal Stream EndGetUploadStream(IAsyncResult asyncResult) {
            return (Stream)mxaja(asyncResult, this, "GetUploadStream", new Enum[] { bme.GetUploadStream });
        }

        /// <devdoc>
        /// Connect to a server.
        /// </devdoc>
        internal IAsyncResult BeginConnect(string serverName, AsyncCallback callback, object state) {
            // Fills in the defaults: DefaultPort, no TLS parameters, SslMode.None and the upgrade
            // type from the current settings object.
            return BeginConnect(serverName, DefaultPort, null, SslMode.None, szaru.SslUpgradeType, callback, state);
        }

        public Task<string> ConnectAsync(string serverName, object state = null) {
            return ConnectAsync(serverName, DefaultPort, null, SslMode.None, szaru.SslUpgradeType, state);
        }

        internal IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state) {
            return BeginConnect(serverName, serverPort, null, SslMode.None, szaru.SslUpgradeType, callback, state);
        }

        public Task<string> ConnectAsync(string serverName, int serverPort, object state = null) {
            return ConnectAsync(serverName, serverPort, null, SslMode.None, szaru.SslUpgradeType, state);
        }

        internal IAsyncResult BeginConnect(string serverName, int serverPort, SslMode security, AsyncCallback callback, object state) {
            return BeginConnect(serverName, serverPort, null, security, szaru.SslUpgradeType, callback, state);
        }

        public Task<string> ConnectAsync(string serverName, int serverPort, SslMode security, object state = null) {
            return ConnectAsync(serverName, serverPort, null, security, szaru.SslUpgradeType, state);
        }

        internal IAsyncResult BeginConnect(string serverName, SslMode security, AsyncCallback callback, object state) {
            // Passes port 0 rather than DefaultPort, so the full overload chooses the port from
            // the security mode. Implicit gets DefaultImplicitSslPort; any other mode gets
            // DefaultPort.
            return BeginConnect(serverName, 0, null, security, szaru.SslUpgradeType, callback, state);
        }

        public Task<string> ConnectAsync(string serverName, SslMode security, object state = null) {
            return ConnectAsync(serverName, 0, null, security, szaru.SslUpgradeType, state);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings object instead.", true)]
        internal IAsyncResult BeginConnect(string serverName, int serverPort, TlsParameters parameters, FtpSecurity security, AsyncCallback callback, object state) {
            // TumbleweedTunnel is turned into explicit security plus the matching upgrade type.
            // Every other value keeps the upgrade type Any, and the settings object's upgrade type
            // is not used.
            var upgradeType = FtpSecureUpgradeType.Any;
            if (security == FtpSecurity.TumbleweedTunnel) {
                security = FtpSecurity.Explicit;
                upgradeType = FtpSecureUpgradeType.TumbleweedTunnel;
            }

            // The FtpSecurity value is cast to SslMode by its underlying numeric value.
            return BeginConnect(serverName, serverPort, parameters, (SslMode)security, upgradeType, callback, state);
        }

        /// <summary>
        /// Finishes an asynchronous initialization.
        /// </summary>
        internal string EndConnect(IAsyncResult asyncResult) {
            // Goes through GetString, which accepts only the Connect kind; the name argument is
            // passed through to mxaja.
            return GetString(asyncResult, "Connect");
        }

        internal IAsyncResult BeginConnect(string serverName, int serverPort, TlsParameters parameters, SslMode security, FtpSecureUpgradeType upgradeType, AsyncCallback callback, object state) {
            // ConnectAsync repeats the same validation steps, so a change to one path must be made
            // in the other as well.
            if (serverName == null) {
                throw new ArgumentNullException(nameof(serverName), "Hostname cannot be null.");
            }

            // Surrounding whitespace is removed before the empty check, so a name of only spaces
            // is rejected as empty.
            serverName = serverName.Trim();

            if (serverName.Length == 0) {
                throw new ArgumentException("Hostname cannot be empty.", nameof(serverName));
            }

            // Zero means no port was chosen. Implicit security gets DefaultImplicitSslPort, and
            // every other mode gets DefaultPort.
            if (serverPort == 0) {
                if (security != SslMode.Implicit) {
                    serverPort = DefaultPort;
                }
                else {
                    serverPort = DefaultImplicitSslPort;
                }
            }
            if (serverName.StartsWith("ftp://", StringComparison.Ordinal)) {
                // special hostname settings handling

                // try to create an Uri
                Uri uri;
                try {
                    uri = new Uri(serverName);
                }
                catch {
                    // A string that fails to parse as a URI is kept unchanged and left for the
                    // host name check below.
                    uri = null;
                }

                if (uri != null) {
                    if ((uri.Port != DefaultPort) && (uri.Port != serverPort)) {
                        if (serverPort != DefaultPort) {
                            throw new InvalidOperationException("Two different server ports specified.");
                        }
                        else {
                            serverPort = uri.Port;
                        }
                    }

                    // Only the host is kept from the URI; any path, user information or query is
                    // dropped.
                    serverName = uri.Host;
                }
            }

            if (!HostNameHelper.IsValidHostName(serverName)) {
                throw new ArgumentException("Hostname is invalid.", nameof(serverName));
            }

            // Valid ports are 1 to 65535. This check also catches a port taken from the URI.
            if (serverPort < 1 || serverPort > UInt16.MaxValue) {
                throw Tools.CreateArgOutOfRangeException(nameof(serverPort), serverPort, "Port is out of range of valid values.");
            }

            try {
                // A LicenseException is logged at Error level and rethrown as an FtpException with
                // the same message. Other exceptions pass through unchanged.
                LicenseCheck(LicenseChecker.GetLicensedProducts());
            }
            catch (LicenseException ex) {
                labne(LogLevel.Error, "Info", ex.Message);
                throw new FtpException(ex.Message);
            }

            return rxspb(false, this, bme.Connect, callback, state, new object[] { serverName, serverPort, parameters, security, upgradeType });
        }

        internal Task<string> ConnectAsync(string serverName, int serverPort, TlsParameters tlsParameters, SslMode security, FtpSecureUpgradeType upgradeType, object state = null) {
            if (serverName == null) {
                throw new ArgumentNullException(nameof(serverName), "Hostname cannot be null.");
            }

            serverName = serverName.Trim();

            if (serverName.Length == 0) {
                throw new ArgumentException("Hostname cannot be empty.", nameof(serverName));
            }

            if (serverPort == 0) {
                if (security != SslMode.Implicit) {
                    serverPort = DefaultPort;
                }
                else {
                    serverPort = DefaultImplicitSslPort;
                }
            }
            if (serverName.StartsWith("ftp://", StringComparison.Ordinal)) {
                // special hostname settings handling

                // try to create an Uri
                Uri uri;
                try {
                    uri = new Uri(serverName);
                }
                catch {
                    uri = null;
                }

                if (uri != null) {
                    if ((uri.Port != DefaultPort) && (uri.Port != serverPort)) {
                        if (serverPort != DefaultPort) {
                            throw new InvalidOperationException("Two different server ports specified.");
                        }
                        else {
                            serverPort = uri.Port;
                        }
                    }

                    serverName = uri.Host;
                }
            }

            if (!HostNameHelper.IsValidHostName(serverName)) {
                throw new ArgumentException("Hostname is invalid.", nameof(serverName));
            }

            if (serverPort < 1 || serverPort > UInt16.MaxValue) {
                throw Tools.CreateArgOutOfRangeException(nameof(serverPort), serverPort, "Port is out of range of valid values.");
            }

            try {
                LicenseCheck(LicenseChecker.GetLicensedProducts());
            }
            catch (LicenseException ex) {
                labne(LogLevel.Error, "Info", ex.Message);
                throw new FtpException(ex.Message);
            }

            // Packs the same five arguments, in the same order, as BeginConnect, so both paths
            // reach the same Connect case in InvokeOperation.
            return pnpve<string>(this, bme.Connect, state, serverName, serverPort, tlsParameters, security, upgradeType);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        string GetString(IAsyncResult asyncResult, string name) {
            // Whatever name is passed, only the Connect kind is accepted, and the result is cast
            // to string.
            return (string)mxaja(asyncResult, this, name, new Enum[] { bme.Connect });
        }

        /// <summary>
        /// Closes active connection and enters a Disconnected state.
        /// </summary>
        internal IAsyncResult BeginDisconnect(AsyncCallback callback, object state) {
            // An empty argument array is enough because the Disconnect case in InvokeOperation
            // reads no arguments.
            return rxspb(false, this, bme.Disconnect, callback, state, new object[0]);
        }

        /// <summary>
        /// Closes active connection asynchronously.
        /// </summary>
        public Task<string> DisconnectAsync(object state = null) {
            // The Task-based disconnect yields the string returned by Disconnect.
            return pnpve<string>(this, bme.Disconnect, state, new object[0]);
        }

        #endregion
    }
}
