/*
 * Implements the client side of an SFTP channel over either a session pool or a raw socket.
 * Requests are framed with a 4-byte big-endian length and sent under a lock. Replies are read into
 * a growing receive buffer and matched to requests by a 32-bit id. trpep or ixmgx must run first:
 * they perform the version exchange that fills initData and the extension flags, which later
 * operations read. Each public operation either waits for its own reply (Execute) or sends now and
 * collects the reply later (SendRequest with WaitForReply), so several requests can be
 * outstanding. A reply read by one waiter for another id is parked in pendingRequests, and data
 * replies for reads with a state object are streamed straight into an output stream.
 */
namespace draralor
{
    using Rebex;
    using Rebex.Net;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Net.Sockets;
    using System.Threading;
    using System.IO;

    internal class oqkzr
    {
        /// <summary>
        /// Initial size of packetBuffer; EnsureData doubles it as needed, so it grows 32 KiB, 64
        /// KiB, 128 KiB and so on.
        /// </summary>
        const int DefaultReceiveBufferSize = 32 * 1024;
        /// <summary>
        /// ReadMessage accepts a length field of at most MaxPacketSize - 4, so a whole message
        /// including its 4-byte prefix never exceeds 2 MiB.
        /// </summary>
        const int MaxPacketSize = 2 * 1024 * 1024;

        /// <summary>
        /// Milliseconds; WaitForReply compares it against the elapsed Environment.TickCount
        /// difference while other ids' replies keep arriving.
        /// </summary>
        private int timeout = 60 * 1000;

        /// <summary>
        /// Holds received bytes not yet consumed, always starting at index 0; socketDataLength
        /// counts how many of them are valid.
        /// </summary>
        private byte[] packetBuffer = new byte[DefaultReceiveBufferSize];
        /// <summary>
        /// sendLock serializes use of the shared sendBuffer so two frames never interleave;
        /// receiveLock lets only one thread read from the connection at a time.
        /// </summary>
        private readonly object sendLock = new object();
        private readonly object receiveLock = new object();
        /// <summary>
        /// Maps each outstanding request id to its myunx entry. The entry holds the request, an
        /// optional read state, and a reply slot (nazpa) that another waiter fills when it reads
        /// this id's reply. The dictionary is locked on itself.
        /// </summary>
        private readonly Dictionary<uint, myunx> pendingRequests =
                new Dictionary<uint, myunx>();

        private readonly Sftp sftp;
        private Encoding encoding;
        private aursy brand;
        /// <summary>
        /// Passed to shoaz in bgqhh. It comes from the settings, is forced on for brands wyyxt and
        /// dyedg, and is also forced on when the server advertises posix-rename.
        /// </summary>
        private bool revertSymlink;
        /// <summary>
        /// Version offered in the init request: 3 when DisableSftp4 is set, otherwise 4.
        /// </summary>
        private int sftpVersion;
        /// <summary>
        /// Set only for brand ghndz. It freezes the encoding against the dxbup setter and is passed
        /// to bxaaz when name replies are parsed.
        /// </summary>
        private bool encodeLiterals;
        private pxunt sessionPool;
        private ISocket socket;
        /// <summary>
        /// Number of valid bytes in packetBuffer; it may include part of the next message beyond
        /// the one being parsed.
        /// </summary>
        private int socketDataLength;
        private readonly idvtn sendBuffer;
        private int requestId;
        /// <summary>
        /// TickCount of construction or of the last successful receive, exposed through jzolz.
        /// </summary>
        private int lastUsed;
        private clzoe initData;
        /// <summary>
        /// These four flags are set only in Init, from extensions the server advertised, and gate
        /// aloll, qgtkp, dgxrw and argtb.
        /// </summary>
        private bool usePosixRename;
        private bool supportsStatfs;
        private bool supportsHardlinking;
        private bool supportsFsync;

        /// <summary>
        /// Sets the reply timeout in milliseconds.
        /// </summary>
        public int wvfvk { set => timeout = value; }
        /// <summary>
        /// Negotiated protocol version from the init reply; it is only valid after trpep or ixmgx
        /// has run.
        /// </summary>
        public int iyxqz => initData.fsith;

        public Encoding dxbup
        {
            // Updates both the reply-parsing encoding and sendBuffer's encoding, so requests and
            // replies agree. It is ignored when encodeLiterals is set, and Init overwrites the
            // value when it negotiates.
            set
            {
                if (encodeLiterals)
                {
                    return;
                }

                encoding = value;
                sendBuffer.hgqjm = value;
            }
        }

        public int jzolz => lastUsed;

