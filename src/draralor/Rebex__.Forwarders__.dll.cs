/*
 * Declares the shared vocabulary of the rest of the program: state and mode enums for operations,
 * sessions, channels, handshakes and shutdown; interfaces for ciphers, signing, key material,
 * packet reading, record protocols, message channels, queues and file-system nodes; and constant
 * tables of SSH algorithm names, curve names and SCP error texts. Nothing here runs, since the
 * code holds only enums, interfaces, one delegate, one struct and static classes of constants.
 * Some interfaces build on others (IAuthenticatedCipher on ICipherTransform, IPropertyStore on
 * IPropertyAccessor, ISequenceCounter on ISequenced), and many take short-named types from
 * elsewhere in the program as parameters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.IO.FileSystem;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
    /// <summary>
    /// None is 0, so a field of this type that was never assigned reads as None.
    /// </summary>
    internal enum OperationState : int
    {
        None = 0,
        Pending = 1,
        Running = 2,
        Completed = 3,
    }

    /// <summary>
    /// Both is 3, which is numerically Compress | Decompress, so a test such as (mode &amp;
    /// CompressorMode.Compress) != 0 is true for both Compress and Both.
    /// </summary>
    internal enum CompressorMode : int
    {
        Compress = 1,
        Decompress = 2,
        Both = 3,
    }

    /// <summary>
    /// The values are not contiguous (0, 1, 2, 4, 6, 7), so a numeric comparison such as state
    /// &gt;= Closing matches Closing, Closed and Failed but not Open.
    /// </summary>
    internal enum ChannelTransferState : int
    {
        Idle = 0,
        Opening = 1,
        Open = 2,
        Closing = 4,
        Closed = 6,
        Failed = 7,
    }

    /// <summary>
    /// Any method or lambda with this shape can be assigned; the CancellationToken lets the target
    /// observe a caller's cancellation request while it connects.
    /// </summary>
    internal delegate glznj ConnectHandler(EndPoint remoteEndPoint, CancellationToken ct);

    internal interface ISessionProvider
    {
        qgevu Session { get; }
    }

    /// <summary>
    /// Backed by byte rather than int, so each field of this type takes one byte and casts from
    /// larger integers are truncated to that range.
    /// </summary>
    internal enum DataFlowState : byte
    {
        None = 0,
        Reading = 1,
        Writing = 2,
    }

    internal enum HandshakeStateKind : int
    {
        Initial = 0,
        Intermediate = 1,
        Final = 2,
    }


    /// <summary>
    /// Seek takes the origin first and the offset second, the reverse of
    /// System.IO.Stream.Seek(offset, origin), so arguments must not be copied across from Stream
    /// code.
    /// </summary>
    internal interface IDataStream : qtqiy
    {
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        long Seek(tpgms origin, long offset);
        void Flush();
    }

    /// <summary>
    /// Values rise with progress through a session, so for example status &gt;= Authenticated is
    /// true only for Authenticated and Closed.
    /// </summary>
    internal enum SessionStatus : int
    {
        Idle = 0,
        Connecting = 1,
        Connected = 2,
        Authenticating = 4,
        Authenticated = 5,
        Closed = 6,
    }

    internal interface IKeyMaterial : IDisposable
    {
        kgypu PublicKey { get; }
        HashingAlgorithmId HashAlgorithm { get; }
        ykcia Parameters { get; }
        kgypu Sign(dzieq<byte> data);
        kgypu PrivateKey { get; }
        IKeyMaterial Clone();
    }

    internal interface IDataProtector
    {
        bool CanProtect(uunrr context);
        byte[] Protect(byte[] data, uunrr context);
        byte[] Unprotect(byte[] data, uunrr context);
    }

    internal interface ITlsSessionCache
    {
        void Store(byte[] sessionId, TlsSession session);
        TlsSession Retrieve(byte[] sessionId);
    }

    internal interface IPropertyAccessor
    {
        T GetValue<T>(object target, string name);
        void SetValue<T>(object target, string name, T value);
    }

    /// <summary>
    /// BigEndian is 0, so an unassigned ByteOrder field defaults to big-endian.
    /// </summary>
    internal enum ByteOrder : int
    {
        BigEndian = 0,
        LittleEndian = 1,
    }

    internal interface IAttachableMessageChannel : wyjcr, IDisposable
    {
        void Send(ygogb message);
        ygogb Receive();
        void Attach(vnrko handler);
    }

    /// <summary>
    /// Both is 3, numerically Sent | Received, so a bitwise test for Sent is true for Sent and
    /// Both.
    /// </summary>
    internal enum ShutdownState : int
    {
        None = 0,
        Sent = 1,
        Received = 2,
        Both = 3,
    }

    internal interface ICompressor
    {
        CompressorMode Mode { get; }
        void Process(byte[] buffer, int offset, int count, FlushFlags flush);
        int ReadOutput(byte[] buffer, int offset, int count);
        int GetAvailableOutput();
    }

    internal interface ISymmetricAlgorithm
    {
        byte[] Key { get; set; }
        byte[] IV { get; set; }
        int KeySize { get; set; }
        /// <summary>
        /// KeySizes is the framework type whose MinSize, MaxSize and SkipSize describe the allowed
        /// key lengths in bits.
        /// </summary>
        KeySizes[] LegalKeySizes { get; }
        ICryptoTransform CreateEncryptor();
        ICryptoTransform CreateEncryptor(byte[] key, byte[] iv);
        ICryptoTransform CreateDecryptor();
        ICryptoTransform CreateDecryptor(byte[] key, byte[] iv);
        void GenerateKey();
        void GenerateIV();
    }

    /// <summary>
    /// The block methods take no count, so the number of bytes each call reads and writes is not
    /// chosen by the caller; BlockSize is the property that reports it.
    /// </summary>
    internal interface IBlockCipher
    {
        int BlockSize { get; }
        void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
        void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
    }

    internal enum ExchangeStage : int
    {
        Start = 0,
        Exchange = 1,
        Done = 2,
    }

    /// <summary>
    /// Sync (3) and Full (5) both contain the Partial bit, so HasFlag(Partial) is true for all
    /// three; HasFlag(Sync) on Full is false, because 5 &amp; 3 is 1, not 3. HasFlag(None) is true
    /// for every value.
    /// </summary>
    [Flags]
    internal enum FlushFlags : int
    {
        None = 0,
        Partial = 1,
        Sync = 3,
        Full = 5,
    }

    internal interface IMessageSink : wyjcr, IDisposable
    {
        void Send(ygogb message);
        void Acknowledge(ISequenced item);
    }

    internal interface IKeyInfo
    {
        string Name { get; }
        AsymmetricKeyAlgorithmId Algorithm { get; }
        int KeySize { get; }
    }

    /// <summary>
    /// ReadWrite is Read | Write (3), so HasFlag(Read) and HasFlag(Write) are both true for it.
    /// </summary>
    [Flags]
    internal enum ChannelCapabilities : int
    {
        Read = 1,
        Write = 2,
        ReadWrite = 3,
    }

    /// <summary>
    /// Only DequeueAsync takes a CancellationToken; the enqueue methods offer no way to cancel.
    /// </summary>
    internal interface IAsyncQueue<T> : IDisposable
    {
        void Enqueue(T item);
        Task EnqueueAsync(T item);
        Task<T> DequeueAsync(CancellationToken cancellationToken);
        T[] ToArray();
    }

    internal enum OperationKind : int
    {
        Unknown = 0,
        Connect = 1,
        Disconnect = 2,
        Send = 3,
        Receive = 4,
        Open = 5,
        Close = 6,
        Read = 7,
        Write = 8,
        Flush = 9,
        Seek = 10,
        Lock = 11,
        Unlock = 12,
        Rename = 13,
        Delete = 14,
        Stat = 15,
    }

    /// <summary>
    /// The single categories are distinct powers of two; the enum has no Flags attribute, so
    /// ToString on a combination such as Connection | Handshake (3) prints the number rather than
    /// the names.
    /// </summary>
    internal enum DebugCategory : int
    {
        Connection = 1,
        Handshake = 2,
        Authentication = 4,
        Transfer = 8,
        Command = 16,
        Response = 32,
        Data = 64,
        Security = 128,
        Compression = 256,
        Proxy = 512,
        Timing = 1024,
        /// <summary>
        /// 15728816 is 0xF000B0: Command (16), Response (32) and Security (128), plus bits 20 to
        /// 23, which no member here names.
        /// </summary>
        Common = 15728816,
        /// <summary>
        /// 251658296 is 0xF000038: Transfer (8), Command (16) and Response (32), plus bits 24 to
        /// 27, which no member here names.
        /// </summary>
        Detailed = 251658296,
        /// <summary>
        /// int.MaxValue, so every bit except the sign bit is set and any combination of the named
        /// categories tests as included.
        /// </summary>
        All = 2147483647,
    }

    internal interface IAsyncTlsSocket : khnwc, IDisposable, dsoxq
    {
        Task NegotiateAsync();
        Task<int> SendAsync(ArraySegment<byte> buffer);
        Task<int> ReceiveAsync(ArraySegment<byte> buffer);
        Task CloseAsync();
    }

    /// <summary>
    /// As a struct with public fields, passing a BlockRange copies all four ints, so a callee that
    /// changes its copy leaves the caller's unchanged; the default value has every field at zero.
    /// </summary>
    internal struct BlockRange
    {
        public int Start;
        public int Length;
        public int Offset;
        public int Count;
    }

    /// <summary>
    /// Position has a setter, so callers can rewind or jump within the packet as well as move
    /// forward through Skip and the Read methods.
    /// </summary>
    internal interface IPacketReader : IDisposable
    {
        int Length { get; }
        int Position { get; set; }
        void Skip(int count);
        byte ReadByte();
        void Read(byte[] buffer, int offset, int count);
        byte[] ReadBytes(int count);
        dzieq<byte> ReadSegment(int count);
        byte[] ReadToEnd();
        bool ReadBoolean();
        long ReadInt64();
        ulong ReadUInt64();
        int ReadInt32();
        uint ReadUInt32();
        short ReadInt16();
        ushort ReadUInt16();
        byte[] ReadBlob();
        string ReadString();
        string ReadAsciiString();
        string[] ReadNameList();
        byte[] ReadMPInt();
        string ReadUtf8String();
        dzieq<byte> ReadBlobSegment();
        dzieq<byte> ReadMPIntSegment();
        dzieq<byte> ReadInto(dzieq<byte> target);
    }

    internal interface ISequenceCounter : ISequenced
    {
        ulong Increment();
    }

    internal interface IByteBuffer
    {
        byte[] ToArray();
        void WriteTo(Stream stream);
        byte GetByte(long index);
        long Length { get; }
    }

    internal interface IRecordProtocol : zmrlm, IDisposable
    {
        hfpoe CreateRecord(qtsxh type, tterw keys);
        deqwe<hfpoe> ParseRecords(dzieq<byte> data);
        deqwe<hfpoe> ProcessRecords(dzieq<byte> data);
    }

    internal interface IAuthenticatedCipher : ICipherTransform, IDisposable
    {
        int GetTag(byte[] buffer, int offset);
    }

    /// <summary>
    /// Key and IV are set through separate calls, so both need to be set before Transform is used.
    /// </summary>
    internal interface ICipherTransform : IDisposable
    {
        int InputBlockSize { get; }
        void SetKey(byte[] key);
        void SetIV(byte[] iv);
        int Transform(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);
    }

    internal static partial class SshAlgorithmNames
    {
        /// <summary>
        /// Each value is the standard SSH identifier for its algorithm, so spelling and case have
        /// to match what an SSH peer sends and expects.
        /// </summary>
        public const string DiffieHellmanGroup1Sha1 = "diffie-hellman-group1-sha1";
        public const string DiffieHellmanGroup14Sha1 = "diffie-hellman-group14-sha1";
        public const string DiffieHellmanGroupExchangeSha1 = "diffie-hellman-group-exchange-sha1";
        public const string DiffieHellmanGroupExchangeSha256 = "diffie-hellman-group-exchange-sha256";
        public const string Curve25519Libssh = "curve25519-sha256@libssh.org";
        public const string Aes256Gcm = "aes256-gcm@openssh.com";
        public const string Aes128Gcm = "aes128-gcm@openssh.com";
        public const string ChaCha20Poly1305 = "chacha20-poly1305@openssh.com";
        public const string None = "none";
    }


    internal enum FileOperation : int
    {
        Open = 1,
        Close = 2,
        Read = 3,
        Write = 4,
        GetInfo = 5,
        SetInfo = 6,
        OpenDirectory = 7,
        ReadDirectory = 8,
        Remove = 9,
        CreateDirectory = 10,
        RemoveDirectory = 11,
        ResolvePath = 12,
        Rename = 13,
        ReadLink = 14,
        CreateLink = 15,
        Lock = 16,
        Unlock = 17,
        Exists = 18,
        GetLength = 19,
        SetLength = 20,
    }

    internal interface ISigner
    {
        AlgorithmIdentifier Algorithm { get; }
        byte[] Sign(byte[] data);
    }

    internal interface ISignatureFactory : IDisposable
    {
        gzcdq CreateSignature(vidak key, dzieq<byte> data, HashingAlgorithmId hashAlgorithm);
    }

    internal enum KeyRole : int
    {
        Client = 0,
        Server = 1,
    }

    internal interface ISignatureVerifier : IDisposable
    {
        bool Verify(vidak key, kgypu signature, dzieq<byte> data, HashingAlgorithmId hashAlgorithm);
        dzieq<byte> Sign(vidak key, kgypu data, HashingAlgorithmId hashAlgorithm);
    }

    internal interface ISecuritySource
    {
        sifnc Context { get; }
    }

    internal interface IByteTransform
    {
        byte[] Transform(byte[] data);
    }

    internal static class ScpMessages
    {
        /// <summary>
        /// Plain message texts with no formatting, except the two file-name messages below.
        /// </summary>
        public const string NotConnected = "Not connected to the server.";
        public const string AlreadyConnecting = "Already connecting to the server.";
        public const string AlreadyConnected = "Already connected to the server.";
        public const string AlreadyInitializing = "Already initializing a session.";
        public const string UnclassifiableError = "Unclassifiable SCP error.";
        public const string KeyOrPasswordRequired = "Either private key or password must be specified.";
        public const string AlreadyAuthenticated = "Already authenticated to the server.";
        public const string NotAuthenticated = "Not authenticated to the server.";
        public const string UnknownStreamLength = "Unable to determine input stream length.";
        public const string ConnectionClosed = "The server has closed the connection.";
        public const string DisposedDuringOperation = "Scp object was disposed while an operation was in progress.";
        public const string UnparsableResponse = "Unparsable server response.";
        public const string FilePathExpected = "File path was expected, but directory path was specified.";
        public const string LocalFileChanged = "Local file changed while uploading.";
        /// <summary>
        /// Contains a {0} placeholder, so it is meant for string.Format with the offending file
        /// name; passing it unformatted shows the braces literally.
        /// </summary>
        public const string InvalidRemoteFileName = "File name '{0}' cannot be used in the remote filesystem.";
        public const string InvalidLocalFileName = "File name '{0}' cannot be used in the local filesystem.";
        public const string MissingName = "Missing file or directory name.";
        public const string GssapiHostRequired = "Target host name needs to be specified for GSSAPI authentication.";
    }

    internal interface IPrivateKeyFormatter
    {
        PrivateKeyInfo Decode(byte[] data);
        byte[] Encode(PrivateKeyInfo key);
    }

    internal enum DataChannelKind : int
    {
        Session = 1,
        Forwarding = 2,
    }

    internal interface IChainable
    {
        void Release();
        void Link(IChainable next);
    }

    internal interface ISequenced
    {
        ulong SequenceNumber { get; }
    }

    internal enum ReadState : int
    {
        Header = 0,
        Body = 1,
        Padding = 2,
        Mac = 3,
    }

    /// <summary>
    /// WithValue returns a node rather than void, so the node carrying the new value is the
    /// returned one.
    /// </summary>
    internal interface IPropertyStore : IPropertyAccessor
    {
        IFileSystemNode WithValue<T>(IFileSystemNode node, string name, T value);
    }

    [Flags]
    internal enum CompatibilityFlags : int
    {
        /// <summary>
        /// Each member BitN equals 1 &lt;&lt; N, so the name gives the bit position directly.
        /// </summary>
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        Bit8 = 256,
        Bit9 = 512,
        Bit10 = 1024,
        Bit11 = 2048,
        Bit12 = 4096,
        Bit13 = 8192,
        Bit14 = 16384,
        Bit16 = 65536,
        Bit17 = 131072,
        Bit18 = 262144,
        Bit19 = 524288,
        Bit20 = 1048576,
        Bit21 = 2097152,
        Bit22 = 4194304,
        Bit23 = 8388608,
        Bit24 = 16777216,
        Bit25 = 33554432,
    }


    internal interface IDispatcher
    {
        void Invoke(Action action);
    }

    internal static class ExtendedDataModes
    {
        /// <summary>
        /// Both constants are casts from raw integers, so they hold exactly these numeric values
        /// whether or not the library enum gives those numbers names.
        /// </summary>
        public const SshChannelExtendedDataMode DefaultMode = (SshChannelExtendedDataMode)2;
        public const SshChannelExtendedDataMode AlternateMode = (SshChannelExtendedDataMode)42;
    }

    internal static class CurveNames
    {
        public const string None = "none";
        /// <summary>
        /// nistp256 and secp256r1 name the same curve under NIST and SEC naming, as do the 384 and
        /// 521 pairs below, so code matching curve names may meet either spelling.
        /// </summary>
        public const string NistP256 = "nistp256";
        public const string NistP384 = "nistp384";
        public const string NistP521 = "nistp521";
        public const string BrainpoolP256R1 = "brainpoolp256r1";
        public const string BrainpoolP384R1 = "brainpoolp384r1";
        public const string BrainpoolP512R1 = "brainpoolp512r1";
        public const string Secp256K1 = "secp256k1";
        public const string Secp256R1 = "secp256r1";
        public const string Secp384R1 = "secp384r1";
        public const string Secp521R1 = "secp521r1";
        public const string Curve25519 = "curve25519";
        /// <summary>
        /// X25519 names the key-exchange function over Curve25519, while Ed25519 names the
        /// signature scheme over the related Edwards curve, so they are not interchangeable.
        /// </summary>
        public const string X25519 = "x25519";
        public const string Ed25519 = "ed25519";
    }

    internal interface IMessageSerializer
    {
        dzieq<byte> Serialize(sbnsj message);
    }

    /// <summary>
    /// None is 0, so HasFlag(None) is true for every value; test for Force to find out whether
    /// forcing was asked for.
    /// </summary>
    [Flags]
    internal enum CloseOptions : int
    {
        None = 0,
        Force = 1,
    }

    /// <summary>
    /// Being IEnumerable&lt;IFileSystemNode&gt;, a node can be walked with foreach. Create,
    /// Refresh, Rename, CopyTo, MoveTo, the Set methods and Apply each return an IFileSystemNode,
    /// so calls can be chained on the result, while Delete returns bool.
    /// </summary>
    internal interface IFileSystemNode : IEnumerable<IFileSystemNode>, System.Collections.IEnumerable
    {
        vnyuc FileSystem { get; }
        string Name { get; }
        string FullPath { get; }
        string Extension { get; }
        dxtkw NodePath { get; }
        NodeType NodeType { get; }
        IFileSystemNode Parent { get; }
        bool IsFile { get; }
        bool IsDirectory { get; }
        bool IsRoot { get; }
        bool Exists { get; }
        long Length { get; }
        NodeAttributes Attributes { get; }
        NodeTimeInfo TimeInfo { get; }
        bool IsReadOnly { get; }
        object Tag { get; set; }
        rppwj Context { get; }
        IEnumerable<IFileSystemNode> GetChildren();
        IEnumerable<IFileSystemNode> GetChildren(NodeType type);
        NodeContent GetContent(NodeContentParameters parameters);
        IFileSystemNode Create();
        IFileSystemNode Refresh();
        IFileSystemNode Rename(string newName);
        IFileSystemNode CopyTo(IFileSystemNode target);
        IFileSystemNode MoveTo(IFileSystemNode target);
        IFileSystemNode SetContent(NodeContent content);
        IFileSystemNode SetAttributes(NodeAttributes attributes);
        IFileSystemNode SetTimeInfo(NodeTimeInfo timeInfo);
        bool Delete();
        IFileSystemNode Apply(arifr change);
        bool Any(Func<IFileSystemNode, bool> predicate);
    }

    internal enum PendingAction : int
    {
        None = 0,
        Read = 1,
        Write = 2,
    }

    /// <summary>
    /// With the Flags attribute, ToString on 3 (Verified | Failed) renders as "Verified, Failed",
    /// and HasFlag(NotVerified) is true for every value because NotVerified is 0.
    /// </summary>
    [Flags]


    internal enum VerificationState : int
    {
        NotVerified = 0,
        Verified = 1,
        Failed = 2,
    }



}
