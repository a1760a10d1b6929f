/*
 * Gathers shared definitions for the SSH, TLS, file-system and cryptography layers: integer-cast
 * defaults, size constants, SSH algorithm name strings, message and negotiation enums, and
 * contracts whose parameter types are declared elsewhere in the namespace. No member here has a
 * body, and only the RekeyState struct holds data. The const fields are compiled into each caller.
 * The enums fix numeric values, several of them with byte storage. Many interfaces pair their
 * operations, as in node-or-path overloads, Sign and Verify, or Encode and Decode.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace draralor
{
    static class SshDefaults
    {
        /// <summary>
        /// Cast from an integer, so the default can be any SshOptions bit pattern, named or not; as
        /// a const it is compiled into each use.
        /// </summary>
        public const Rebex.Net.SshOptions Options = (Rebex.Net.SshOptions)2097152;
    }

    static class PaddingLengths
    {
        internal const int Short = 15;

        internal const int Block = 16;
    }

    static partial class SshAlgorithmNames
    {
        /// <summary>
        /// The members are const strings, so they can serve as switch case labels and attribute
        /// arguments; partial lets other declarations of this class add more names. Each ECDSA name
        /// is "ecdsa-sha2-" followed by a curve identifier.
        /// </summary>
        public const string EcdsaNistP256 = "ecdsa-sha2-nistp256";

        public const string EcdsaNistP384 = "ecdsa-sha2-nistp384";

        public const string EcdsaNistP521 = "ecdsa-sha2-nistp521";


        public const string EcdsaBrainpoolP256 = "ecdsa-sha2-brainpoolp256r1";

        public const string EcdsaBrainpoolP384 = "ecdsa-sha2-brainpoolp384r1";

        public const string EcdsaBrainpoolP512 = "ecdsa-sha2-brainpoolp512r1";


        public const string EcdsaSecp256k1 = "ecdsa-sha2-secp256k1";

        public const string EcdsaCurve25519 = "ecdsa-sha2-curve25519";


        /// <summary>
        /// Begins each of the eight Ecdh* names below; the Ecdsa names differ at the fourth
        /// character ("ecds" against "ecdh"), so a StartsWith test on this prefix does not match
        /// them.
        /// </summary>
        public const string EcdhPrefix = "ecdh-";

        public const string EcdhNistP256 = "ecdh-sha2-nistp256";

        public const string EcdhNistP384 = "ecdh-sha2-nistp384";

        public const string EcdhNistP521 = "ecdh-sha2-nistp521";


        public const string EcdhBrainpoolP256 = "ecdh-sha2-brainpoolp256r1";

        public const string EcdhBrainpoolP384 = "ecdh-sha2-brainpoolp384r1";

        public const string EcdhBrainpoolP512 = "ecdh-sha2-brainpoolp512r1";


        public const string EcdhSecp256k1 = "ecdh-sha2-secp256k1";

        public const string EcdhCurve25519 = "ecdh-sha2-curve25519";


        public const string Ed25519 = "ssh-ed25519";

        public const string Curve25519Sha256 = "curve25519-sha256";


        public const string Dss = "ssh-dss";
        public const string Rsa = "ssh-rsa";
        public const string Ed25519Sha512 = "ed25519-sha512";


        /// <summary>
        /// Bare tokens and a separator kept apart from the full names; for example, DhName +
        /// Separator + Sha2Name forms "dh-sha2".
        /// </summary>
        public const string RsaName = "rsa";
        public const string DsaName = "dsa";
        public const string DhName = "dh";

        public const string Sha2Name = "sha2";
        public const string Separator = "-";


        public const string X509Dss = "x509v3-sign-dss";

        public const string X509Rsa = "x509v3-sign-rsa";
    }

    /// <summary>
    /// Byte-backed, so each value fits in 0 to 255. Members without an initializer count up from
    /// the previous one: ServiceAccept is 21 and UserAuthRequest 22; KexDhInit is 41 through
    /// KexHybrid at 51, with NewKeys at 49; UserAuthPkOk is 71.
    /// </summary>
    enum SshMessageType : byte
    {
        None = 0,

        ExtInfo = 10,

        ServiceRequest = 20,

        ServiceAccept,

        UserAuthRequest,


        KexInit = 30,

        /// <summary>
        /// Inserting or reordering a member between here and KexHybrid shifts every later implicit
        /// value, moving NewKeys off 49.
        /// </summary>
        KexEcdhInit = 40,

        KexDhInit,

        KexDhReply,

        KexEcdhReply,

        KexGexRequest,

        KexGexGroup,

        KexGexInit,

        KexGexReply,

        KexReserved,

        NewKeys,

        KexGuess,

        KexHybrid,


        KexEcmqv = 60,

        UserAuthBanner = 70,

        UserAuthPkOk,


        GlobalRequest = 80,


        Reserved = 90,


        ChannelOpen = 100,
    }

    /// <summary>
    /// The arrays are reference types, so copying this struct copies only the references, and both
    /// copies share the same SharedSecret, ExchangeHash and SessionId arrays. default(RekeyState)
    /// has all four fields null.
    /// </summary>
    struct RekeyState
    {
        public string Algorithm;
        public byte[] SharedSecret;
        public byte[] ExchangeHash;
        public byte[] SessionId;
    }


    /// <summary>
    /// Numbered 1 to 13 with no zero member, so default(SshNegotiationItem) is unnamed;
    /// FirstKexFollows, Reserved and Extension follow the ten algorithm-list items.
    /// </summary>
    enum SshNegotiationItem : int
    {
        KeyExchange = 1,

        HostKey = 2,

        EncryptionClientToServer = 3,

        EncryptionServerToClient = 4,

        MacClientToServer = 5,

        MacServerToClient = 6,

        CompressionClientToServer = 7,

        CompressionServerToClient = 8,

        LanguageClientToServer = 9,


        LanguageServerToClient = 10,

        FirstKexFollows = 11,

        Reserved = 12,


        Extension = 13,
    }





    interface IByteReader
    {
        int Read(byte[] buffer, int offset, int count);
    }

    interface ISegmentSource<T0>
    {
        /// <summary>
        /// ArraySegment is a struct view onto an array, not a copy, so the action sees the source's
        /// own array between Offset and Offset + Count.
        /// </summary>
        void ForEachSegment(Action<ArraySegment<T0>> action);
    }

    /// <summary>
    /// Each lookup comes in a plain form and a generic form; TNode must be a reference type
    /// assignable to mjaeq.
    /// </summary>
    interface INodeResolver
    {
        IEnumerable<mjaeq> GetNodes(IEnumerable<dxtkw> paths);

        IEnumerable<TNode> GetNodes<TNode>(IEnumerable<dxtkw> paths)
            where TNode : class, mjaeq;

        mjaeq GetNode(dxtkw path);

        TNode GetNode<TNode>(dxtkw path)
            where TNode : class, mjaeq;

        bool Exists(dxtkw path);

        bool Exists(mjaeq node);

        arifr GetCapabilities();
    }

    interface IReadOnlyBuffer<T0>
    {
        T0 this[int index]
        {
            get;
        }

        int Count
        {
            get;
        }
    }

    interface ISettingsEntry
    {
        void SetEnabled(bool enabled);

        void SetValue(iazol value);
    }

    /// <summary>
    /// Extends ISettingsEntry, so a reader also exposes SetEnabled and SetValue besides GetValue.
    /// </summary>
    interface ISettingsEntryReader : ISettingsEntry
    {
        iazol GetValue();
    }

    interface IConnectionStatus
    {
        bool IsConnected
        {
            get;
        }
    }

    interface IEventSink
    {
        void Notify(estfw value);
    }

    interface IAsyncReader
    { 
        Task<int> ReadAsync();

        string Name
        {
            get;
        }

    }


    interface IStateStore
    {
        object GetValue(string key);

        void SetValue(string key, object value);
    }

    interface IRecordEncoder
    {
        mmylx<nklao> EncodeRecord(dzieq<byte> data, TlsContentType contentType, deqwe<fzxeg> handshakes, czyhz context);
        mmylx<nklao> EncodeRecord(dzieq<byte> data, TlsContentType contentType, fwocq version, deqwe<fzxeg> handshakes, czyhz context);
    }

    /// <summary>
    /// Because the return type is not void, invoking a multicast instance yields only the last
    /// handler's bool.
    /// </summary>
    delegate bool SessionErrorHandler(vujbm log, int sessionObjectId, Exception error);

    interface ISessionFactory : dsoxq
    {
        zhdiz CreateSession(eroju transport, int sessionId, vujbm log, dzgdv settings);
    }

    /// <summary>
    /// Versions, Ciphers and ServerName have setters, so callers can replace them; Sessions has
    /// only a getter, so its reference cannot be replaced through this interface.
    /// </summary>
    interface ITlsSettings
    {
        deqwe<vjhkd> Versions { get; set; }

        deqwe<Rebex.Net.TlsCipher> Ciphers { get; set; }

        hbeuc<hfpoe> Sessions { get; }

        bool IsServer { get; }

        string ServerName { get; set; }

        bool Validate();

        bool IsResumable();
    }


    /// <summary>
    /// Three bool-returning hooks, each given a received and a sent value plus a reason or error:
    /// message-level alerts use bgtxa, while record-level alerts and record errors use nntla.
    /// </summary>
    interface IAlertPolicy
    {
        bool HandleMessageAlert(bgtxa received, bgtxa sent, AlertReason reason);

        bool HandleRecordAlert(nntla received, nntla sent, AlertReason reason);

        bool HandleRecordError(nntla received, nntla sent, sbnsj error);
    }

    /// <summary>
    /// Byte-backed. Implicit values continue from the last explicit one: CertificateUnobtainable is
    /// 111, so UnrecognizedName is 112 and so on up to NoApplicationProtocol at 117; Unknown at
    /// 254, declared before them, does not affect this.
    /// </summary>
    enum AlertReason : byte
    {
        None = 0,

        Closed = 1,

        ProtocolError = 2,

        HandshakeFailed = 4,

        Timeout = 5,

        ConnectionReset = 8,

        DecryptError = 11,

        CertificateError = 13,

        InternalError = 15,


        BadRecordMac = 20,

        RecordOverflow = 24,


        Unknown = 254,

        CertificateUnobtainable = 111,

        UnrecognizedName,

        BadCertificateStatusResponse,

        BadCertificateHashValue,

        UnknownPskIdentity,

        CertificateRequired,

        NoApplicationProtocol
    }

    /// <summary>
    /// Each flag is its own bit; All is 31, the union of the five (1+2+4+8+16), so (flags &amp;
    /// All) == flags holds for any combination of named flags.
    /// </summary>
    [Flags]
    enum ChangeFlags : int
    {
        None = 0,

        Size = 1,

        Permissions = 2,

        Owner = 4,

        AccessTime = 8,

        ModifyTime = 16,

        All = 31
    }

    /// <summary>
    /// Most operations come in a node (mjaeq) form and a path (dxtkw) form, and the mutating ones
    /// return a mjaeq. Move covers all four source and target combinations, while CreateFile covers
    /// three. Through INodeResolver, implementers also supply the node lookups and Exists checks.
    /// </summary>
    interface IFileSystemProvider : frrxi, djtzj, IDisposable, INodeResolver
    {
        string Name
        {
            get;
        }

        dhzpv Options
        {
            get;
        }

        object Tag
        {
            get;
            set;
        }

        mjaeq CreateDirectory(mjaeq parent, mjaeq child);

        mjaeq CreateDirectory(dxtkw parent, mjaeq child);

        mjaeq Rename(mjaeq node, string newName);

        mjaeq Rename(dxtkw path, string newName);

        mjaeq CreateFile(mjaeq parent, mjaeq child);

        mjaeq CreateFile(mjaeq parent, dxtkw child);

        mjaeq CreateFile(dxtkw parent, mjaeq child);

        mjaeq Move(mjaeq source, mjaeq target);

        mjaeq Move(dxtkw source, dxtkw target);

        mjaeq Move(dxtkw source, mjaeq target);

        mjaeq Move(mjaeq source, dxtkw target);

        mjaeq Delete(mjaeq node);

        mjaeq Delete(dxtkw path);

        Rebex.IO.FileSystem.NodeContent GetContent(dxtkw path, Rebex.IO.FileSystem.NodeContentParameters parameters);

        Rebex.IO.FileSystem.NodeContent GetContent(mjaeq node, Rebex.IO.FileSystem.NodeContentParameters parameters);

        mjaeq SaveContent(dxtkw path, Rebex.IO.FileSystem.NodeContent content);

        mjaeq SaveContent(mjaeq node, Rebex.IO.FileSystem.NodeContent content);

        mjaeq SetAttributes(mjaeq node, Rebex.IO.FileSystem.NodeAttributes attributes);

        mjaeq SetAttributes(dxtkw path, Rebex.IO.FileSystem.NodeAttributes attributes);

        long GetLength(mjaeq node);

        long GetLength(dxtkw path);

        Rebex.IO.FileSystem.NodeAttributes GetAttributes(mjaeq node);

        Rebex.IO.FileSystem.NodeAttributes GetAttributes(dxtkw path);

        Rebex.IO.FileSystem.NodeTimeInfo GetTimeInfo(mjaeq node);

        Rebex.IO.FileSystem.NodeTimeInfo GetTimeInfo(dxtkw path);

        mjaeq SetTimeInfo(mjaeq node, Rebex.IO.FileSystem.NodeTimeInfo timeInfo);

        mjaeq SetTimeInfo(dxtkw path, Rebex.IO.FileSystem.NodeTimeInfo timeInfo);

        /// <summary>
        /// The default NodeType.All is compiled into each call site that omits nodeType, so
        /// changing it here does not alter callers that are already compiled.
        /// </summary>
        IEnumerable<TNode> GetChildren<TNode>(mjaeq parent, Rebex.IO.FileSystem.NodeType nodeType = Rebex.IO.FileSystem.NodeType.All)
            where TNode : class, mjaeq;

        IEnumerable<TNode> GetChildren<TNode>(dxtkw parent, Rebex.IO.FileSystem.NodeType nodeType = Rebex.IO.FileSystem.NodeType.All)
            where TNode : class, mjaeq;

        dxtkw GetPath(mjaeq node);
    }

    interface IPublicKeyConverter
    {
        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo Decode(byte[] key);

        byte[] Encode(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo keyInfo);
    }

    /// <summary>
    /// Each member is a distinct power of two, so options combine by OR; for example, Resume |
    /// PreserveTime is 1 + 32 = 33.
    /// </summary>
    [Flags]
    enum TransferFlags : int
    {
        None = 0,

        Resume = 1,

        Overwrite = 2,

        Skip = 4,

        Rename = 8,

        Append = 16,

        PreserveTime = 32,

        PreserveAttributes = 64
    }

    /// <summary>
    /// Values follow the X.509 KeyUsage bit-string layout: bit 0 (DigitalSignature) is the high bit
    /// of the first byte, 128, and bit 8 (DecipherOnly) is the high bit of the second, 32768. There
    /// is no zero member.
    /// </summary>
    [Flags]
    enum KeyUsageFlags : int
    {
        DigitalSignature = 128,

        NonRepudiation = 64,

        KeyEncipherment = 32,

        DataEncipherment = 16,

        KeyAgreement = 8,

        KeyCertSign = 4,

        CrlSign = 2,

        EncipherOnly = 1,

        DecipherOnly = 32768,
    }

    /// <summary>
    /// Inheriting IDeserializationCallback also requires OnDeserialization(object), which the
    /// serialization framework calls after the whole object graph is deserialized.
    /// </summary>
    interface IStatefulObject : System.Runtime.Serialization.IDeserializationCallback
    {
        sstcd State
        {
            get;
        }

        void SaveState(sstcd state);

        void LoadState(sstcd state);
    }
    
    interface IMessageChannel : dsoxq, IDisposable
    {
        Task Completion
        {
            get;
        }

        Task<bgtxa> ReceiveAsync();

        Task SendAsync(njuhw message);
    }

    interface ISettingsStore
    { 
        ISettingsEntryReader CreateEntry(string key, string value);

        feove CreateSection(string key, zknrx value, gqgip options);

        void Remove(string key);

        void Reset(string key);

        void Invalidate(string key);

        iazol Get(string key);

        void Set(string key, iazol value);

        void SetText(string key, string value);

        void AppendText(string key, string value);

        yuevp Snapshot();
    }

    interface ITimerFactory : IDisposable
    {
        tqlsz Create(hyeyu interval);
    }

    enum PromptResult : int
    {
        None = 0,

        Accept = 1,

        Reject = 2,
    }

    interface IMessageFactory : IDisposable
    {
        void Release(hywmj message);

        hywmj Create(dzieq<byte> data);
    }

    enum ConnectionRole : int
    {
        Client = 0,

        Server = 1,
    }

    enum Direction : byte { Inbound = 0, Outbound = 1 }




    interface IKeyFactory
    { 
        ioimn CreatePublicKey(byte[] data, gfzld parameters);

        blxyy CreatePrivateKey(byte[] data, gfzld parameters);
    }


    interface IKeyDeriverFactory
    { 
        Rebex.Security.Cryptography.KeyMaterialDeriver Create(byte[] secret);
    }

    interface IKeyContainer
    {
        System.Security.Cryptography.CspParameters GetCspParameters();

        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKey();

        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKey(bool exportable);
    }

    /// <summary>
    /// SecurityCritical marks Run as critical under the .NET transparency model, so
    /// security-transparent code cannot call it directly where that model is enforced.
    /// </summary>
    interface IPrivilegedContext : lafwr
    {
        [System.Security.SecurityCritical]
        void Run(Action action);
    }

    interface ISignatureProvider
    {
        byte[] Sign(byte[] data, Rebex.Security.Cryptography.HashingAlgorithmId algorithm);

        bool Verify(byte[] data, Rebex.Security.Cryptography.HashingAlgorithmId algorithm, byte[] signature);
    }

    /// <summary>
    /// ExtendedHeaderSize is HeaderSize plus 4 (8 + 4 = 12), and MinimumPacketSize equals BlockSize
    /// at 16.
    /// </summary>
    static class PacketSizes
    {
        public const int HeaderSize = 8;

        public const int ExtendedHeaderSize = 12;

        public const int BlockSize = 16;

        public const int MinimumPacketSize = 16;
    }

    interface IRandomSource : IDisposable
    {
        dzieq<byte> GetBytes(int count);

        uint NextUInt32();

        uint NextUInt32(uint maxValue);
    }
}