        /// <summary>
        /// Masks the atomic counter to 0..2^31-1 and substitutes 2^31 for 0. For example, when the
        /// counter wraps to Int32.MinValue, the mask gives 0, which becomes 2147483648. ReadMessage
        /// reports version replies with id 0, so no request ever shares that id.
        /// </summary>
        private UInt32 NextRequestId()
        {
            int start = Interlocked.Increment(ref requestId) & Int32.MaxValue;

            UInt32 result;
            while (true)
            {
                result = (UInt32)start;
                if (result != 0) break;
                result = Int32.MaxValue + 1U;
                break;
            }
            return result;
        }

        /// <summary>
        /// Brand overrides are applied to the encoding parameter before it is stored, so they win:
        /// ghndz forces UTF-8 and encodeLiterals, pnmlt forces UTF-8, and wyyxt or dyedg force
        /// revertSymlink on regardless of the setting.
        /// </summary>
        public oqkzr(Sftp sftp, Encoding encoding, aursy brand)
        {
            this.revertSymlink = sftp.Settings.RevertSymlinkArguments;
            switch (brand)
            {
                case aursy.ghndz:
                    this.encodeLiterals = true;
                    encoding = Encoding.UTF8;
                    break;
                case aursy.pnmlt:
                    encoding = Encoding.UTF8;
                    break;
                case aursy.wyyxt:
                case aursy.dyedg:
                    this.revertSymlink = true;
                    break;
            }

            this.sftp = sftp;
            this.encoding = encoding;
            this.sendBuffer = new idvtn(encoding);
            this.sftpVersion = sftp.Settings.DisableSftp4 ? 3 : 4;
            this.brand = brand;
            this.lastUsed = Environment.TickCount;
        }

        /// <summary>
        /// Binds the channel to a session pool, which SendMessage and EnsureData then prefer over
        /// the socket, and negotiates with the caller's default server type.
        /// </summary>
        public SftpServerType trpep(pxunt pool, SftpServerType defaultServerType, OperationState ct)
        {
            sessionPool = pool;
            return Init(defaultServerType, ct);
        }

        /// <summary>
        /// Binds the channel to a raw socket and negotiates starting from SftpServerType.Unknown.
        /// </summary>
        public SftpServerType ixmgx(ISocket socket, OperationState ct) 
        { 
            this.socket = socket;
            return Init(SftpServerType.Unknown, ct);
        }

        private SftpServerType Init(SftpServerType result, OperationState ct)
        {
            uzcgm request = new uzcgm(sftpVersion);
            SendMessage(request, ct);

            ReadMessage(out ojmox reply);
            sftp.iyptp(request.GetType(), reply, ct);
            CheckReply(reply, typeof(clzoe));
            initData = (clzoe) reply;
            initData.zlyck = brand;

            Encoding enc = EncodingTools.ASCII;
            if (initData.fsith > 3)
            {
                encoding = Encoding.UTF8;
            }
            else
            {
                string charset = initData.uikit("charset@sftp.ws", enc);
                if (charset != null)
                {
                    try { encoding = EncodingTools.GetEncoding(charset); } catch { }
                }
            }

            sendBuffer.hgqjm = encoding;
            string platformInfo = "";
            // Either extension name is accepted. "\r\n" means Windows and "\n" means Unix. A
            // missing value keeps the incoming result, and any other value resets it to Unknown
            // and records the platform note.
            string newline = (initData.uikit("newline", enc) ?? initData.uikit("newline@sftp.ws", enc));
            switch (newline)
            {
                case "\r\n":
                    result = SftpServerType.Windows;
                    break;
                case "\n":
                    result = SftpServerType.Unix;
                    break;
                case null:
                    break;
                default:
                    result = SftpServerType.Unknown;
                    platformInfo = " on an unknown platform";
                    break;
            }

            // The posix-rename extension with value "1" overrides the newline result with Unix. It
            // also enables the extension rename in aloll and forces revertSymlink on.
            if (initData.uikit("posix-rename@openssh.com", enc) == "1")
            {
                result = SftpServerType.Unix;
                usePosixRename = true;
                revertSymlink = true;
            }

            // Only the value "2" enables the statvfs request in qgtkp.
            if (initData.uikit("statvfs@openssh.com", enc) == "2")
            {
                supportsStatfs = true;
            }

            if (initData.uikit("hardlink@openssh.com", enc) == "1")
            {
                supportsHardlinking = true;
            }

            if (initData.uikit("fsync@openssh.com", enc) == "1")
            {
                supportsFsync = true;
            }

            // For Unknown, platformInfo stays as set above. For example, if newline is absent and
            // posix-rename is "1", the result becomes Unix and the log reads "Using SFTP v3 on a
            // Unix-like platform.".
            switch (result)
            {
                case SftpServerType.Windows:
                    platformInfo = " on a Windows-like platform";
                    break;
                case SftpServerType.Unix:
                    platformInfo = " on a Unix-like platform";
                    break;
            }

            sftp.labne(LogLevel.Info, "Info", "Using SFTP v{0}{1}.", new object[] { initData.fsith, platformInfo });
            return result;
        }

