using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// The Windows CNG primitives (bcrypt.dll) and their handle types. Windows only: callers first check
/// <see cref="Rebex.Security.Cryptography.CryptoHelper.clkoe"/>.
/// </summary>
internal static class jnrsv
{
	private const string BCrypt = "bcrypt.dll";

	/// <summary>
	/// The property that holds the key lengths of an algorithm (BCRYPT_KEY_LENGTHS_STRUCT).
	/// </summary>
	public const string iolap = "KeyLengths";

	/// <summary>
	/// The property that holds the size of a key object.
	/// </summary>
	public const string oihzu = "ObjectLength";

	/// <summary>
	/// The hash algorithm of a FIPS 186-3 DSA key (DSA_HASH_ALGORITHM_ID).
	/// </summary>
	public enum bfl
	{
		djkff = 0,  // SHA-1
		gyhni = 1,  // SHA-256
		oqsii = 2,  // SHA-512
	}

	/// <summary>
	/// BCRYPT_AUTH_TAG_LENGTHS_STRUCT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bft
	{
		public int dwMinLength;
		public int dwMaxLength;
		public int dwIncrement;
	}

	/// <summary>
	/// BCRYPT_KEY_LENGTHS_STRUCT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfu
	{
		public int chzhp;  // dwMinLength
		public int xawiw;  // dwMaxLength
		public int klhix;  // dwIncrement
	}

	/// <summary>
	/// The kind of a key derivation parameter (a BCryptBuffer).
	/// </summary>
	public enum bfe
	{
		juuov = 0,  // KDF_HASH_ALGORITHM
		wkptm = 1,  // KDF_SECRET_PREPEND
		dswmj = 2,  // KDF_SECRET_APPEND
		rewlr = 3,  // KDF_HMAC_KEY
		uuveo = 4,  // KDF_TLS_PRF_LABEL
		qmcfl = 5,  // KDF_TLS_PRF_SEED
		meilu = 6,  // KDF_SECRET_HANDLE
		jrnxj = 7,  // KDF_TLS_PRF_PROTOCOL
		zible = 13, // KDF_LABEL
	}

	/// <summary>
	/// BCRYPT_RSAKEY_BLOB: the header of an RSA key blob.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfv
	{
		public uint Magic;
		public uint BitLength;
		public uint cbPublicExp;
		public uint cbModulus;
		public uint cbPrime1;
		public uint cbPrime2;
	}

	/// <summary>
	/// BCryptBuffer: one key derivation parameter.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfo
	{
		public int jxhnu;     // cbBuffer
		public bfe huntg;     // BufferType
		public IntPtr alfhw;  // pvBuffer
	}

	/// <summary>
	/// BCryptBufferDesc: the list of key derivation parameters.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfn
	{
		public uint tzrfm;    // ulVersion
		public int irjxk;     // cBuffers
		public IntPtr fudik;  // pBuffers
	}

	/// <summary>
	/// BCRYPT_OAEP_PADDING_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfp
	{
		public IntPtr nmkjm;  // pszAlgId
		public IntPtr ghbba;  // pbLabel
		public int xhuxd;     // cbLabel
	}

	/// <summary>
	/// BCRYPT_PKCS1_PADDING_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfq
	{
		public IntPtr nuvua;  // pszAlgId
	}

	/// <summary>
	/// BCRYPT_PSS_PADDING_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfr
	{
		public IntPtr hijeo;  // pszAlgId
		public int ymyym;     // cbSalt
	}

	/// <summary>
	/// BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct bfs
	{
		public int wlbaw;     // cbSize
		public int sjtwe;     // dwInfoVersion
		public IntPtr cwgmx;  // pbNonce
		public int zappt;     // cbNonce
		public IntPtr fpkgo;  // pbAuthData
		public int edgvn;     // cbAuthData
		public IntPtr ticod;  // pbTag
		public int mgtal;     // cbTag
		public IntPtr dbzqy;  // pbMacContext
		public int lcwgo;     // cbMacContext
		public int ywifg;     // cbAAD
		public long hbums;    // cbData
		public int odxik;     // dwFlags
	}

