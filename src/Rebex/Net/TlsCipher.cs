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
		/// Returns the protocol, the cipher and the key exchange.
		/// </summary>
		public override string ToString()
		{
			return draralor.licmh.cubxy("{0}, {1} {2}-bit {3}, {4}", new object[] { ulzxg(_protocol), _cipher, KeySize, _mode, _keyExchange });
		}
	}
}