        /// <summary>
        /// Status code 2 (no such file) returns null only when throwIfNotFound is false. Every
        /// other status, including OK, reaches CheckReply and throws, because a handle reply is
        /// required.
        /// </summary>
        public rbkfw ljmdm(string path, stgmo access, bool throwIfNotFound, OperationState ct)
        {
            UInt32 id = NextRequestId();
            uldet request = new uldet(id, path, access, initData);
            ojmox reply = Execute(request, id, ct);

            if (reply is ikmir status)
            {
                if (status.qpfhq == 2 && !throwIfNotFound)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(bqlow));
            bqlow handleReply = (bqlow) reply;

            return new rbkfw(handleReply.duhwc);
        }

        /// <summary>
        /// On any status reply, the status is returned through the out parameter. With throwOnError
        /// false the method then returns null; otherwise CheckReply throws. On success the out
        /// status is null.
        /// </summary>
        public rbkfw qyezr(string path, bool throwOnError, out ikmir status, OperationState ct)
        {
            UInt32 id = NextRequestId();
            aoxcw request = new aoxcw(id, path);
            ojmox reply = Execute(request, id, ct);

            status = reply as ikmir;
            if (status != null)
            {
                if (!throwOnError)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(bqlow));
            bqlow handleReply = (bqlow) reply;
            return new rbkfw(handleReply.duhwc);
        }

        /// <summary>
        /// ignoreFailure swallows only exceptions from Execute, such as transport, timeout or
        /// protocol errors. A non-zero status in a reply that did arrive still throws in
        /// CheckReply.
        /// </summary>
        public void tfdbl(rbkfw handle, bool ignoreFailure, OperationState ct)
        {
            uint id = NextRequestId();
            hhtrz request = new hhtrz(id, handle.ojadf);
            ojmox reply;
            try
            { 
                reply = Execute(request, id, ct);
            }
            catch
            {
                if (ignoreFailure)
                {
                    return;
                }

                throw;
            }

            CheckReply(reply, null);
        }

        /// <summary>
        /// A status of 1 (end of file) returns null. Any other status throws, and a data reply
        /// returns its bytes.
        /// </summary>
        public byte[] ushmr(rbkfw handle, long offset, int length, OperationState ct)
        {
            uint id = NextRequestId();
            qnxag request = new qnxag(id, handle.ojadf, offset, length);
            ojmox reply = Execute(request, id, ct);

            if (reply is ikmir status)
            {
                if (status.qpfhq == 1)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(ursnb));
            ursnb data = (ursnb) reply;
            return data.jtvpd;
        }

        /// <summary>
        /// The id is stored in the state before sending, so that when ReadMessage sees this id's
        /// data reply, ProcessData can stream it into the state's output and tag the result with
        /// the id. Collect the result with gkuxe.
        /// </summary>
        public void qjsbq(rbkfw handle, long offset, int length, yprqf state, OperationState ct)
        {
            uint id = NextRequestId();
            state.blojt = id;
            qnxag request = new qnxag(id, handle.ojadf, offset, length);
            SendRequest(request, id, state, ct);
        }

        /// <summary>
        /// The reply is the small ursnb built by ProcessData, so the method returns its count
        /// rather than the bytes, or null at end of file. The logging call passes typeof(qnxag)
        /// because the original request object isn't at hand.
        /// </summary>
        public int? gkuxe(uint id, OperationState ct)
        {
            ojmox reply = WaitForReply(id, false);
            sftp.iyptp(typeof(qnxag), reply, ct);

            if (reply is ikmir status)
            {
                if (status.qpfhq == 1)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(ursnb));
            ursnb data = (ursnb) reply;
            return data.wzzaa;
        }

