using System;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Describes the cipher negotiated for a TLS/SSL connection.
	/// </summary>
	public class TlsCipher
	{
		/// <summary>
		/// No cipher (the connection is not protected).
		/// </summary>
		public static readonly TlsCipher None = new TlsCipher(TlsBulkCipherAlgorithm.None, TlsMacAlgorithm.None, TlsBulkCipherMode.None, 0, 0, 0, 0, 0, 0, 0, TlsProtocol.None, TlsKeyExchangeAlgorithm.None, TlsCipherSuiteId.NULL, SignatureHashAlgorithm.Unsupported, false);

		private readonly TlsBulkCipherAlgorithm _cipher;
		private readonly TlsMacAlgorithm _mac;
		private readonly TlsBulkCipherMode _mode;
		private readonly int _blockSize;
		private readonly int _encryptionKeySize;
		private readonly int _decryptionKeySize;
		private readonly int _ivSize;
		private readonly int _macKeySize;
		private readonly int _macSize;
		private readonly int _exportKeySize;
		private readonly TlsProtocol _protocol;
		private readonly TlsKeyExchangeAlgorithm _keyExchange;
		private readonly TlsCipherSuiteId _suiteId;
		private readonly SignatureHashAlgorithm _prfHash;
		private readonly bool _exportable;

		internal TlsCipher(TlsBulkCipherAlgorithm cipher, TlsMacAlgorithm mac, TlsBulkCipherMode mode, int blockSize, int encryptionKeySize, int decryptionKeySize, int ivSize, int macKeySize, int macSize, int exportKeySize, TlsProtocol protocol, TlsKeyExchangeAlgorithm keyExchange, TlsCipherSuiteId suiteId, SignatureHashAlgorithm prfHash, bool exportable)
		{
			_cipher = cipher;
			_mac = mac;
			_mode = mode;
			_blockSize = blockSize;
			_encryptionKeySize = encryptionKeySize;
			_decryptionKeySize = decryptionKeySize;
			_ivSize = ivSize;
			_macKeySize = macKeySize;
			_macSize = macSize;
			_exportKeySize = exportKeySize;
			_protocol = protocol;
			_keyExchange = keyExchange;
			_suiteId = suiteId;
			_prfHash = prfHash;
			_exportable = exportable;
		}

		/// <summary>
		/// Gets the protocol of the connection.
		/// </summary>
		public TlsProtocol Protocol
		{
			get { return _protocol; }
		}

		/// <summary>
		/// Gets the bulk cipher algorithm.
		/// </summary>
		public TlsBulkCipherAlgorithm Cipher
		{
			get { return _cipher; }
		}

		/// <summary>
		/// Gets the bulk cipher mode.
		/// </summary>
		public TlsBulkCipherMode CipherMode
		{
			get { return _mode; }
		}

		/// <summary>
		/// Gets the key exchange algorithm.
		/// </summary>
		public TlsKeyExchangeAlgorithm KeyExchange
		{
			get { return _keyExchange; }
		}

		/// <summary>
		/// Gets the key size of the bulk cipher in bits.
		/// </summary>
		public int KeySize
		{
			get { return _encryptionKeySize * 8; }
		}

		/// <summary>
		/// The version flag of the protocol.
		/// </summary>
		internal TlsVersion gxwna()
		{
			switch (_protocol)
			{
				case TlsProtocol.SSL30: return TlsVersion.SSL30;
				case TlsProtocol.TLS10: return TlsVersion.TLS10;
				case TlsProtocol.TLS11: return TlsVersion.TLS11;
				case TlsProtocol.TLS12: return TlsVersion.TLS12;
				case TlsProtocol.TLS13: return TlsVersion.TLS13;
				default: return TlsVersion.None;
			}
		}

		internal TlsVersion ToTlsVersion()
		{
			return gxwna();
		}

		/// <summary>
		/// The readable name of a protocol, such as "TLS 1.3".
		/// </summary>
		internal static string ulzxg(TlsProtocol protocol)
		{
			switch (protocol)
			{
				case TlsProtocol.SSL30: return "SSL 3.0";
				case TlsProtocol.TLS10: return "TLS 1.0";
				case TlsProtocol.TLS11: return "TLS 1.1";
				case TlsProtocol.TLS12: return "TLS 1.2";
				case TlsProtocol.TLS13: return "TLS 1.3";
				default: return "none";
			}
		}

		/// <summary>
		/// A TLS 1.2-and-older suite: its flag, wire id, key exchange, key algorithm of the server's
		/// certificate, bulk cipher, mode, key size, MAC and the PRF hash of TLS 1.2.
		/// </summary>
		private sealed class Suite
		{
			public TlsCipherSuite Flag;
			public TlsCipherSuiteId Id;
			public TlsKeyExchangeAlgorithm KeyExchange;
			public KeyAlgorithm Authentication;
			public TlsBulkCipherAlgorithm Cipher;
			public TlsBulkCipherMode Mode;
			public int KeySize;
			public TlsMacAlgorithm Mac;
			public SignatureHashAlgorithm PrfHash;
		}

		/// <summary>
		/// The suites, in the order of preference the client offers them.
		/// </summary>
		private static readonly Suite[] Suites = new Suite[]
		{
			Aead(TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256, 0xC02B, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.AES, 16, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384, 0xC02C, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.AES, 32, SignatureHashAlgorithm.SHA384),
			Aead(TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256, 0xC02F, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384, 0xC030, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, SignatureHashAlgorithm.SHA384),
			Aead(TlsCipherSuite.ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256, 0xCCA9, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.Chacha20Poly1305, 32, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256, 0xCCA8, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.Chacha20Poly1305, 32, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256, 0x009E, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384, 0x009F, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, SignatureHashAlgorithm.SHA384),
			Aead(TlsCipherSuite.DHE_RSA_WITH_CHACHA20_POLY1305_SHA256, 0xCCAA, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.Chacha20Poly1305, 32, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256, 0xC023, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA256, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384, 0xC024, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA384, SignatureHashAlgorithm.SHA384),
			Cbc(TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256, 0xC027, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA256, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384, 0xC028, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA384, SignatureHashAlgorithm.SHA384),
			Cbc(TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA, 0xC009, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA, 0xC00A, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.ECDsa, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA, 0xC013, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA, 0xC014, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256, 0x0067, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA256, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256, 0x006B, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA256, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA, 0x0033, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA, 0x0039, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256, 0x009C, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, SignatureHashAlgorithm.SHA256),
			Aead(TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384, 0x009D, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, SignatureHashAlgorithm.SHA384),
			Cbc(TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256, 0x003C, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA256, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256, 0x003D, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA256, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA, 0x002F, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 16, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA, 0x0035, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.AES, 32, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.ECDHE_RSA_WITH_3DES_EDE_CBC_SHA, 0xC012, TlsKeyExchangeAlgorithm.ECDHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.TripleDES, 24, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.DHE_RSA_WITH_3DES_EDE_CBC_SHA, 0x0016, TlsKeyExchangeAlgorithm.DHE, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.TripleDES, 24, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
			Cbc(TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA, 0x000A, TlsKeyExchangeAlgorithm.RSA, KeyAlgorithm.RSA, TlsBulkCipherAlgorithm.TripleDES, 24, TlsMacAlgorithm.SHA1, SignatureHashAlgorithm.SHA256),
		};

		private static Suite Aead(TlsCipherSuite flag, int id, TlsKeyExchangeAlgorithm keyExchange, KeyAlgorithm authentication, TlsBulkCipherAlgorithm cipher, int keySize, SignatureHashAlgorithm prfHash)
		{
			return new Suite { Flag = flag, Id = (TlsCipherSuiteId)id, KeyExchange = keyExchange, Authentication = authentication, Cipher = cipher, Mode = TlsBulkCipherMode.AEAD, KeySize = keySize, Mac = TlsMacAlgorithm.None, PrfHash = prfHash };
		}

		private static Suite Cbc(TlsCipherSuite flag, int id, TlsKeyExchangeAlgorithm keyExchange, KeyAlgorithm authentication, TlsBulkCipherAlgorithm cipher, int keySize, TlsMacAlgorithm mac, SignatureHashAlgorithm prfHash)
		{
			return new Suite { Flag = flag, Id = (TlsCipherSuiteId)id, KeyExchange = keyExchange, Authentication = authentication, Cipher = cipher, Mode = TlsBulkCipherMode.CBC, KeySize = keySize, Mac = mac, PrfHash = prfHash };
		}

		/// <summary>
		/// The suite of a wire id; None for ids this library does not know.
		/// </summary>
		internal static TlsCipherSuite GetSuite(TlsCipherSuiteId id)
		{
			foreach (Suite suite in Suites)
				if (suite.Id == id)
					return suite.Flag;
			return TlsCipherSuite.None;
		}

		/// <summary>
		/// The wire id of a suite.
		/// </summary>
		internal static TlsCipherSuiteId GetSuiteId(TlsCipherSuite flag)
		{
			foreach (Suite suite in Suites)
				if (suite.Flag == flag)
					return suite.Id;
			return TlsCipherSuiteId.NULL;
		}

		/// <summary>
		/// The preferred suites that are allowed, in the order of preference.
		/// </summary>
		internal static TlsCipherSuite[] IntersectSuites(TlsCipherSuite allowed, TlsCipherSuite[] preferred)
		{
			return Array.FindAll(preferred, suite => (allowed & suite) != 0);
		}

		/// <summary>
		/// All suites this library implements, most preferred first.
		/// </summary>
		internal static TlsCipherSuite[] GetSuites()
		{
			return Array.ConvertAll(Suites, suite => suite.Flag);
		}

		/// <summary>
		/// The cipher of a suite under a protocol.
		/// </summary>
		internal static TlsCipher Create(TlsCipherSuite flag, TlsProtocol protocol)
		{
			Suite suite = Array.Find(Suites, s => s.Flag == flag);
			int macSize = suite.Mac == TlsMacAlgorithm.SHA1 ? 20 : suite.Mac == TlsMacAlgorithm.SHA256 ? 32 : suite.Mac == TlsMacAlgorithm.SHA384 ? 48 : 0;
			int blockSize = suite.Cipher == TlsBulkCipherAlgorithm.TripleDES ? 8 : 16;
			// The IVs of the key block: the AEAD salt (4 bytes; 12 for ChaCha20), a CBC IV before
			// TLS 1.1 only.
			int ivSize = suite.Mode == TlsBulkCipherMode.AEAD ? (suite.Cipher == TlsBulkCipherAlgorithm.Chacha20Poly1305 ? 12 : 4) : (protocol < TlsProtocol.TLS11 ? blockSize : 0);
			SignatureHashAlgorithm prfHash = protocol < TlsProtocol.TLS12 ? SignatureHashAlgorithm.MD5SHA1 : suite.PrfHash;
			return new TlsCipher(suite.Cipher, suite.Mac, suite.Mode, blockSize, suite.KeySize, suite.KeySize, ivSize, macSize, macSize, 0, protocol, suite.KeyExchange, suite.Id, prfHash, false) { _suite = suite };
		}

		private Suite _suite;

		/// <summary>
		/// The suite's flag; None for a TLS 1.3 cipher.
		/// </summary>
		internal TlsCipherSuite SuiteFlag
		{
			get { return _suite != null ? _suite.Flag : TlsCipherSuite.None; }
		}

		/// <summary>
		/// The key algorithm of the server certificate the suite needs.
		/// </summary>
		internal KeyAlgorithm Authentication
		{
			get { return _suite.Authentication; }
		}

		internal TlsMacAlgorithm Mac { get { return _mac; } }
		internal int BlockSize { get { return _blockSize; } }
		internal int IvSize { get { return _ivSize; } }
		internal int MacSize { get { return _macSize; } }
		internal TlsCipherSuiteId SuiteId { get { return _suiteId; } }
		internal SignatureHashAlgorithm PrfHash { get { return _prfHash; } }

		/// <summary>
		/// Returns the protocol, the cipher and the key exchange.
		/// </summary>
		public override string ToString()
		{
			return draralor.licmh.cubxy("{0}, {1} {2}-bit {3}, {4}", new object[] { ulzxg(_protocol), _cipher, KeySize, _mode, _keyExchange });
		}
	}
}
