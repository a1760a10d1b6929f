using System;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Security.Permissions;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Rebex;
using Rebex.IO;
using Rebex.Utils;
using System.Resources;
using System.Text.RegularExpressions;
using System.Runtime.Versioning;
using Rebex.Net;
using draralor;
namespace Rebex.Net {
    /// <summary>
    /// Provides access to an SFTP server.
    /// </summary>
    public partial class Sftp : NetworkSession, IFtp, IDisposable
    {
        /// <summary>
        /// Gets or sets the proxy settings.
        /// </summary>
        /// <value>The proxy settings.</value>
        public Proxy Proxy
        {
            get
            {
                lock(sessionLock)
                {
                    // uljfg is the same field that SetSocketFactory writes, so assigning a proxy
                    // or a socket factory replaces the other. A new Proxy is created only when the
                    // field is null, and the as cast yields null for any object that is not a
                    // Proxy.
                    if (uljfg == null)
                        uljfg = new Proxy();
                    return uljfg as Proxy;
                }
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                lock(sessionLock)
                    uljfg = value;
            }
        }

        /// <summary>
        /// Sets socket factory.
        /// </summary>
        /// <param name="factory">Socket factory to use.</param>
        public void SetSocketFactory(ISocketFactory factory)
        {
            // This writes the same field as the Proxy setter, so it replaces any proxy set
            // earlier.
            lock(sessionLock)
                uljfg = factory;
        }

        /// <summary>
        /// Gets or sets encoding used to convert strings to simple bytes, and vice versa.
        /// </summary>
        public Encoding Encoding
        {
            get { return tfmst; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // Assigning the same instance again returns early and leaves the channel
                // untouched.
                if (tfmst == value)
                    return;

                tfmst = value;

                // hmrxj is read once into a local, so the null check and the assignment use the
                // same channel.
                oqkzr channel = hmrxj;
                if (channel != null)
                    channel.dxbup = value;
            }
        }

        /// <summary>
        /// Gets or sets transfer type.
        /// </summary>
        /// <value>The transfer mode.</value>
        public SftpTransferType TransferType
        {
            get { return iynjo; }
            set
            {
                // An enum variable can hold any integer cast to it, so only the listed members are
                // accepted.
                switch (value)
                {
                    case SftpTransferType.Ascii:
                    case SftpTransferType.Binary:
                        iynjo = value;
                        break;

                    default:
                        throw zjdis.cpbwk(nameof(value), value, "Argument is out of range of valid values.");
                }
            }
        }