        public void omfqo(rbkfw handle, long offset, byte[] data, int index, int count, OperationState ct)
        {
            UInt32 id = NextRequestId();
            qwktf request = new qwktf(id, handle.ojadf, offset, data, index, count);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// Sends without waiting and returns the id. Each id must later be passed to unpnw, or its
        /// entry stays in pendingRequests.
        /// </summary>
        public uint hpzls(rbkfw handle, long offset, byte[] data, int index, int count, OperationState ct)
        {
            UInt32 id = NextRequestId();
            qwktf request = new qwktf(id, handle.ojadf, offset, data, index, count);
            SendRequest(request, id, null, ct);
            return id;
        }

        /// <summary>
        /// Waits for the status reply of a write sent by hpzls and throws on any non-zero code.
        /// </summary>
        public void unpnw(UInt32 id, OperationState ct)
        {
            ojmox reply = WaitForReply(id, false);
            sftp.iyptp(typeof(qwktf), reply, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// Any status reply returns null when throwOnError is false. The returned item has no name
        /// or path, only the attributes.
        /// </summary>
        public Rebex.Net.SftpItem ctlvc(rbkfw handle, aaudo flags, bool throwOnError, OperationState ct)
        {
            UInt32 id = NextRequestId();
            tkthx request = new tkthx(id, handle.ojadf, flags, initData.fsith);
            ojmox reply = Execute(request, id, ct);

            if (reply is ikmir)
            {
                if (!throwOnError)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(nejkh));
            nejkh attributes = (nejkh) reply;
            return new Rebex.Net.SftpItem((string)null, (string)null, attributes.anros);
        }

        /// <summary>
        /// Codes 2 and 10 (no such file or path) follow throwIfNotFound, code 3 (permission denied)
        /// follows throwOnPermissionDenied, and code 4 (failure) follows throwOnFailure. Any other
        /// status throws in CheckReply. The out status is null when attributes came back, and the
        /// path serves as both name and full path of the item.
        /// </summary>
        public Rebex.Net.SftpItem tnaqe(string path, bool resolveAll, bool throwIfNotFound, bool throwOnPermissionDenied, bool throwOnFailure, aaudo flags, out ikmir status, OperationState ct)
        {
            UInt32 id = NextRequestId();
            nmyah request = new nmyah(id, path, resolveAll, flags, initData.fsith);
            ojmox reply = Execute(request, id, ct);
            status = reply as ikmir;

            if (status != null)
            {
                if (status.qpfhq == 2 && !throwIfNotFound)
                {
                    return null;
                }

                if (status.qpfhq == 10 && !throwIfNotFound)
                {
                    return null;
                }

                if (status.qpfhq == 3 && !throwOnPermissionDenied)
                {
                    return null;
                }

                if (status.qpfhq == 4 && !throwOnFailure)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(nejkh));
            nejkh attributes = (nejkh) reply;
            return new Rebex.Net.SftpItem(path, path, attributes.anros);
        }

        /// <summary>
        /// Sets attributes by path; initData is passed so the request can encode them for the
        /// negotiated version.
        /// </summary>
        public void cqlmf(string path, SftpAttributes attributes, OperationState ct)
        {
            UInt32 id = NextRequestId();
            entrp request = new entrp(id, path, attributes, initData);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// Same as cqlmf but addressed by an open handle.
        /// </summary>
        public void gegvd(rbkfw handle, SftpAttributes attributes, OperationState ct)
        {
            UInt32 id = NextRequestId();
            snigv request = new snigv(id, handle.ojadf, attributes, initData);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// Returns one batch of entries per call. Status 1 (end of file) returns null to end the
        /// listing, and other statuses throw.
        /// </summary>
        public Rebex.Net.SftpItem[] gznnd(rbkfw handle, OperationState ct)
        {
            uint id = NextRequestId();
            pvuqe request = new pvuqe(id, handle.ojadf);
            ojmox reply = Execute(request, id, ct);

            if (reply is ikmir status)
            {
                if (status.qpfhq == 1)
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(bxaaz));
            bxaaz names = (bxaaz) reply;
            return names.hgrwi;
        }

        public void ftwux(string path, OperationState ct)
        {
            uint id = NextRequestId();
            sldeb request = new sldeb(id, path);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// Status-only request; initData is passed so the request can depend on the negotiated
        /// version.
        /// </summary>
        public void dtffo(string path, OperationState ct)
        {
            UInt32 id = NextRequestId();
            onxrq request = new onxrq(id, path, initData);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        public void mzzvk(string path, OperationState ct)
        {
            UInt32 id = NextRequestId();
            oqzjd request = new oqzjd(id, path);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// The extension rename is used only when both an overwrite is requested and the server
        /// advertised posix-rename. Otherwise the standard rename request is sent.
        /// </summary>
        public void aloll(string oldPath, string newPath, bool overwrite, OperationState ct)
        {
            UInt32 id = NextRequestId();
            ojmox request;
            if (overwrite && usePosixRename)
            {
                request = new pagzf(id, oldPath, newPath);
            }
            else
            {
                request = new pnemo(id, oldPath, newPath);
            }

            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// A status reply of any code doesn't throw. It comes back as an SftpException in error,
        /// with a null result and algorithm. The expected reply type comes from the request's
        /// twcav.
        /// </summary>
        public byte[] rdmfm(tuqaz algorithms, string path, long fromOffset, long toOffset, int blockSize, out string algorithm, out SftpException error, OperationState ct)
        {
            uint id = NextRequestId();
            rmtyj request = new rmtyj(id, algorithms, path, fromOffset, toOffset, blockSize);
            ojmox reply = Execute(request, id, ct);

            if (reply is ikmir status)
            {
                algorithm = null;
                error = new SftpException(status);
                return null;
            }

            CheckReply(reply, request.twcav);
            dgpel checksum = (dgpel) reply;
            algorithm = checksum.haqhx;
            error = null;
            return checksum.fzqds;
        }

        /// <summary>
        /// The statvfs extension request is chosen only when the server advertised it. Both
        /// variants are dltcm requests, so their extended reply is parsed by the request itself in
        /// ReadMessage.
        /// </summary>
        public SftpFileSystemInfo qgtkp(string path, OperationState ct)
        {
            UInt32 id = NextRequestId();
            dltcm request;
            if (supportsStatfs)
            {
                request = new vpsfh(id, path);
            }
            else
            {
                request = new wcpao(id, path);
            }

            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, request.twcav);
            hwbtt info = (hwbtt) reply;
            return info.nhpbl();
        }

        /// <summary>
        /// Throws before anything is sent when the hardlink extension wasn't advertised, so no
        /// request id is consumed.
        /// </summary>
        public void dgxrw(string oldpath, string newpath, OperationState ct)
        {
            if (!supportsHardlinking)
            {
                throw new SftpException(licmh.cubxy("The '{0}' extension is not supported.", new object[] { "hardlink@openssh.com" }), SftpExceptionStatus.OperationFailure);
            }

            UInt32 id = NextRequestId();
            dltcm request = new lzpna(id, oldpath, newpath);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, request.twcav);
        }

        /// <summary>
        /// Same advertised-extension gate as dgxrw, for fsync.
        /// </summary>
        public void argtb(rbkfw handle, OperationState ct)
        {
            if (!supportsFsync)
            {
                throw new SftpException(licmh.cubxy("The '{0}' extension is not supported.", new object[] { "fsync@openssh.com" }), SftpExceptionStatus.OperationFailure);
            }

            UInt32 id = NextRequestId();
            dltcm request = new rqtlz(id, handle.ojadf);
            ojmox reply = Execute(request, id, ct);

            CheckReply(reply, request.twcav);
        }

        /// <summary>
        /// Any status throws. A name reply must carry exactly one item, whose Name is returned;
        /// zero or several items are treated as a protocol violation.
        /// </summary>
        public string ilgyt(string path, OperationState ct)
        {
            UInt32 id = NextRequestId();
            ixzba request = new ixzba(id, path);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, typeof(bxaaz));
            bxaaz names = (bxaaz) reply;
            Rebex.Net.SftpItem[] items = names.hgrwi;
            if (items.Length != 1)
            {
                throw new SftpException("A name reply with a single item was expected.", SftpExceptionStatus.ServerProtocolViolation);
            }

            return items[0].Name;
        }

        /// <summary>
        /// Status 2 always returns null. Status 4 returns null only when throwOnFailure is false,
        /// and every other status throws.
        /// </summary>
        public string helkc(string path, bool throwOnFailure, OperationState ct)
        {
            uint id = NextRequestId();
            bdoin request = new bdoin(id, path);
            ojmox reply = Execute(request, id, ct);

            if (reply is ikmir status)
            {
                if (status.qpfhq == 2 || (!throwOnFailure && status.qpfhq == 4))
                {
                    return null;
                }
            }

            CheckReply(reply, typeof(bxaaz));
            bxaaz names = (bxaaz) reply;
            Rebex.Net.SftpItem[] items = names.hgrwi;
            if (items.Length != 1)
            {
                throw new SftpException("A name reply with a single item was expected.", SftpExceptionStatus.ServerProtocolViolation);
            }

            return items[0].Name;
        }

        /// <summary>
        /// Status-only request; revertSymlink is passed along with both paths.
        /// </summary>
        public void bgqhh(string sourcePath, string destinationPath, OperationState ct)
        {
            UInt32 id = NextRequestId();
            shoaz request = new shoaz(id, sourcePath, destinationPath, this.revertSymlink);
            ojmox reply = Execute(request, id, ct);
            CheckReply(reply, null);
        }

        /// <summary>
        /// A reply of the expected type passes. A non-status reply of another type is a protocol
        /// violation, and a status with a non-zero code becomes an SftpException built from it. An
        /// OK status passes only when expectedType is null. For example, code 0 where a handle is
        /// expected throws "Unexpected reply".
        /// </summary>
        static private void CheckReply(ojmox reply, Type expectedType)
        {
            if (reply.GetType() == expectedType)
            {
                return;
            }

            ikmir status = reply as ikmir;
            if (status == null)
            {
                throw new SftpException(licmh.cubxy("Unexpected reply {0} was received.", new object[] { reply.GetType().Name }), SftpExceptionStatus.ServerProtocolViolation);
            }

            if (status.qpfhq != 0)
            {
                throw new SftpException(status);
            }

            if (expectedType == null)
            {
                return;
            }

            throw new SftpException(licmh.cubxy("Unexpected reply {0} was received.", new object[] { reply.GetType().Name }), SftpExceptionStatus.ServerProtocolViolation);
        }

        /// <summary>
        /// Four zero bytes reserve room for the length, and the message serializes after them. The
        /// length is then backfilled big-endian, excluding the prefix. For example, a 13-byte body
        /// gives 00 00 00 0D and sends 17 bytes. The logging callback runs outside the lock, after
        /// the send.
        /// </summary>
        private void SendMessage(ojmox message, OperationState ct)
        {
            lock (sendLock)
            {
                sendBuffer.SetLength(0);
                sendBuffer.WriteByte(0);
                sendBuffer.WriteByte(0);
                sendBuffer.WriteByte(0);
                sendBuffer.WriteByte(0);
                message.nqvsx(sendBuffer);
                byte[] buffer = sendBuffer.GetBuffer();
                int length = (int) sendBuffer.Length - 4;
                buffer[0] = (byte) (length >> 24 & 0XFF);
                buffer[1] = (byte) (length >> 16 & 0XFF);
                buffer[2] = (byte) (length >> 8 & 0XFF);
                buffer[3] = (byte) (length >> 0 & 0XFF);

                if (sessionPool != null)
                {
                    sessionPool.ddolf(buffer, 0, length + 4);
                }
                else
                {
                    socket.Send(buffer, 0, length + 4, SocketFlags.None);
                }

                sendBuffer.SetLength(0);
            }

            sftp.swrdd(message, ct);
        }

        /// <summary>
        /// The entry is registered before sending, so a reply read by another thread even before
        /// SendMessage returns finds its slot. If sending fails, the entry is removed and the
        /// exception is rethrown.
        /// </summary>
        private void SendRequest(ojmox request, uint id, yprqf state, OperationState ct)
        {
            lock (pendingRequests)
            {
                pendingRequests.Add(id, new myunx(request, state));
            }

            try
            {
                SendMessage(request, ct);
            }
            catch
            {
                lock (pendingRequests)
                {
                    pendingRequests.Remove(id);
                    throw;
                }
            }
        }

        /// <summary>
        /// Synchronous round trip: register and send, block for this id's reply, and pass the
        /// request type and reply to the sftp callback.
        /// </summary>
        private ojmox Execute(ojmox request, uint id, OperationState ct)
        {
            SendRequest(request, id, null, ct);
            ojmox reply = WaitForReply(id, false);
            sftp.iyptp(request.GetType(), reply, ct);
            return reply;
        }

        /// <summary>
        /// id must already be registered by SendRequest, or the dictionary indexer throws. Each
        /// pass first checks whether another reader has parked this id's reply. If not, it reads
        /// one message: its own reply ends the loop, another id's reply is parked in that entry's
        /// slot, and an unknown or already-filled id throws.
        /// </summary>
        private ojmox WaitForReply(uint id, bool nonBlocking)
        {
            ojmox reply;
            int start = Environment.TickCount;
            while (true)
            {
                lock (receiveLock)
                {
                    lock (pendingRequests)
                    {
                        myunx pending = pendingRequests[id];
                        if (pending.nazpa != null)
                        {
                            pendingRequests.Remove(id);
                            reply = pending.nazpa;
                            break;
                        }
                    }

                    // Non-blocking mode returns null only when nothing is buffered and the
                    // connection isn't readable. Buffered bytes are always parsed first.
                    if (nonBlocking)
                    {
                        if (socketDataLength == 0)
                        {
                            bool readable;
                            if (sessionPool != null)
                            {
                                readable = sessionPool.xyqnm.Poll(0, SocketSelectMode.SelectRead);
                            }
                            else
                            {
                                readable = socket.Poll(0, SocketSelectMode.SelectRead);
                            }

                            if (!readable)
                            {
                                reply = null;
                                break;
                            }
                        }
                    }

                    UInt32 replyId = ReadMessage(out ojmox message);

                    lock (pendingRequests)
                    {
                        if (replyId == id)
                        {
                            pendingRequests.Remove(id);
                            reply = message;
                            break;
                        }
                        else
                        {
                            if (pendingRequests.TryGetValue(replyId, out myunx other) && other.nazpa == null)
                            {
                                other.nazpa = message;
                            }
                            else
                            {
                                throw new SftpException("Reply for an unknown request was received.", SftpExceptionStatus.ServerProtocolViolation);
                            }
                        }
                    }
                }

                if (nonBlocking)
                {
                    return null;
                }

                // The timeout is checked only between messages for other ids. Subtracting
                // TickCount values stays correct across its wraparound.
                if (Environment.TickCount - start <= timeout)
                {
                    continue;
                }

                throw new SftpException("Timeout exceeded.", SftpExceptionStatus.ServerProtocolViolation);
            }
            return reply;
        }

        /// <summary>
        /// The buffer doubles from its current size until the requested length fits, and buffered
        /// bytes are preserved. For example, needing 100000 bytes with a 32768-byte buffer grows it
        /// to 65536, then to 131072. Receives may return more than needed, and the surplus stays
        /// buffered for the next message. A zero-byte receive means the peer closed the connection.
        /// </summary>
        private void EnsureData(int length)
        {
            if (length > packetBuffer.Length)
            {
                int newSize = packetBuffer.Length;
                while (newSize < length)
                {
                    newSize *= 2;
                }

                byte[] newBuffer = new byte[newSize];
                Array.Copy(packetBuffer, 0, newBuffer, 0, socketDataLength);
                packetBuffer = newBuffer;
            }

            while (socketDataLength < length)
            {
                int received;
                if (sessionPool != null)
                {
                    received = sessionPool.oypfp(packetBuffer, socketDataLength, packetBuffer.Length - socketDataLength);
                }
                else
                {
                    received = socket.Receive(packetBuffer, socketDataLength, packetBuffer.Length - socketDataLength, SocketFlags.None);
                }

                if (received == 0)
                {
                    throw new SftpException("The server has closed the connection.", SftpExceptionStatus.ConnectionClosed);
                }

                lastUsed = Environment.TickCount;
                socketDataLength += received;
            }
        }

        /// <summary>
        /// Reads a big-endian unsigned 32-bit value; for example, bytes 00 00 01 00 give 256.
        /// </summary>
        static public uint tayme(byte[] data, int offset)
        {
            uint result = ((uint) data[offset + 0] << 24) +
                          ((uint) data[offset + 1] << 16) +
                          ((uint) data[offset + 2] << 8) +
                          ((uint) data[offset + 3]);
            return result;
        }

        /// <summary>
        /// Returns the reply's request id, or 0 for a version reply, and the parsed message. The
        /// length must be at least 5, covering the type byte plus the request id. messageSize adds
        /// the 4-byte prefix. Parsers receive the span starting at the type byte.
        /// </summary>
        private uint ReadMessage(out ojmox message)
        {
            uint replyId;
            int messageSize;
            while (true)
            {
                const int lengthSize = 4;
                EnsureData(lengthSize);
                uint length = tayme(packetBuffer, 0);
                if (length >= 5 && length <= MaxPacketSize - 4) // message type + request id
                {
                    messageSize = (int) length + 4; // message size = length of packet + 32-bit integer data field length
                    EnsureData(messageSize);
                    break;
                }

                // Before init completes, bytes with a bad length are logged and the whole buffer
                // is discarded, then reading resumes. After init, a bad length is a protocol
                // violation.
                if (initData != null)
                {
                    throw new SftpException(licmh.cubxy("Message with invalid length {0} was received.", new object[] { length }), SftpExceptionStatus.ServerProtocolViolation);
                }
                else
                {
                    sftp.labne(LogLevel.Info, "Info", "Received invalid SFTP data, ignoring {0} bytes.", new object[] { socketDataLength });
                }

                socketDataLength = 0;
            }

            try
            {
                byte messageType = packetBuffer[4];
                // Type 2 is the version reply, which carries no request id.
                if (messageType == 2)
                {
                    message = new clzoe(packetBuffer, 4, messageSize - 4, encoding);
                    replyId = 0;
                }
                else
                {
                    uint id = tayme(packetBuffer, 5);

                    myunx pending;
                    yprqf state;
                    lock (pendingRequests)
                    {
                        // The reply must belong to a registered request whose slot is still empty.
                        // The read state is taken only for data replies, so other reply types for
                        // a pipelined read are parsed normally.
                        if (pendingRequests.TryGetValue(id, out pending) && pending.nazpa == null)
                        {
                            if (messageType == 103)
                            {
                                state = pending.stobc;
                            }
                            else
                            {
                                state = null;
                            }
                        }
                        else
                        {
                            throw new SftpException("Reply for an unknown request was received.", SftpExceptionStatus.ServerProtocolViolation);
                        }
                    }

                    switch (messageType)
                    {
                        case 101 /*SSH_FXP_STATUS*/:
                            message = new ikmir(packetBuffer, 4, messageSize - 4, encoding);
                            break;
                        case 102 /*SSH_FXP_HANDLE*/:
                            message = new bqlow(packetBuffer, 4, messageSize - 4, encoding);
                            break;
                        case 103 /*SSH_FXP_DATA*/:
                            if (state != null)
                            {
                                message = ProcessData(state, packetBuffer, 4, messageSize - 4);
                            }
                            else
                            {
                                message = new ursnb(packetBuffer, 4, messageSize - 4, encoding);
                            }

                            break;
                        case 104 /*SSH_FXP_NAME*/:
                            message = new bxaaz(packetBuffer, 4, messageSize - 4, encoding, initData.fsith, this.encodeLiterals);
                            break;
                        case 105: /*SSH_FXP_ATTRS*/
                            message = new nejkh(packetBuffer, 4, messageSize - 4, encoding, initData.fsith);
                            break;
                        case 201 /*SSH_FXP_EXTENDED_REPLY*/:
                            // Extended replies can only be parsed by the dltcm request that asked
                            // for them, so any other originating request is a protocol violation.
                            if (!(pending.kgccp is dltcm extendedRequest))
                            {
                                throw new SftpException("Unexpected reply {0} was received.", SftpExceptionStatus.ServerProtocolViolation);
                            }

                            message = extendedRequest.redva(packetBuffer, 4, messageSize - 4, encoding);
                            break;
                        default:
                            throw new SftpException(licmh.cubxy("Unsupported reply {0} was received.", new object[] { messageType }), SftpExceptionStatus.ServerProtocolViolation);
                    }

                    replyId = id;
                }
            }
            finally
            {
                // Runs even when parsing throws, so the faulty message is consumed, and any
                // following bytes are shifted to index 0.
                socketDataLength -= messageSize;
                Array.Copy(packetBuffer, messageSize, packetBuffer, 0, socketDataLength);
            }

            return replyId;
        }

        /// <summary>
        /// The body is laid out as a 1-byte type, a 4-byte id, a 4-byte length and then the data,
        /// so at least 9 bytes are required and the data may not exceed 65536 bytes. For example,
        /// count 100 with a length field of 91 passes, since 91 equals the 91 bytes left.
        /// </summary>
        private ojmox ProcessData(yprqf request, byte[] data, int offset, int count)
        {
            int headerLength = 1 + 4 + 4;
            if (count < headerLength)
            {
                throw new InvalidOperationException("Not enough data.");
            }

            offset += 5;
            count -= 5;

            int dataLength = (int) tayme(data, offset);
            offset += 4;
            count -= 4;

            if (dataLength > 65536 || dataLength < 0)
            {
                throw new InvalidOperationException("Data too long.");
            }

            if (dataLength > count)
            {
                throw new InvalidOperationException("Not enough data.");
            }

            try
            {
                // Nothing is written once pllox is set on the shared state, which happens after a
                // reply whose length differs from the requested tqffh.
                umvbq state = request.khhok;
                if (!state.pllox)
                {
                    System.IO.Stream output = state.abcma;
                    // When bbtre is set, each LF not preceded by CR is written as CR LF. zddxa
                    // carries the last byte across calls, so a CR ending one chunk prevents
                    // doubling an LF that starts the next. For example, "a\nb" after a non-CR byte
                    // is written as "a", CR, LF, "b".
                    if (state.bbtre)
                    {
                        int lastWritten = offset;
                        for (int i = 0; i < dataLength; i++)
                        {
                            int position = i + offset;

                            if (data[position] == 10 && state.zddxa != 13)
                            {
                                output.Write(data, lastWritten, position - lastWritten);
                                output.WriteByte(13);
                                output.WriteByte(10);
                                lastWritten = position + 1;
                            }

                            state.zddxa = data[position];
                        }

                        output.Write(data, lastWritten, dataLength + offset - lastWritten);
                    }
                    else
                    {
                        output.Write(data, offset, dataLength);
                    }

                    if (request.tqffh != dataLength)
                    {
                        state.pllox = true;
                    }
                }
            }
            catch (Exception ex)
            {
                request.haitd = ex;
            }

            // The returned reply carries only the id and the byte count, because the bytes have
            // already gone to the output.
            return new ursnb(request.blojt, dataLength);
        }
    }
}
