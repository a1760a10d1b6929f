/*
 * Holds one ClientHello handshake message, either parsed from received bytes or built for sending,
 * and writes it back out. The parsing constructor reads the TLS layout directly or hands an SSL
 * 2.0-style hello to DecodeSsl2, which fills the same fields. The building constructor sets the
 * version, a time-prefixed random, the session ID, cipher suites, one compression method, a server
 * name and a raw extension block. lctal gives the byte count that ktamf writes, so a caller sizes
 * the buffer from lctal first. Query methods look extensions up through tgkej to decode supported
 * versions, renegotiation state, ALPN names and the server name, with ReadNameList shared by the
 * last two.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Represents a <c>ClientHello</c> message.
	/// </summary>
	/// <remarks>
	/// http://tools.ietf.org/html/rfc4346#section-7.4.1.2
	/// SSL 3.0,TLS 1.0-1.3
	/// </remarks>
	internal class wwhha : xhczh
	{
		/// <summary>
		/// Two-byte protocol version held as an integer, high byte first; for example bytes 03 03
		/// give 0x0303.
		/// </summary>
		private int _protocolVersion;
		private byte[] _random;
		private byte[] _sessionID;
		/// <summary>
		/// Cipher suite IDs as consecutive big-endian byte pairs. Every path that fills it leaves
		/// an even length, which the pair-wise scans in HasRenegotiationInfoScsv and GetSuites rely
		/// on.
		/// </summary>
		private byte[] _cipherSuites;
		private byte[] _compressionMethods;
		/// <summary>
		/// ASCII host name for the Server Name Indication extension. It is null when none is sent,
		/// and only the building constructor sets it.
		/// </summary>
		private byte[] _serverName;

		/// <summary>
		/// Gets total message length (byte count) in wire format.
		/// </summary>
		public override int lctal
		{
			get
			{
				// 42 covers the 4-byte header, 2 version bytes, 32 random bytes and the 1-, 2- and
				// 1-byte length prefixes of session ID, cipher suites and compression methods.
				int length = 42 + _sessionID.Length + _cipherSuites.Length + _compressionMethods.Length;

				// The 2-byte extensions length is counted only when there is at least one
				// extension to write, matching ktamf.
				length += (_serverName == null && wluzu == null) ? 0 : 2;

				// The server name costs 9 header bytes plus the name, e.g. 4 + 9 = 13 for a
				// four-letter host; wluzu is counted at its own length.
				length +=
					(_serverName == null ? 0 : _serverName.Length + 9) +
					(wluzu == null ? 0 : wluzu.Length);

				return length;
			}
		}

		/// <summary>
		/// Gets the protocol version.
		/// </summary>
		public int ProtocolVersion
		{
			get { return _protocolVersion; }
		}

		/// <summary>
		/// Gets random value of 32 bytes used to protect protocol against replay attacks.
		/// </summary>
		public byte[] toobk
		{
			get { return _random; }
		}

		/// <summary>
		/// Gets session ID.
		/// </summary>
		public byte[] qsdfq
		{
			get { return _sessionID; }
		}

		public bool AnnouncesSecureRenegotiation
		{
			get
			{
				// Cached value: the building constructor sets it to true when it adds the SCSV;
				// otherwise the first call scans the received cipher suites.
				if (_renegotiationInfoReceiveState == null)
					_renegotiationInfoReceiveState = HasRenegotiationInfoScsv();

				return _renegotiationInfoReceiveState.Value;
			}
		}

		public fwocq? GetServerVersions(TlsParameters parameters, TlsProtocol connectionProtocol)
		{
			// see https://tools.ietf.org/html/draft-ietf-tls-tls13-28#section-4.2.1
			var extensions = tgkej(xfgef.SupportedVersions);

			byte[] extensionData = extensions.dxivr();
			if (extensionData.Length < 2) // extension doesn't contain any values (or contains invalid data)
				return default;

			// The first byte gives the list length in bytes, so endOffset counts that byte too.
			// Example: 04 03 04 03 03 gives endOffset 5.
			int endOffset = 1 + extensionData[0];
			// An odd byte count cannot hold whole 16-bit versions, and a count running past the
			// data is rejected rather than read.
			if ((extensionData[0] & 1) != 0 || endOffset > extensionData.Length)
				return default; // invalid length (list of 16bit values, 1 byte for length, 2 bytes per item)

			// Versions are tried in the client's order, so the first one that parameters enables
			// for this connection wins; default means none matched.
			for (int i = 1; i < endOffset; i += 2)
			{
				var version = (fwocq)((extensionData[i] << 8) + extensionData[i + 1]);
				if (!parameters.IsEnabled(version, connectionProtocol))
					continue;

				return version;
			}

			return default;
		}

		public byte[] GetSecondaryRenegotiationReceiveState()
		{
			// If a renegotiation_info extension came, its raw data is returned as is, including
			// its own 1-byte length prefix.
			dzieq<byte> data = tgkej(xfgef.nkpsj);
			if (!data.hgfpu)
				return data.dxivr();

			// An empty renegotiated_connection encodes as the single length byte 0, so the SCSV is
			// reported the same way as an empty extension.
			if (AnnouncesSecureRenegotiation) // empty SCSV
				return new byte[1];

			// not a secondary renegotiation - no received state
			return null;
		}

		private bool HasRenegotiationInfoScsv()
		{
			int pos = 0;

			while (pos < _cipherSuites.Length)
			{
				var field = (TlsCipherSuiteId)((_cipherSuites[pos] << 8) + _cipherSuites[pos + 1]);
				if (field == TlsCipherSuiteId.EMPTY_RENEGOTIATION_INFO_SCSV)
					return true;

				pos += 2;
			}

			return false;
		}

		public Dictionary<TlsCipherSuite, TlsCipherSuiteId> GetSuites()
		{
			var list = new Dictionary<TlsCipherSuite, TlsCipherSuiteId>();

			int pos = 0;
			while (pos < _cipherSuites.Length)
			{
				var id = (TlsCipherSuiteId)((_cipherSuites[pos] << 8) + _cipherSuites[pos + 1]);
				// Suites that TlsCipher.GetSuite does not know come back as None and are left out;
				// if two IDs map to the same suite, the later one wins.
				TlsCipherSuite parsedID = TlsCipher.GetSuite(id);

				if (parsedID != TlsCipherSuite.None)
					list[parsedID] = id;

				pos += 2;
			}

			return list;
		}

		#region Encoding/Decoding

		private bool? _renegotiationInfoReceiveState;

		public wwhha(byte[] buffer, int offset, int length)
			: base(yfivb.fzgze)
		{
			// The second byte picks the layout. A value of 2 or more is read as an SSL 2.0-style
			// hello by DecodeSsl2, anything lower as a TLS handshake message with a 4-byte header.
			if (buffer[offset + 1] >= 2)
			{
				DecodeSsl2(buffer, offset, length);
			}
			else
			{
				// 42 is the smallest ClientHello, with empty session ID, cipher and compression
				// lists; it is the same fixed part that lctal counts.
				if (length < 42)
					throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello"));

				// check for a valid SessionID
				if (buffer[38 + offset] < 0 || buffer[38 + offset] > 32 || (length - buffer[38 + offset] - 42) < 0)
					throw new TlsException(qgcxo.DecodeError, "Message with invalid SessionID.");

				// Absolute end of the message in buffer. Later bounds checks compare against it
				// because offset moves forward.
				int remainderEnd = offset + length;

				// protocol version
				_protocolVersion = (buffer[offset + 4] << 8) + buffer[offset + 5];

				// random
				_random = new byte[32];
				Array.Copy(buffer, offset + 6, _random, 0, 32);
				// Skips the 4-byte header, 2 version bytes and 32 random bytes, leaving offset on
				// the session ID length byte.
				offset += 38;

				// sessionID
				int length2 = buffer[offset];
				_sessionID = new byte[length2];
				offset++;

				if (length2 > 0)
				{
					Array.Copy(buffer, offset, _sessionID, 0, length2);
					offset += length2;
				}

				// cipher suites
				length2 = (buffer[offset] << 8) + buffer[offset + 1];
				// The +1 also requires the compression length byte that follows; e.g. at offset 40
				// with 4 suite bytes, the message must reach at least 47.
				if ((length2 & 1) != 0 || remainderEnd < offset + 2 + length2 + 1)
					throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello"));

				_cipherSuites = new byte[length2];
				offset += 2;

				if (length2 > 0)
				{
					Array.Copy(buffer, offset, _cipherSuites, 0, length2);
					offset += length2;
				}

				// compression methods
				length2 = buffer[offset];
				if (remainderEnd < offset + 1 + length2)
					throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello"));

				_compressionMethods = new byte[length2];
				offset++;

				if (length2 > 0)
				{
					Array.Copy(buffer, offset, _compressionMethods, 0, length2);
					offset += length2;
				}

				// optional extensions
				if (remainderEnd >= offset + 2)
				{
					// Extensions are optional and are read only when two more bytes remain. The
					// block is kept raw in wluzu without its length, which ktamf writes back.
					length2 = (buffer[offset] << 8) + buffer[offset + 1];
					offset += 2;

					if (remainderEnd < offset + length2)
						throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello"));

					wluzu = new byte[length2];
					Array.Copy(buffer, offset, wluzu, 0, length2);
					offset += length2;
				}
			}
		}

		public wwhha(TlsProtocol protocolVersion, TlsCipherSuite allowedSuites, bool announceRenegotiationIndication, TlsParameters parameters, byte[] sessionID, string serverName, byte[] extensions)
			: base(yfivb.fzgze)
		{
			_protocolVersion = (int)protocolVersion;

			// random
			DateTime now = DateTime.Now;
			// Bytes 0 to 3 of the random carry the UTC seconds since the Unix epoch, big-endian;
			// for example 0x12345678 gives 12 34 56 78.
			TimeSpan span = now.ToUniversalTime() - new DateTime(1970, 1, 1);
			long gmt_unix_time = (long)span.TotalSeconds;

			_random = new byte[32];
			_random[0] = (byte)((gmt_unix_time >> 24) & 0xFF);
			_random[1] = (byte)((gmt_unix_time >> 16) & 0xFF);
			_random[2] = (byte)((gmt_unix_time >> 8) & 0xFF);
			_random[3] = (byte)(gmt_unix_time & 0xFF);
			// Bytes 4 to 31 are filled by gksxd.pxdob.
			gksxd.pxdob(_random, 4, 28);

			// sessionID
			_sessionID = (sessionID == null) ? new byte[0] : sessionID;

			// cipher suites
			var preferred = parameters.GetPreferredSuites();
			// Only suites that are both allowed by the caller and present in the preferred list
			// are offered, each written as its 2-byte ID.
			var suites = TlsCipher.IntersectSuites(allowedSuites, preferred);

			var ciphers = new MemoryStream();
			foreach (var suite in suites)
			{
				var value = (int)TlsCipher.GetSuiteId(suite);
				ciphers.WriteByte((byte)(value >> 8));
				ciphers.WriteByte((byte)(value & 0xff));
			}

			// The SCSV is added only for TLS 1.0 (0x0301) and later, after the regular suites.
			if (announceRenegotiationIndication && _protocolVersion >= 0x0301)
			{
				// TLS: secure renegotiation compatibility (TLS_EMPTY_RENEGOTIATION_INFO_SCSV)
				int scsv = 0x00FF;
				ciphers.WriteByte((byte)(scsv >> 8));
				ciphers.WriteByte((byte)(scsv & 0xff));

				// the receiver of this CS MUST NOT send the extension (RFC 5746)
				_renegotiationInfoReceiveState = true;
			}

			_cipherSuites = ciphers.ToArray();

			// compression methods
			_compressionMethods = new byte[1];

			// extensions
			if (_protocolVersion >= 0x0301)
			{
				// Extensions, including the server name, are attached only for TLS 1.0 and later;
				// SSL 3.0 hellos carry none.
				if (!string.IsNullOrEmpty(serverName))
				{
					// Server Name Indication (RFC 6066)
					_serverName = EncodingTools.ASCII.GetBytes(serverName);
				}

				if (extensions != null && extensions.Length > 0)
				{
					// The caller's array is stored as given and copied byte for byte by ktamf
					// after the server name entry.
					wluzu = extensions;
				}
			}
		}

		/// <summary>
		/// Writes the body after the 4 bytes left to base.ktamf, in the same order the parsing
		/// constructor reads it. The buffer must have lctal bytes free from offset.
		/// </summary>
		public override void ktamf(byte[] buffer, int offset)
		{
			base.ktamf(buffer, offset);

			// body
			buffer[offset + 4] = (byte)((_protocolVersion >> 8) & 0xFF);
			buffer[offset + 5] = (byte)(_protocolVersion & 0xFF);

			offset += 6;

			// random
			_random.CopyTo(buffer, offset);
			offset += _random.Length;

			// sessionID
			buffer[offset] = (byte)_sessionID.Length;
			_sessionID.CopyTo(buffer, offset + 1);
			offset += 1 + _sessionID.Length;

			// cipher suites
			buffer[offset] = (byte)(_cipherSuites.Length >> 8);
			buffer[offset + 1] = (byte)(_cipherSuites.Length & 0xFF);
			_cipherSuites.CopyTo(buffer, offset + 2);
			offset += 2 + _cipherSuites.Length;

			// compression methods
			buffer[offset] = (byte)_compressionMethods.Length;
			_compressionMethods.CopyTo(buffer, offset + 1);
			offset += 1 + _compressionMethods.Length;

			// This length counts the server name entry and wluzu together, the same sum lctal
			// adds.
			if ((_serverName != null || wluzu != null))
			{
				int length =
					(_serverName == null ? 0 : _serverName.Length + 9) +
					(wluzu == null ? 0 : wluzu.Length);

				buffer[offset] = (byte)(length >> 8);
				buffer[offset + 1] = (byte)(length & 0xFF);
				offset += 2;
			}

			if (_serverName != null)
			{
				// extension length
				int length2 = _serverName.Length;
				// Extension type 0 and its length come first, then the list length, name type 0
				// (host name) and the name length; for a 4-byte name the three lengths are 9, 7
				// and 4.
				buffer[offset + 0] = 0x00;
				buffer[offset + 1] = 0x00;
				buffer[offset + 2] = (byte)((length2 + 5) >> 8);
				buffer[offset + 3] = (byte)((length2 + 5) & 0xff);

				// hostname length
				buffer[offset + 4] = (byte)((length2 + 3) >> 8);
				buffer[offset + 5] = (byte)((length2 + 3) & 0xff);

				// hostname type
				buffer[offset + 6] = (byte)(0x00);

				// hostname (of length length2 bytes)
				buffer[offset + 7] = (byte)(length2 >> 8);
				buffer[offset + 8] = (byte)(length2 & 0xff);
				_serverName.CopyTo(buffer, offset + 9);

				offset += 9 + _serverName.Length;
			}

			// wluzu goes last, right after the server name entry when both exist.
			if (wluzu != null)
				wluzu.CopyTo(buffer, offset);
		}

		/// <summary>
		/// Reads the SSL 2.0-style layout: byte 0 is the type and bytes 1-2 the version. Next come
		/// 2-byte lengths of the cipher specs, session ID and challenge, followed by those three
		/// fields.
		/// </summary>
		private void DecodeSsl2(byte[] buffer, int offset, int length)
		{
			if (length < 9)
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello"));

			_protocolVersion = (buffer[offset + 1] << 8) + buffer[offset + 2];

			int cslen = (buffer[offset + 3] << 8) + buffer[offset + 4];
			int idlen = (buffer[offset + 5] << 8) + buffer[offset + 6];
			int chlen = (buffer[offset + 7] << 8) + buffer[offset + 8];

			// Cipher specs are 3 bytes each, and all three fields must fit inside length.
			if ((cslen % 3) != 0 || 9 + cslen + idlen + chlen > length)
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello"));

			// cipher specs (3 bytes each), only those starting with zero are kept
			var cipherSuites = new ArrayList();
			int cspos = offset + 9;

			int iTemp = 0;
			while (iTemp < cslen)
			{
				// E.g. the spec 00 00 2F becomes the TLS ID 00 2F, while a spec whose first byte
				// is not zero is dropped.
				if (buffer[cspos] == 0)
				{
					cipherSuites.Add(buffer[cspos + 1]);
					cipherSuites.Add(buffer[cspos + 2]);
				}

				cspos += 3;
				iTemp += 3;
			}

			_cipherSuites = (byte[])cipherSuites.ToArray(typeof(byte));

			// session id
			_sessionID = new byte[idlen];
			Array.Copy(buffer, cspos, _sessionID, 0, idlen);
			cspos += idlen;

			// challenge, right-aligned in the random
			_random = new byte[32];
			// For a 16-byte challenge, the first 16 bytes of the random stay zero; a challenge
			// over 32 bytes keeps only its last 32.
			if (chlen > 0)
			{
				if (chlen <= 32)
					Array.Copy(buffer, cspos, _random, 32 - chlen, chlen);
				else
					Array.Copy(buffer, cspos + chlen - 32, _random, 0, 32);
			}

			cspos += chlen;

			// compression methods are not supported
			_compressionMethods = new byte[0];
		}

		#endregion

		public dzieq<string> GetApplicationProtocols()
		{
			dzieq<byte> data = tgkej(xfgef.ApplicationLayerProtocolNegotiation);
			// A hello without the ALPN extension gives dzieq<string>.pklaw instead of an
			// exception.
			if (data.hgfpu)
				return dzieq<string>.pklaw;

			try
			{
				List<byte[]> list = ReadNameList(data.dxivr(), false);
				// A present but empty protocol list is an IllegalParameter error. Malformed
				// lengths surface from ReadNameList as IndexOutOfRangeException and become
				// DecodeError.
				if (list.Count == 0)
					throw new TlsException(qgcxo.IllegalParameter, licmh.cubxy("ClientHello.ApplicationLayerProtocolNegotiation extension is invalid."));

				return new dzieq<string>(list.ConvertAll(name => EncodingTools.ASCII.GetString(name)).ToArray());
			}
			catch (IndexOutOfRangeException)
			{
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello.ApplicationLayerProtocolNegotiation extension"));
			}
		}

		public string GetServerName()
		{
			dzieq<byte> data = tgkej(xfgef.ServerName);
			if (data.hgfpu)
				return null;

			try
			{
				List<byte[]> list = ReadNameList(data.dxivr(), true);
				// Exactly one entry of type 0 is accepted, and its type byte is skipped when the
				// name is decoded.
				if (list.Count != 1 || list[0][0] != 0)
					throw new TlsException(qgcxo.IllegalParameter, licmh.cubxy("ClientHello.ServerName extension is invalid."));

				return EncodingTools.ASCII.GetString(list[0], 1, list[0].Length - 1);
			}
			catch (IndexOutOfRangeException)
			{
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ClientHello.ServerName extension"));
			}
		}
	
		/// <summary>
		/// Reads a list with a 2-byte length: names with a 1-byte length (ProtocolNameList), or a
		/// name type byte and a 2-byte length (ServerNameList; the type stays the name's first
		/// byte). A length that runs past the data throws IndexOutOfRangeException.
		/// </summary>
		private static List<byte[]> ReadNameList(byte[] data, bool typed)
		{
			var names = new List<byte[]>();
			// The list length must cover the rest of the data exactly; data shorter than 2 bytes
			// fails on the index itself.
			int end = 2 + ((data[0] << 8) | data[1]);
			if (end != data.Length)
				throw new IndexOutOfRangeException();

			for (int pos = 2; pos < end; )
			{
				int header = typed ? 3 : 1;
				int length = typed ? (data[pos + 1] << 8) | data[pos + 2] : data[pos];
				// Zero-length names and names running past end are rejected.
				if (length == 0 || pos + header + length > end)
					throw new IndexOutOfRangeException();

				// E.g. typed data 00 07 00 00 04 followed by 4 name bytes gives one 5-byte entry:
				// type 0, then the name.
				byte[] name = new byte[length + (typed ? 1 : 0)];
				if (typed)
					name[0] = data[pos];
				Array.Copy(data, pos + header, name, typed ? 1 : 0, length);
				names.Add(name);
				pos += header + length;
			}

			return names;
		}
	}
}
