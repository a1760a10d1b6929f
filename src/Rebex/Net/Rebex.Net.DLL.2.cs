namespace Rebex.Net{
	using System.Net.Sockets;

	/// <exclude/>
	public enum NetworkSessionExceptionStatus { 

		/// <summary>
		/// This order differs from the other status enums. ConnectFailure is 2 here, 0 in
		/// SftpExceptionStatus and 1 in SshExceptionStatus, so map between them by name.
		/// </summary>
		UnclassifiableError, 
		OperationFailure, 
		ConnectFailure, 
		ConnectionClosed, 
		SocketError, 
		NameResolutionFailure, 
		ProtocolError, 
		OperationAborted, 
		ServerProtocolViolation, 
		Timeout, 
		AsyncError, 
	}

	/// <exclude/>
	public interface ISocket
	{
		int Timeout { get; set; }
		bool Connected { get; }
		System.Net.EndPoint LocalEndPoint { get; }
		System.Net.EndPoint RemoteEndPoint { get; }
		
		bool Poll (int microSeconds, SocketSelectMode mode);
		void Connect (System.Net.EndPoint remoteEP);
		void Connect (string serverName, int serverPort);
		int Send (byte[] buffer, int offset, int count, System.Net.Sockets.SocketFlags socketFlags);
		int Receive (byte[] buffer, int offset, int count, System.Net.Sockets.SocketFlags socketFlags);
		void Shutdown (System.Net.Sockets.SocketShutdown how);
		void Close ();
	}

	/// <exclude/>
	public interface ISocketFactory
	{
		/// <exclude/>
		ISocket CreateSocket ();
	}

	/// <exclude/>
	public enum ScpBatchTransferOperation { 

		/// <summary>
		/// Each member takes its number from SftpBatchTransferOperation, so a cast between the two
		/// enums keeps the meaning. The SFTP operations not listed here have no SCP name.
		/// </summary>
		FileProcessingStarted = SftpBatchTransferOperation.FileProcessingStarted, 
		FileTransferStarting = SftpBatchTransferOperation.FileTransferStarting, 
		FileTransferred = SftpBatchTransferOperation.FileTransferred, 
		DirectoryProcessingStarted = SftpBatchTransferOperation.DirectoryProcessingStarted, 
		DirectoryCreated = SftpBatchTransferOperation.DirectoryCreated, 
	}


	/// <exclude/>
	public enum ProxyType
	{
		None,
		Socks4,
		Socks4a,
		Socks5,
		HttpConnect,
	}

	/// <exclude/>
	public enum ProxyAuthentication
	{
		Basic,
		Ntlm,
		Digest,
	}

	/// <exclude/>
	public enum ProxySocketExceptionStatus
	{
		ConnectFailure,
		ConnectionClosed,
		SocketError,
		NameResolutionFailure,
		ProtocolError,
		ProxyNameResolutionFailure,
		ReceiveFailure,
		UnclassifiableError,
		ServerProtocolViolation,
		AsyncError,
		NotConnected,
		SendRetryTimeout,
		Timeout,
	}

	/// <exclude/>
	public enum ScpExceptionStatus
	{
		//
		// Summary:
		//     Indicates that the session's Connect() operation failed.
		ConnectFailure = 0,
		//
		// Summary:
		//     Indicates that the connection has been closed.
		ConnectionClosed = 1,
		//
		// Summary:
		//     Indicates that a socket error condition occured.
		SocketError = 2,
		//
		// Summary:
		//     Indicates that the server address (name) could not be resolved.
		NameResolutionFailure = 3,
		//
		// Summary:
		//     Indicates that a protocol error occured.
		ProtocolError = 4,
		//
		// Summary:
		//     Indicates that the proxy server name could not be resolved.
		ProxyNameResolutionFailure = 5,
		/// <summary>
		/// From 6 on, these numbers differ from SftpExceptionStatus, where 6 is OperationAborted.
		/// Convert between the status enums by name, not by casting the integer.
		/// </summary>
		UnclassifiableError = 6,
		//
		// Summary:
		//     Indicates that the remote server sent data in violation with the protocol.
		ServerProtocolViolation = 7,
		//
		// Summary:
		//     Network operation timed out.
		Timeout = 8,
		//
		// Summary:
		//     Asynchronous operation failed.
		AsyncError = 9,
		OperationFailure = 10,
	}

	/// <exclude/>
	public enum ScpState {

		/// <summary>
		/// The order and numbers are the same as SftpState, so the two state enums convert by cast.
		/// Reordering either one breaks that.
		/// </summary>
		Disconnected,
		Connecting,
		Connected,
		Ready,
		Disposed,
	}

	/// <exclude/>
	public enum ScpTransferState {

		None,
		Uploading,
		Downloading
	}

	/// <exclude/>
	public enum SftpActionOnExistingFiles { 

    	/// <summary>
    	/// ThrowException is 0, so a default or unset value of this type means ThrowException.
    	/// </summary>
    	ThrowException = 0, 
    	SkipAll = 1, 
    	OverwriteAll = 2, 
    	OverwriteOlder = 3, 
    	OverwriteDifferentSize = 4, 
		ResumeIfPossible = 5, 
	}

	/// <exclude/>
	[System.Flags]
	public enum SftpBatchTransferAction{
		/// <summary>
		/// No member is 0, so default(SftpBatchTransferAction) names no action. Each member is a
		/// single bit, so members can be combined.
		/// </summary>
		Skip = 0x01, 
		Overwrite = 0x04, 
		OverwriteIfOlder = 0x08, 
		OverwriteIfDifferentSize = 0x10, 
		Rename = 0x20, 
		Retry = 0x40, 
		FollowLink = 0x80, 
		Resume = 0x200, 
		ThrowException = 0x8000, 
	}

	/// <exclude/>
	public enum SftpBatchTransferOperation{ 

		/// <summary>
		/// Numbering starts at 1, so 0 names no operation, and 13 has no name.
		/// </summary>
		HierarchyRetrievalStarted = 1, 
		HierarchyRetrieved = 2, 
		HierarchyRetrievalFailed = 3, 
		FileProcessingStarted = 4, 
		FileTransferStarting = 5, 
		FileTransferred = 6, 
		FileSkipped = 7, 
		FileProcessingFailed = 8, 
		DirectoryProcessingStarted = 9, 
		DirectoryCreated = 10, 
		DirectorySkipped = 11, 
		DirectoryProcessingFailed = 12,
		FileDeleted = 14, 
		DirectoryDeleted = 15, 
		DirectoryRetrievalStarted=16, 
		DirectoryRetrieved=17, 
		DirectoryRetrievalSkipped=18, 
		DirectoryRetrievalFailed=19, 
	}

	/// <exclude/>
	[System.Flags, System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum SftpBatchTransferOptions
	{
		/// <summary>
		/// Default (0) does not recurse, and it sets neither of the link-handling bits.
		/// </summary>
		Default = 0,
		Recursive = 1,
		SkipLinks = 2,
		ThrowExceptionOnLinks = 4,
		/// <summary>
		/// XCopy is 9, which is Recursive (1) plus the 0x8 bit, and no other member names that bit.
		/// A HasFlag(Recursive) test is therefore true for XCopy, so test for XCopy first when the
		/// two need different handling.
		/// </summary>
		XCopy = 9,
	}

	/// <exclude/>
	public enum SftpBatchTransferProblemType { 
	
		/// <summary>
		/// Numbering starts at 1, so 0 names no problem, and 15 has no name.
		/// </summary>
		FileExists = 1, 
		LinkDetected = 2, 
		InfiniteLoopDetected = 3, 
	
		CannotCreateDirectory = 4, 
		CannotTransferFile = 5, 
		CannotReadFromDirectory = 6, 
	
		CannotFindFile = 7, 
		FileNameIsInvalidOnTargetFileSystem = 8, 
		DirectoryNameIsInvalidOnTargetFileSystem = 9, 
		CannotFindDirectory = 10, 
		CannotFindLink = 11, 
		CannotResolveLink = 12, 
		NotFileOrDirectory = 13,
		OperationCanceled = 14,
		CannotDeleteFile = 16, 
		CannotDeleteDirectory = 17, 
	}

	/// <exclude/>
	public enum SftpExceptionStatus
	{
		ConnectFailure,
		ConnectionClosed,
		SocketError,
		NameResolutionFailure,
		ProtocolError,
		ProxyNameResolutionFailure,
		OperationAborted,
		UnclassifiableError,
		ServerProtocolViolation,
		Timeout,
		AsyncError,
		OperationFailure,
	}

	/// <exclude/>
	public enum SftpItemType{
		
		Unknown,
		/// <summary>
		/// These are the Unix file-type bits of a mode word, and a type can be read as mode &amp;
		/// 0xF000. The values share bits: BlockDevice 0x6000 holds both the Directory and
		/// CharacterDevice bits. Compare whole values and never test them with HasFlag.
		/// </summary>
		Fifo = 0x1000,
		CharacterDevice = 0x2000,
		Directory = 0x4000,
		BlockDevice = 0x6000,
		RegularFile = 0x8000,
		Symlink = 0xA000,
		Socket = 0xC000,
	}

	/// <exclude/>
	[System.Flags, System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum SftpOptions {

		//
		// Summary:
		//     Default setting. No extra options are required.
		None = 0x0,
		//
		// Summary:
		//     The SFTP protocol level 4 is disabled; SFTP component will not try to negotiate
		//     protocol level 4.
		DisableSftp4 = 0x1,
		//
		// Summary:
		//     Disables queuing of transfer requests allowing only one outstanding read or
		//     write request at a time.
		DisableTransferQueue = 0x2,
		//
		// Summary:
		//     Allows to use large buffers for binary transfers.
		UseLargeBuffers = 0x4,
		//
		// Summary:
		//     Forces use of Read operation instead of Write operation for downloads.
		UseReadWriteModeForDownloads = 0x8,
		//
		// Summary:
		//     Disables progress percentage report.
		DisableProgressPercentage = 0x10,
		//
		// Summary:
		//     Uses smaller packets for transfers.
		UseSmallPackets = 0x20,
		//
		// Summary:
		//     The Connect method waits for the server's welcome message.
		WaitForServerWelcomeMessage = 0x10000,
		/// <summary>
		/// This is the same bit as SshOptions.PostponeChannelClose (0x40000).
		/// WaitForServerWelcomeMessage also matches its SshOptions counterpart (0x10000).
		/// </summary>
		PostponeChannelClose = 0x40000,
	}

	/// <exclude/>
	[System.Flags]
	public enum SftpPermissions{
		/// <summary>
		/// These are the low twelve bits of a Unix mode word. For example, octal 0755 is 0x1ED,
		/// which is OwnerRead, OwnerWrite, OwnerExecute, GroupRead, GroupExecute, OthersRead and
		/// OthersExecute.
		/// </summary>
		OthersExecute = 0x1, // 000 001
		OthersWrite = 0x2, // 000 010
		OthersRead = 0x4, // 000 100
		GroupExecute = 0x8, // 001 000
		GroupWrite = 0x10, // 010 000
		GroupRead = 0x20, // 100 000
		OwnerExecute = 0x40, // 1 000 000
		OwnerWrite = 0x80, // 10 000 000
		OwnerRead = 0x100, // 100 000 000
		Sticky = 0x200, // 1 000 000 000
		SetGid = 0x400, // 10 000 000 000
		SetUid = 0x800, // 100 000 000 000
	}

	/// <exclude/>
	public enum SftpServerType {
		Unknown,
		Windows,
		Unix
	}

	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
	public enum SftpState {
		//
		// Summary:
		//     Session is disconnected.
		Disconnected,
		//
		// Summary:
		//     Connecting.
		Connecting,
		//
		// Summary:
		//     Connected.
		Connected,
		//
		// Summary:
		//     Server is ready.
		Ready,
		//
		// Summary:
		//     Disposed.
		Disposed
	}

	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
	public enum SftpTransferState{
		None,
		Uploading,
		Downloading,
	}

	/// <exclude/>
	public enum SftpTransferType { 
		Binary, 
		Ascii, 
	}

	/// <exclude/>
	public enum SocketSelectMode{
		/// <summary>
		/// The value 0 equals System.Net.Sockets.SelectMode.SelectRead, so a cast to SelectMode
		/// keeps it a read check.
		/// </summary>
		SelectRead = 0
	}

	/// <exclude/>
	public enum SocketState {
		
		NotConnected, 
		Connected, 
	}

	/// <exclude/>
	[System.Flags]
	public enum SshAuthenticationMethod{
		
	    None = 0x00, 
	    Password     = 0x01, 
	    KeyboardInteractive  = 0x02, 
	    PublicKey     = 0x04, 
	    GssapiWithMic  = 0x08, 
	    /// <summary>
	    /// Any is 0x0F, covering all four methods. None (0) includes no method.
	    /// </summary>
	    Any          = (Password | KeyboardInteractive | PublicKey | GssapiWithMic),	
	}

	/// <exclude/>
	public  enum SshChannelExtendedDataMode{
		Discard= 0x0, 
		TreatAsNormalData= 0x1, 
	}

	/// <exclude/>
	public  enum SshChannelState {
	    None  = 0x00, 
	    Connected  = 0x01, 
	    Closed  = 0x02, 
	}

	/// <exclude/>
	public  enum SshChannelType {
		Session, 
		DirectTcpIp, 
		ForwardedTcpIp, 
	}

	/// <exclude/>
	public enum SshExceptionStatus{
		
		UnclassifiableError, 
		ConnectFailure, 
		ConnectionClosed, 
		ProtocolError, 
		UnexpectedMessage, 
		Timeout, 
		OperationFailure, 
		PasswordChangeRequired, 
		SocketError, 
	}

	/// <exclude/>
	public enum SshGssApiMechanisms {

		Ntlm = 0x01, 
		KerberosV5 = 0x02, 
	}

	/// <exclude/>
	[System.Flags]
	public enum SshHostKeyAlgorithm{

		None = 0x00, 
	    RSA =  0x01,
	    DSS =  0x02, 
	    Certificate =  0x04,
		ED25519 =  0x08, 
		ECDsaNistP256 =  0x10, 
		ECDsaNistP384 =  0x20, 
		ECDsaNistP521 =  0x40, 
		/// <summary>
		/// Any is 0x7F, covering every algorithm listed above it. A new algorithm must be added
		/// here as well.
		/// </summary>
		Any =  (RSA|DSS|Certificate|ED25519|ECDsaNistP256|ECDsaNistP384|ECDsaNistP521),
 	}

	/// <exclude/>
	[System.Flags]
	public enum SshKeyExchangeAlgorithm{
		
	    None = 0x00, 
	    DiffieHellmanGroup1SHA1 = 0x01, // oakley/rfc2409#section-6.2:DH group 2 - 1024 bit key
		DiffieHellmanGroup14SHA1 = 0x02, // oakley/rfc3526#section-3:DH group 14 - 2048 bit key
		DiffieHellmanGroupExchangeSHA1 = 0x04, 
		DiffieHellmanGroupExchangeSHA256 = 0x08, 
		ECDiffieHellmanNistP256 = 0x10,
		ECDiffieHellmanNistP384 = 0x20,
		ECDiffieHellmanNistP521 = 0x40,
		Curve25519 = 0x80,
		DiffieHellmanOakleyGroupSHA256 = 0x100,
		DiffieHellmanOakleyGroupSHA512 = 0x200,
	    /// <summary>
	    /// Any is 0x3FF, covering all ten algorithms, the SHA1 ones included.
	    /// </summary>
	    Any = (DiffieHellmanGroup1SHA1 
	    	| DiffieHellmanGroup14SHA1 
	    	| DiffieHellmanGroupExchangeSHA1 
	    	| DiffieHellmanGroupExchangeSHA256 
	    	| ECDiffieHellmanNistP256 
	    	| ECDiffieHellmanNistP384 
	    	| ECDiffieHellmanNistP521
	    	| Curve25519
	    	| DiffieHellmanOakleyGroupSHA256
	    	| DiffieHellmanOakleyGroupSHA512),
	}

	/// <exclude/>
	[System.Flags]
	public enum SshOptions{
		None = 0x0000, 
		DoNotSplitChannelPackets = 0x00001, 
		
		//
		// Summary:
		//     The Connect method waits for the server's welcome message.
		WaitForServerWelcomeMessage = 0x10000,
		//
		// Summary:
		//     If this flag is set, the client tries password authentication first and public
		//     key authentication then.
		TryPasswordFirst = 0x20000,
		/// <summary>
		/// This is the same bit as SftpOptions.PostponeChannelClose (0x40000).
		/// </summary>
		PostponeChannelClose = 0x40000,
		EnableSignaturePadding = 0x80000,
		EnsureKeyAcceptable = 0x100000,
		PreferInteractiveAuthentication = 0x200000,
	}

	/// <exclude/>
	public enum SshPasswordChangeResult{
		Success,
		ChangedButNotAuthenticated,
		Failure
	}

	/// <exclude/>
	public enum SshPrivateKeyFormat{
		Pkcs8, // Format of a private key in PKCS#8.
		Putty, // Format of a private key in PuTTY.
		OpenSsh, // Format of a private key in OpenSSH.
		/// <summary>
		/// NewOpenSsh is pinned to 4, so 3 has no name in this enum.
		/// </summary>
		NewOpenSsh = 4, // Format of a private key in recent OpenSSH.

    }
    
	/// <exclude/>
	public enum SshPublicKeyFormat{
		Ssh2Base64, // base64-encoded with headers
		Ssh2Raw, // raw binary blob
		Pkcs8
		}

	/// <exclude/>
	public enum SshState {
		None,
		Connecting,
		KeyExchange,
		/// <summary>
		/// Ready is pinned to 4, so Closed is 5 and 3 has no name. Stored or compared integers rely
		/// on these numbers.
		/// </summary>
		Ready = 4,
		Closed,

	}
	/// <exclude/>
	public enum SslMode{
		//SSH2 or other protocol does not use SSL/TLS at all for secure channel.
		None,
		//Use implicit SSL/TLS. It means SSL/TLS handshake takes place immediately as the client connects to the server and 
		//prior any transmission of secured data.
		Implicit,
		//Use explicit (STARTTLS) SSL/TLS. It means SSL/TLS is initially not activated for the connection, yet the client 
		//and server can switch to secure connection later by mutual agreement.
		Explicit
	}
	
	/// <exclude/>
	public enum TlsBulkCipherAlgorithm {
	
	    None,         // Not yet specified.
		RC4,
	    RC2,
	    DES,
	    TripleDES,
	    AES,
	    Twofish,
	    Chacha20Poly1305
    }
    
    /// <exclude/>
    public enum TlsBulkCipherMode {
    
    	None,         // Not yet specified.
    	CBC,
    	Stream,
    	/// <summary>
    	/// GCM only aliases AEAD (4). Enum.ToString may return either name for that value, and a
    	/// switch cannot list both as separate cases.
    	/// </summary>
    	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    	[System.ComponentModel.Browsable(false)]
    	[System.Obsolete("TlsBulkCipherMode.GCM has been superseded by TlsBulkCipherMode.AEAD.")]
    	GCM = AEAD,
    	/// <summary>
    	/// AEAD is pinned to 4, leaving 3 unnamed, and GCM takes its value from this member.
    	/// </summary>
    	AEAD = 4,
    }

	/// <exclude/>
	public enum TlsCertificateChainMode {
	
	    WithoutRoot,
	    LeafOnly,
	    SuppliedChain,
	}

	public enum TlsCertificatePolicy {
	
	    NoClientCertificate, 
	    AllowClientCertificate, 
	    RequireClientCertificate,
	}
	
	/// <exclude/>
	[System.Flags]
	public enum TlsCipherSuite : long {
		//cipher suites
		None = 0x0000000000000000L,

		#region RC4 cipher suites
		//MD5
		RSA_EXPORT_WITH_RC4_40_MD5 = 0x0000000000000001L, //40 bits, restricted usage only
		RSA_WITH_RC4_128_MD5 =       0x0000000000000002L, //128 bits
		/// <summary>
		/// The anonymous suites sit in the highest bits, up to 0x4000000000000000. The next bit,
		/// 0x8000000000000000, is the sign bit of the long base type and would make the value
		/// negative.
		/// </summary>
		DH_anon_WITH_RC4_128_MD5 =   0x4000000000000000L, // anon 128 bits
		//SHA1
		RSA_WITH_RC4_128_SHA =       0x0000000000000004L, //128 bits
		RSA_EXPORT1024_WITH_RC4_56_SHA = 0x0000000000000100L, // 56 bits
		DHE_DSS_EXPORT1024_WITH_RC4_56_SHA = 0x0000000000020000L, // 56 bits
		DHE_DSS_WITH_RC4_128_SHA = 0x0000000000040000L, // 128 bits
		ECDHE_RSA_WITH_RC4_128_SHA = 0x0000000800000000L, // 128 bits
		ECDHE_ECDSA_WITH_RC4_128_SHA = 0x0000020000000000L, // 128 bits
		#endregion
		
		#region RC2 cipher suites
		RSA_EXPORT_WITH_RC2_CBC_40_MD5 =      0x0000000000000008L, //40 bits
		#endregion
		
		#region DES cipher suites
		RSA_EXPORT_WITH_DES40_CBC_SHA =       0x0000000000000010L, // 40 bits
		RSA_WITH_DES_CBC_SHA =                0x0000000000000020L, // 56 bits
		RSA_EXPORT1024_WITH_DES_CBC_SHA =     0x0000000000000080L, // 56 bits
		DHE_DSS_EXPORT_WITH_DES40_CBC_SHA =   0x0000000000000800L, // 40 bits
		DHE_DSS_WITH_DES_CBC_SHA =            0x0000000000001000L, // 56 bits
		DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA = 0x0000000000010000L, // 56 bits
		DHE_RSA_EXPORT_WITH_DES40_CBC_SHA =   0x0000000000080000L, // 40 bits
		DHE_RSA_WITH_DES_CBC_SHA =            0x0000000000100000L, // 56 bits
		DH_anon_WITH_DES_CBC_SHA =            0x1000000000000000L,
		#endregion
		
		#region Triple-DES cipher suites
		RSA_WITH_3DES_EDE_CBC_SHA =           0x0000000000000040L, // 112 bits
		DHE_DSS_WITH_3DES_EDE_CBC_SHA =       0x0000000000002000L, // 112 bits
		DHE_RSA_WITH_3DES_EDE_CBC_SHA =       0x0000000000200000L, // 112 bits
		ECDHE_RSA_WITH_3DES_EDE_CBC_SHA =     0x0000000400000000L, // 112 bits
		ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA =   0x0000010000000000L, // 112 bits
		DH_anon_WITH_3DES_EDE_CBC_SHA =       0x2000000000000000L, // anon 112 bits
		#endregion
		
		#region AES cipher suites
		RSA_WITH_AES_128_CBC_SHA =            0x0000000000000200L, // 128 bits
		RSA_WITH_AES_256_CBC_SHA =            0x0000000000000400L, // 256 bits
		DHE_DSS_WITH_AES_128_CBC_SHA =        0x0000000000004000L, // 128 bits
		DHE_DSS_WITH_AES_256_CBC_SHA =        0x0000000000008000L, // 256 bits
		DHE_RSA_WITH_AES_128_CBC_SHA =        0x0000000000400000L, // 128 bits
		DHE_RSA_WITH_AES_256_CBC_SHA =        0x0000000000800000L, // 256 bits
		ECDHE_RSA_WITH_AES_128_CBC_SHA =      0x0000000040000000L, // 128 bits (ephemeral RSA key)
		ECDHE_RSA_WITH_AES_256_CBC_SHA =      0x0000000080000000L, // 256 bits (ephemeral RSA key)
		ECDHE_RSA_WITH_AES_128_CBC_SHA256 =   0x0000000100000000L, // 128 bits (ephemeral RSA key)
		ECDHE_RSA_WITH_AES_256_CBC_SHA384 =   0x0000000200000000L, // 256 bits (ephemeral RSA key)
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA =    0x0000001000000000L, // 128 bits
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA =    0x0000002000000000L, // 256 bits
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 = 0x0000004000000000L, // 128 bits
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 = 0x0000008000000000L, // 256 bits
		RSA_WITH_AES_128_CBC_SHA256 =         0x0000000001000000L, // 128 bits
		RSA_WITH_AES_256_CBC_SHA256 =         0x0000000002000000L, // 256 bits
		DHE_DSS_WITH_AES_128_CBC_SHA256 =     0x0000000004000000L, // 128 bits
		DHE_RSA_WITH_AES_128_CBC_SHA256 =     0x0000000008000000L, // 128 bits
		DHE_DSS_WITH_AES_256_CBC_SHA256 =     0x0000000010000000L, // 256 bits
		DHE_RSA_WITH_AES_256_CBC_SHA256 =     0x0000000020000000L, // 256 bits
		RSA_WITH_AES_128_GCM_SHA256 =         0x0000040000000000L, // 128 bits
		RSA_WITH_AES_256_GCM_SHA384 =         0x0000080000000000L, // 256 bits
		DHE_RSA_WITH_AES_128_GCM_SHA256 =     0x0000100000000000L, // 128 bits
		DHE_RSA_WITH_AES_256_GCM_SHA384 =     0x0000200000000000L, // 256 bits
		DHE_DSS_WITH_AES_128_GCM_SHA256 =     0x0000400000000000L, // 128 bits
		DHE_DSS_WITH_AES_256_GCM_SHA384 =     0x0000800000000000L, // 256 bits
		ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 = 0x0001000000000000L, // 128 bits
		ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 = 0x0002000000000000L, // 256 bits
		ECDHE_RSA_WITH_AES_128_GCM_SHA256 =   0x0004000000000000L, // 128 bits (ephemeral RSA key)
		ECDHE_RSA_WITH_AES_256_GCM_SHA384 =   0x0008000000000000L, // 256 bits (ephemeral RSA key)
		DH_anon_WITH_AES_256_CBC_SHA256 =     0x0200000000000000L, // 256 bits
		DH_anon_WITH_AES_128_CBC_SHA256 =     0x0080000000000000L, // 128 bits
		DH_anon_WITH_AES_128_CBC_SHA =        0x0040000000000000L, // 128 bits
		DH_anon_WITH_AES_256_CBC_SHA =        0x0020000000000000L, // 256 bits
		#endregion
		
		#region Chacha20 cipher suites
		ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 =	  0x0010000000000000L, // 256 bits
		ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 =	  0x0400000000000000L, // 256 bits
		DHE_RSA_WITH_CHACHA20_POLY1305_SHA256 =       0x0800000000000000L, // 256 bits
		#endregion

		#region Cipher suite groups
		/// <summary>
		/// These group masks are written in decimal, unlike the hex members above. A new suite bit
		/// belongs to no group, All included, until it is added to the relevant masks here.
		/// </summary>
		All =    873698327709876223L,
		Fast =   4236156359147520L,
		Weak =   212432653968960L,
		Secure = 873483661670875136L,
		Vulnerable = 2233385032127L,
		Anonymous = 8277616115106971648L,
		#endregion
	}
}