        /// <summary>
        /// Gets or sets transfer type.
        /// </summary>
        /// <value>The transfer mode.</value>
        TransferType IFtp.TransferType
        {
            // Any value other than Ascii is read as Binary through the IFtp view.
            get { return (TransferType == SftpTransferType.Ascii ? Rebex.Net.TransferType.Ascii : Rebex.Net.TransferType.Binary); }
            set
            {
                switch (value)
                {
                    case Rebex.Net.TransferType.Ascii:
                        TransferType = SftpTransferType.Ascii;
                        break;

                    case Rebex.Net.TransferType.Binary:
                        TransferType = SftpTransferType.Binary;
                        break;

                    default:
                        throw zjdis.cpbwk(nameof(value), value, "Argument is out of range of valid values.");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        /// <value>The type of the SFTP server.</value>
        public SftpServerType ServerType
        {
            get { return wlcwk; }
            set
            {
                // Values outside the three listed members are rejected here, because an enum
                // variable can hold any integer cast to it.
                switch (value)
                {
                    case SftpServerType.Unknown:
                    case SftpServerType.Windows:
                    case SftpServerType.Unix:
                        wlcwk = value;
                        break;

                    default:
                        throw zjdis.cpbwk(nameof(value), value, "Argument is out of range of valid values.");
                }
            }
        }

        /// <summary>
        /// Gets or sets the deprecated options.
        /// </summary>
        [Obsolete("Options property has been deprecated. Please use Settings property instead.")]
        [EditorBrowsable( EditorBrowsableState.Never )]
        [Browsable(false)]
        public SftpOptions Options
        {
            get { return ytitm.keznr(); }
            set
            {
                // Each Settings assignment increments jllrj on the assigned object. Once that
                // count is above 1, this deprecated setter throws instead of changing any values.
                if (ytitm.jllrj > 1)
                    throw new InvalidOperationException("Invalid call of old API. Use the Settings properties instead.");

                lock(sessionLock)
                    ytitm.qbzes(value);
            }
        }

        /// <summary>
        /// Gets or sets the session settings.
        /// </summary>
        public SftpSettings Settings
        {
            get { return ytitm; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value), "Value cannot be null.");

                lock(sessionLock)
                {
                    // The increment follows the swap, so the count is recorded on the new settings
                    // object, not the one it replaced.
                    ytitm = value;
                    ytitm.jllrj++;
                }
            }
        }

        /// <summary>
        /// Gets client settings for this session.
        /// </summary>
        /// <value>Client settings for this session.</value>
        IFtpSettings IFtp.Settings
        {
            get { return Settings; }
        }

        /// <summary>
        /// Gets or sets the maximum download speed.
        /// </summary>
        public int MaxDownloadSpeed
        {
            get { return khhmg; }
            set
            {
                // Zero is accepted and only negative values throw. Under the lock the value is
                // also passed to the open channel, if there is one.
                if (value < 0)
                    throw zjdis.cpbwk(nameof(value), value, "Argument is out of range of valid values.");

                lock(sessionLock)
                {
                    khhmg = value;

                    pxunt channel = wpbox;
                    if (channel != null)
                        channel.pbtqb = khhmg;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum upload speed.
        /// </summary>
        public int MaxUploadSpeed
        {
            get { return pazok; }
            set
            {
                // Zero is accepted and only negative values throw. Under the lock the value is
                // also passed to the open channel, if there is one.
                if (value < 0)
                    throw zjdis.cpbwk(nameof(value), value, "Argument is out of range of valid values.");

                lock(sessionLock)
                {
                    pazok = value;

                    pxunt channel = wpbox;
                    if (channel != null)
                        channel.lbshn = pazok;
                }
            }
        }

        /// <summary>
        /// Gets or sets the timeout. Value -1 represents infinity.
        /// Values below 1 are treated as infinity, values below 1000 are raised to 1000.
        /// </summary>
        /// <value>Timeout in milliseconds.</value>
        public int Timeout
        {
            get
            {
                // int.MaxValue is how infinity is stored, so setting int.MaxValue directly also
                // reads back as -1.
                if (bjvwg == int.MaxValue)
                    return -1;

                return bjvwg;
            }
            set
            {
                if (value < -1)
                    throw zjdis.cpbwk(nameof(value), value, "Timeout is out of range of valid values.");

                // Both -1 and 0 are stored as int.MaxValue, and 1 to 999 are raised to 1000. For
                // example, 0 is stored as int.MaxValue and read back as -1, 250 reads back as
                // 1000, and 5000 stays 5000.
                if (value < 1)
                    value = int.MaxValue;
                else if (value < 1000)
                    value = 1000;

                // The stored value and the copies in the session, the channel and adtxh are all
                // updated under one lock, so they stay in agreement.
                lock(sessionLock)
                {
                    bjvwg = value;

                    if (bkhlv != null)
                        bkhlv.Timeout = value;

                    if (hmrxj != null)
                        hmrxj.wvfvk = value;

                    if (adtxh != null)
                        adtxh.Timeout = value;
                }
            }
        }

        /// <summary>
        /// Gets the SFTP version currently in use.
        /// </summary>
        public int ProtocolVersion
        {
            get
            {
                lock (sessionLock)
                {
                    // uzjzu runs before hmrxj is dereferenced, and both happen under the same
                    // lock.
                    uzjzu();
                    return hmrxj.iyxqz;
                }
            }
        }

        /// <summary>
        /// Gets the state of the <see cref="Sftp"/> class.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public SftpState State
        {
            get { return aghqa; }
        }

        /// <summary>
        /// Gets the server's key fingerprint.
        /// </summary>
        public string Fingerprint
        {
            get
            {
                lock (sessionLock)
                {
                    // The null check and the read both happen inside sessionLock, so another section
                    // that locks sessionLock cannot replace bkhlv between them.
                    if (bkhlv == null)
                        throw new InvalidOperationException("Not connected to the server.");

                    return bkhlv.Fingerprint.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the server's <see cref="SshPublicKey"/>.
        /// </summary>
        public SshPublicKey ServerKey
        {
            get
            {
                lock (sessionLock)
                {
                    if (bkhlv == null)
                        throw new InvalidOperationException("Not connected to the server.");

                    return bkhlv.ServerKey;
                }
            }
        }

        /// <summary>
        /// Gets the SSH session established with the server.
        /// </summary>
        public SshSession Session
        {
            get
            {
                lock (sessionLock)
                {
                    if (bkhlv == null)
                        throw new InvalidOperationException("Not connected to the server.");

                    return bkhlv;
                }
            }
        }

        /// <summary>
        /// Gets the EndPoint of the local network interface used to access the SFTP service.
        /// </summary>
        public EndPoint LocalEndPoint
        {
            get
            {
                lock (sessionLock)
                {
                    if (bkhlv == null)
                        throw new InvalidOperationException("Not connected to the server.");

                    return bkhlv.Socket.LocalEndPoint;
                }
            }
        }

        /// <summary>
        ///  Gets the EndPoint of the server used to access the SFTP service.
        /// </summary>
        public EndPoint RemoteEndPoint
        {
            get
            {
                lock (sessionLock)
                {
                    if (bkhlv == null)
                        throw new InvalidOperationException("Not connected to the server.");

                    return bkhlv.Socket.RemoteEndPoint;
                }
            }
        }

        /// <summary>
        /// Gets <see cref="System.Version"/> of the <see cref="Sftp"/> class.
        /// </summary>
        /// <value>The version of the <see cref="Sftp"/> class.</value>
        public static Version Version { get { return vcxwq.qemqu(typeof(Sftp)); } }

        /// <summary>
        /// Gets a value that indicates whether the <see cref="Sftp"/> class currently has an active connection to an SFTP server.
        /// </summary>
        public override Boolean IsConnected
        {
            get
            {
                // This reports nkdno, which is a separate flag from the session and channel
                // fields.
                return nkdno;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the user is authenticated.
        /// </summary>
        public override Boolean IsAuthenticated
        {
            get
            {
                // Being authenticated is tracked only by hmrxj being non-null, not by a separate
                // flag.
                return hmrxj != null;
            }
        }

        #region IFtp
        /// <summary>
        /// Aborts the current transfer.
        /// </summary>
        void IFtp.Abort()
        {
            AbortTransfer();
        }

        /// <summary>
        /// Opens a <see cref="System.IO.Stream"/> for download.
        /// </summary>
        /// <param name="path">Path of the remote file.</param>
        /// <param name="origin">SeekOrigin for the remote file.</param>
        /// <param name="offset">Offset for the remote file.</param>
        /// <returns>A <see cref="Stream"/> for performing the requested operation.</returns>
        Stream IFtp.GetDownloadStream(String path, SeekOrigin origin, Int64 offset)
        {
            return GetDownloadStreamCore(path, origin, offset);
        }

        [AsyncMethod]
        internal Stream GetDownloadStreamCore(String path, SeekOrigin origin, Int64 offset)
        {
            // Both the path and the position are checked before any stream is opened.
            zxvug(path);
            xgbld(origin, offset);

            return OpenDownloadStream(path, origin, offset, null);
        }

        Stream OpenDownloadStream(String path, SeekOrigin origin, Int64 offset, OperationState job)
        {
            // The stream is opened first and then positioned, so offset is applied relative to
            // origin.
            Stream stream = qwcne(path, stgmo.dtbpi, job);
            stream.Seek(offset, origin);
            return stream;
        }

        /// <summary>
        /// Opens a <see cref="System.IO.Stream"/> for upload.
        /// </summary>
        /// <param name="path">Path of the remote file.</param>
        /// <param name="origin">SeekOrigin for the remote file.</param>
        /// <param name="offset">Offset for the remote file.</param>
        /// <returns>A <see cref="Stream"/> for performing the requested operation.</returns>
        Stream IFtp.GetUploadStream(String path, SeekOrigin origin, Int64 offset)
        {
            return GetUploadStreamCore(path, origin, offset);
        }

        [AsyncMethod]
        internal Stream GetUploadStreamCore(String path, SeekOrigin origin, Int64 offset)
        {
            // Both the path and the position are checked before any stream is opened.
            zxvug(path);
            xgbld(origin, offset);

            return OpenUploadStream(path, origin, offset, null);
        }

        Stream OpenUploadStream(String path, SeekOrigin origin, Int64 offset, OperationState job)
        {
            stgmo flags = (stgmo)10;

            // aarpy is added only for a zero offset measured from Begin or Current. An upload
            // positioned from End, or at any nonzero offset, opens without it.
            if (origin != SeekOrigin.End && offset == 0)
                flags |= stgmo.aarpy;

            // The stream is opened first and then positioned, so offset is applied relative to
            // origin on the remote file.
            Stream stream = qwcne(path, flags, job);
            stream.Seek(offset, origin);
            return stream;
        }

        /// <summary>
        /// Sends a keep-alive message to the server.
        /// </summary>
        [AsyncMethod]
        public void KeepAlive() { KeepAliveCore(null); }
        void KeepAliveCore(OperationState job)
        {
            SshSession session;

            // The session is read under the lock but the keep-alive is sent outside it, so a slow
            // round trip does not hold sessionLock. A null session means nothing is sent and no error is
            // raised.
            lock (sessionLock)
            {
                gxkjl();
                session = bkhlv;
            }

            if (session == null)
                return;

            // Socket and SSH failures are translated with the job attached. Anything else goes to
            // hfxze and is rethrown with throw;, which keeps the original stack trace. The
            // specific catches must stay ahead of the general one.
            try
            {
                session.KeepAlive();
            }
            catch (SocketException e)
            {
                throw ijwlk(e, job);
            }
            catch (SshException e)
            {
                throw rsgvi(e, job);
            }
            catch (Exception e)
            {
                hfxze(e);
                throw;
            }
        }

        #region Task-based async methods.

        /// <summary>
        /// Returns the current directory as a completed task.
        /// </summary>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<String> IFtp.GetCurrentDirectoryAsync(Object state)
        {
            // This runs on the caller's thread, so the returned task is already complete. A
            // failure is thrown directly instead of being stored in the task.
            String result = GetCurrentDirectory();

            // Passing state makes it the task's AsyncState.
            var taskSource = new TaskCompletionSource<String> (state);
            taskSource.SetResult( result );
            return taskSource.Task;
        }

        /// <summary>
        /// Begins asynchronous sending of a keep-alive message to the server.
        /// </summary>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task IFtp.KeepAliveAsync(Object state) { return KeepAliveAsync(null); }

        /// <summary>
        /// Asynchronously opens a <see cref="Stream"/> for upload.
        /// </summary>
        /// <param name="path">Path of the remote file.</param>
        /// <param name="origin">SeekOrigin for the remote file.</param>
        /// <param name="offset">Offset for the remote file.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task returning a <see cref="Stream" /> for performing the requested operation.</returns>
        Task<Stream> IFtp.GetUploadStreamAsync(String path, SeekOrigin origin, Int64 offset, Object state) { return rqkml(path, origin, offset, state); }

        /// <summary>
        /// Asynchronously opens a <see cref="Stream"/> for download.
        /// </summary>
        /// <param name="path">Path of the remote file.</param>
        /// <param name="origin">SeekOrigin for the remote file.</param>
        /// <param name="offset">Offset for the remote file.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task returning a <see cref="Stream" /> for performing the requested operation.</returns>
        Task<Stream> IFtp.GetDownloadStreamAsync(String path, SeekOrigin origin, Int64 offset, Object state) { return siorc(path, origin, offset, state); }

        /// <summary>
        /// Begins asynchronous download of a remote file to a local file.
        /// </summary>
        /// <param name="remotePath">Path of the remote file.</param>
        /// <param name="localPath">Path of the local file.</param>
        /// <param name="remoteOffset">Offset in the remote file.</param>
        /// <param name="localOffset">Offset in the local file.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<Int64> IFtp.GetFileAsync(String remotePath, String localPath, Int64 remoteOffset, Int64 localOffset, Object state)
        {
            return GetFileAsync(remotePath, localPath, remoteOffset, localOffset, -1L, state);
        }

        /// <summary>
        /// Begins asynchronous download of a remote file to a stream.
        /// </summary>
        /// <param name="remotePath">Path of the remote file.</param>
        /// <param name="localStream">The local stream to download the file to. </param>
        /// <param name="remoteOffset">Offset in the remote file.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<Int64> IFtp.GetFileAsync(String remotePath, Stream localStream, Int64 remoteOffset, Object state)
        {
            return GetFileAsync(remotePath, localStream, remoteOffset, -1L, state);
        }

        /// <summary>
        /// Begins asynchronous return of a <see cref="FileSystemItem"/>.
        /// </summary>
        /// <param name="path">Path of the remote file or folder.</param>
        /// <param name="listLinkTarget">Specifies whether more information should be retrieved for links.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<FileSystemItem> IFtp.GetInfoAsync(String path, Boolean listLinkTarget, Object state)
        {
            return hympc.xccza<SftpItem, FileSystemItem>(GetInfoAsync(path, listLinkTarget, state));
        }

        /// <summary>
        /// Begins asynchronous return of a <see cref="FileSystemItemCollection"/>.
        /// </summary>
        /// <param name="path">Path of the remote file or folder.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<FileSystemItemCollection> IFtp.GetListAsync(String path, Object state)
        {
            return hympc.xccza<SftpItemCollection, FileSystemItemCollection>(GetListAsync(path, state));
        }

        /// <summary>
        /// Begins asynchronous return of a <see cref="FileSystemItemCollection"/>.
        /// </summary>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<FileSystemItemCollection> IFtp.GetListAsync(Object state)
        {
            // The cast selects the string overload for the null path.
            return hympc.xccza<SftpItemCollection, FileSystemItemCollection>(GetListAsync((String)null, state));
        }

        /// <summary>
        /// Begins asynchronous return of a folder items.
        /// </summary>
        /// <param name="root">Path of the root folder.</param>
        /// <param name="mode">Defines source of data.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<FileSystemItemCollection> IFtp.GetItemsAsync(String root, TraversalMode mode, Object state)
        {
            return hympc.xccza<SftpItemCollection, FileSystemItemCollection>(GetItemsAsync(root, mode, state));
        }

        /// <summary>
        /// Begins asynchronous return of items defined by a fileset.
        /// </summary>
        /// <param name="fileSet">Fileset containing conditions for items.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        Task<FileSystemItemCollection> IFtp.GetItemsAsync(FileSet fileSet, Object state)
        {
            return hympc.xccza<SftpItemCollection, FileSystemItemCollection>(GetItemsAsync(fileSet, state));
        }
        #endregion

        #endregion

        #region Async methods

        /// <summary>
        /// Runs a queued operation by sending its cda value to the matching private method. Each
        /// argument is unboxed with an exact cast, so the array built by the caller must hold the
        /// same types in the same positions. A boxed int where (long) is expected throws
        /// InvalidCastException. Methods that return nothing give back null, and a value not listed
        /// here ends in the exception below the switch.
        /// </summary>
        static Object InvokeAsyncMethod(Object __cs, Enum __enum, Object[] __args)
        {
            Sftp __obj = (Sftp)__cs;
            switch ((cda)__enum)
            {
                case cda.fhnaz:
                    __obj.DoConnect((string)__args[0], (int)__args[1], (SshParameters)__args[2], (OperationState)__args[3]); return null;
                case cda.nagih:
                    __obj.DoDisconnect((OperationState)__args[0]); return null;
                case cda.fszjj:
                    __obj.DoLoginHelper((string)__args[0], (string)__args[1], (SshPrivateKey)__args[2], (OperationState)__args[3]); return null;
                case cda.eikmk:
                    __obj.rknvr((SshGssApiCredentials)__args[0], (OperationState)__args[1]); return null;
                case cda.xrqwt:
                    __obj.dnzee((SshSession)__args[0], (OperationState)__args[1]); return null;
                case cda.miyur:
                    __obj.xovjb((ISocket)__args[0], (OperationState)__args[1]); return null;
                case cda.agucr:
                    return __obj.vaeii((stgmo)__args[0], (OperationState)__args[1], (string)__args[2], (string)__args[3], (long)__args[4], (long)__args[5], (long)__args[6], (iifoc)__args[7]);
                case cda.osgle:
                    return __obj.yynyq((stgmo)__args[0], (OperationState)__args[1], (string)__args[2], (System.IO.Stream)__args[3], (long)__args[4], (long)__args[5], (iifoc)__args[6]);
                case cda.spopf:
                    return __obj.djewh((FileMode)__args[0], (OperationState)__args[1], (string)__args[2], (string)__args[3], (long)__args[4], (long)__args[5], (long)__args[6], (iifoc)__args[7]);
                case cda.hjhps:
                    return __obj.xydkw((OperationState)__args[0], (string)__args[1], (System.IO.Stream)__args[2], (long)__args[3], (long)__args[4], (iifoc)__args[5]);
                case cda.nwaoo:
                    __obj.yplwc((string)__args[0], (string)__args[1], (OperationState)__args[2]); return null;
                case cda.nrrgn:
                    return __obj.dxcxi((string)__args[0], (System.Text.RegularExpressions.Regex)__args[1], (OperationState)__args[2], (iifoc)__args[3]);
                case cda.fblrh:
                    return __obj.mvhav((string)__args[0], (System.Text.RegularExpressions.Regex)__args[1], (OperationState)__args[2]);
                case cda.zxwsv:
                    return __obj.rqvkv((string)__args[0], (System.Text.RegularExpressions.Regex)__args[1], (OperationState)__args[2]);
                case cda.mbzhr:
                    __obj.audcr((OperationState)__args[0], (string)__args[1], (iifoc)__args[2]); return null;
                case cda.idbql:
                    __obj.fezhc((string)__args[0], (string)__args[1], (bool)__args[2], (OperationState)__args[3]); return null;
                case cda.cajcd:
                    __obj.lnkkd((string)__args[0], (OperationState)__args[1]); return null;
                case cda.dgfod:
                    return __obj.zwgbk((string)__args[0], (OperationState)__args[1]);
                case cda.xazxz:
                    __obj.dikal((OperationState)__args[0], (string)__args[1], (iifoc)__args[2]); return null;
                case cda.qdxhg:
                    return __obj.tevqf((string)__args[0], (OperationState)__args[1]);
                case cda.kmpug:
                    return __obj.balva((string)__args[0], (System.Boolean)__args[1], (System.Boolean)__args[2], (System.Boolean)__args[3], (System.Boolean)__args[4], (OperationState)__args[5]);
                case cda.mwsxg:
                    __obj.zrsqg((string)__args[0], (SftpAttributes)__args[1], (OperationState)__args[2]); return null;
                case cda.kpbuk:
                    __obj.otova((string)__args[0], (System.DateTime)__args[1], (OperationState)__args[2]); return null;
                case cda.esjnd:
                    return __obj.qwcne((string)__args[0], (stgmo)__args[1], (OperationState)__args[2]);
                case cda.triox:
                    __obj.fzzli((TransferAction)__args[0], (OperationState)__args[1], (scqtq)__args[2], (string)__args[3], (TransferMethod)__args[4], (MoveMode)__args[5], (LinkProcessingMode)__args[6], (ActionOnExistingFiles)__args[7]); return null;
                case cda.lcbha:
                    return __obj.dbepx((OperationState)__args[0], (scqtq)__args[1]);
                case cda.fgtkb:
                    return __obj.kvcct((string)__args[0], (OperationState)__args[1]);
                case cda.qlowr:
                    return __obj.nrkxz((string)__args[0], (stgmo)__args[1], (System.Boolean)__args[2], (OperationState)__args[3]);
                case cda.hniht:
                    return __obj.eqkqf((string)__args[0]);
                case cda.hzenv:
                    return __obj.ccsvr((string)__args[0], (OperationState)__args[1]);
                case cda.ytjem:
                    return __obj.sypsc((string)__args[0], (OperationState)__args[1]);
                case cda.seaxu:
                    return __obj.yhyeu((tuqaz)__args[0], (System.String[])__args[1], (long)__args[2], (long)__args[3], (int)__args[4], (System.Boolean)__args[5], (OperationState)__args[6]);
                case cda.jvkwb:
                    return __obj.OpenDownloadStream((string)__args[0], (SeekOrigin)__args[1], (Int64)__args[2], (OperationState)__args[3]);
                case cda.ewrtu:
                    return __obj.OpenUploadStream((string)__args[0], (SeekOrigin)__args[1], (Int64)__args[2], (OperationState)__args[3]);
                case cda.sdnvw:
                    __obj.KeepAliveCore((OperationState)__args[0]); return null;
            }

            throw new InvalidOperationException("Invalid asynchronous method.");
        }

        static Task<TResult> CreateTask<TResult, TInnerResult>(Sftp __this, cda __method, cdb<TResult, TInnerResult> __translateResult,
                                                                 Object __state, params Object[] __args)
        {
            // Fill the holder completely before jygnl starts the work, because giaup, the callback
            // handed to jygnl, works from these fields.
            cdc<TResult, TInnerResult> __c = new cdc<TResult, TInnerResult>();
            __c.llrbh = __this;
            __c.mcmgp = __method;
            __c.lilsc = __translateResult;
            // The caller's state becomes the AsyncState of the returned task.
            __c.lxomc = new TaskCompletionSource<TResult>(__state);
            __c.lwoxi = evbzc(__c.llrbh, __c.mcmgp);

            AsyncCallback __asyncCallback = new AsyncCallback(__c.giaup);
            jygnl(true, __c.llrbh, __c.mcmgp, __asyncCallback, __state, __args);
            return __c.lxomc.Task;
        }

        static Task<TResult> CreateTask<TResult>(Sftp __this, cda __method,
                                                   Object __state, params Object[] __args)
        {
            // No translator is passed because the inner and outer results have the same type.
            return CreateTask<TResult, TResult>(__this, __method, null,
                                                  __state, __args);
        }

        internal IAsyncResult BeginConnect(string serverName, AsyncCallback callback, Object state)
        {
            return BeginConnectCore(serverName, Sftp.DefaultPort, (SshParameters)null, callback, state);
        }

        /// <summary>
        /// Begins asynchronous connecting to the server with the specified host name on the default port.
        /// </summary>
        /// <param name="serverName">The host name of the server.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        public System.Threading.Tasks.Task ConnectAsync(string serverName, object state = null)
        {
            // Argument errors come out as exceptions from this call, not as a faulted task.
            return ConnectCoreAsync(serverName, Sftp.DefaultPort, (SshParameters)null, state);
        }

        internal IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, Object state)
        {
            return BeginConnectCore(serverName, serverPort, (SshParameters)null, callback, state);
        }

        /// <summary>
        /// Begins asynchronous connecting to the server with the specified host name and port.
        /// </summary>
        /// <param name="serverName">The host name of the server.</param>
        /// <param name="serverPort">The port number of the SFTP service.</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>Task representing async operation.</returns>
        public System.Threading.Tasks.Task ConnectAsync(string serverName, int serverPort, object state = null)
        {
            return ConnectCoreAsync(serverName, serverPort, (SshParameters)null, state);
        }

        /// <summary>
        /// The true flag makes any call to this overload a compile-time error.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [ObsoleteAttribute("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings.SshParameters instead.", true)]
        internal IAsyncResult BeginConnect(string serverName, int serverPort, SshParameters parameters, AsyncCallback callback, Object state)
        {
            return BeginConnectCore(serverName, serverPort, parameters, callback, state);
        }

        internal void EndConnect(IAsyncResult ar)
        {
            // The "Connect" name is passed to rykmu along with the result.
            rykmu(ar, "Connect");
        }

        internal IAsyncResult BeginConnectCore(string serverName, int serverPort, SshParameters parameters, AsyncCallback callback, Object state)
        {
            if (serverName == null)
                throw new ArgumentNullException(nameof(serverName), "Hostname cannot be null.");

            // Trimming comes before the empty check, so a name of only whitespace is rejected and
            // " host " is used as "host".
            serverName = serverName.Trim();
            if (serverName.Length == 0)
                throw new ArgumentException("Hostname cannot be empty.", nameof(serverName));

            if (!pdnzi.kgwye(serverName))
                throw new ArgumentException("Hostname is invalid.", nameof(serverName));

            // Ports 1 through 65535 are accepted, and 0 and 65536 are rejected.
            if (serverPort < 1 || serverPort > 65535)
                throw zjdis.cpbwk(nameof(serverPort), serverPort, "Port is out of range of valid values.");

            // bbcau runs only after every argument check has passed, just before the operation is
            // queued.
            bbcau();
            // The order of this array must match the fhnaz case in InvokeAsyncMethod: name, port,
            // parameters, job. Each call creates a new OperationState that carries the caller's state.
            return jygnl(false, this, cda.fhnaz, callback, state, new Object[] { serverName, serverPort, parameters, new OperationState(state) });
        }

        internal Task ConnectCoreAsync(string serverName, int serverPort, SshParameters parameters, Object state = null)
        {
            // These checks repeat those in BeginConnectCore and must be kept the same. Because
            // this method is not async, invalid arguments throw to the caller instead of faulting
            // the returned task.
            if (serverName == null)
                throw new ArgumentNullException(nameof(serverName), "Hostname cannot be null.");

            serverName = serverName.Trim();
            if (serverName.Length == 0)
                throw new ArgumentException("Hostname cannot be empty.", nameof(serverName));

            if (!pdnzi.kgwye(serverName))
                throw new ArgumentException("Hostname is invalid.", nameof(serverName));

            if (serverPort < 1 || serverPort > 65535)
                throw zjdis.cpbwk(nameof(serverPort), serverPort, "Port is out of range of valid values.");

            bbcau();
            // The arguments follow the same order as in BeginConnectCore, which is the order the
            // fhnaz case unboxes.
            return CreateTask<object>(this, cda.fhnaz, state, serverName, serverPort, parameters, new OperationState(state));
        }
        #endregion
    }
}