	/// <summary>
	/// BCryptEncrypt or BCryptDecrypt.
	/// </summary>
	public delegate uint bfg(bga hKey, byte[] pbInput, int cbInput, bgc pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	/// <summary>
	/// BCryptEncrypt or BCryptDecrypt over pinned memory.
	/// </summary>
	public delegate uint bfh(bga hKey, IntPtr pbInput, int cbInput, bgc pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	/// <summary>
	/// An algorithm provider handle.
	/// </summary>
	public sealed class bfz : SafeHandleZeroOrMinusOneIsInvalid
	{
		public bfz() : base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return BCryptCloseAlgorithmProvider(handle, 0) == 0;
		}
	}

	/// <summary>
	/// A key handle.
	/// </summary>
	public sealed class bga : SafeHandleZeroOrMinusOneIsInvalid
	{
		private bgc keyObject;

		public bga() : base(true)
		{
		}

		/// <summary>
		/// Keeps the key object memory of a symmetric key until the key is destroyed.
		/// </summary>
		public void odtqp(bgc keyObject)
		{
			this.keyObject = keyObject;
		}

		protected override bool ReleaseHandle()
		{
			bool destroyed = BCryptDestroyKey(handle) == 0;
			if (keyObject != null)
				keyObject.Dispose();
			return destroyed;
		}
	}

	/// <summary>
	/// An agreed secret handle.
	/// </summary>
	public sealed class bgb : SafeHandleZeroOrMinusOneIsInvalid
	{
		public bgb() : base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return BCryptDestroySecret(handle) == 0;
		}
	}

	/// <summary>
	/// Memory from <see cref="Marshal.AllocHGlobal(int)"/>, freed on dispose; a zero pointer passes NULL.
	/// </summary>
	public sealed class bgc : SafeHandleZeroOrMinusOneIsInvalid
	{
		public bgc(IntPtr memory) : base(true)
		{
			SetHandle(memory);
		}

		protected override bool ReleaseHandle()
		{
			Marshal.FreeHGlobal(handle);
			return true;
		}
	}

	/// <summary>
	/// Throws unless the status is STATUS_SUCCESS; the message carries the status in hex.
	/// </summary>
	public static void usxkn(uint status)
	{
		if (status != 0)
			throw new CryptographicException("Cryptographic operation failed (status " + status.ToString("X8") + ").");
	}

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptOpenAlgorithmProvider(out bfz phAlgorithm, string pszAlgId, string pszImplementation, uint dwFlags);

	[DllImport(BCrypt)]
	private static extern uint BCryptCloseAlgorithmProvider(IntPtr hAlgorithm, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptGetProperty(SafeHandle hObject, string pszProperty, byte[] pbOutput, int cbOutput, ref int pcbResult, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptGetProperty(SafeHandle hObject, string pszProperty, IntPtr pbOutput, int cbOutput, ref int pcbResult, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptSetProperty(bfz hObject, string pszProperty, byte[] pbInput, int cbInput, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptGenerateKeyPair(bfz hAlgorithm, out bga phKey, int dwLength, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptFinalizeKeyPair(bga hKey, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptImportKeyPair(bfz hAlgorithm, bga hImportKey, string pszBlobType, out bga phKey, byte[] pbInput, int cbInput, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptExportKey(bga hKey, bga hExportKey, string pszBlobType, byte[] pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	private static extern uint BCryptDestroyKey(IntPtr hKey);

	[DllImport(BCrypt)]
	public static extern uint BCryptSignHash(bga hKey, IntPtr pPaddingInfo, byte[] pbInput, int cbInput, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptVerifySignature(bga hKey, IntPtr pPaddingInfo, byte[] pbHash, int cbHash, byte[] pbSignature, int cbSignature, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptEncrypt(bga hKey, byte[] pbInput, int cbInput, bgc pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptDecrypt(bga hKey, byte[] pbInput, int cbInput, bgc pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptEncrypt(bga hKey, IntPtr pbInput, int cbInput, bgc pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptDecrypt(bga hKey, IntPtr pbInput, int cbInput, bgc pPaddingInfo, byte[] pbIV, int cbIV, IntPtr pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptGenerateSymmetricKey(bfz hAlgorithm, out bga phKey, bgc pbKeyObject, int cbKeyObject, byte[] pbSecret, int cbSecret, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern uint BCryptSecretAgreement(bga hPrivKey, bga hPubKey, out bgb phSecret, uint dwFlags);

	[DllImport(BCrypt)]
	private static extern uint BCryptDestroySecret(IntPtr hSecret);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern uint BCryptDeriveKey(bgb hSharedSecret, string pwszKDF, ref bfn pParameterList, byte[] pbDerivedKey, uint cbDerivedKey, out uint pcbResult, uint dwFlags);
}
