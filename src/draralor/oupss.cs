using System;
using Rebex;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// The ServerHello message (RFC 5246 7.4.1.3): version, random, session id, suite,
	/// compression and extensions.
	/// </summary>
	internal class oupss : xhczh
	{
		private readonly TlsProtocol protocol;
		private readonly byte[] random;
		private readonly byte[] sessionId;
		private readonly TlsCipherSuiteId suiteId;

		public oupss(byte[] buffer, int offset, int length) : base(yfivb.plalh)
		{
			int end = offset + length;
			int pos = offset + 4;
			if (end < pos + 35 || end < pos + 35 + buffer[pos + 34] + 3)
				throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ServerHello"));

			protocol = (TlsProtocol)((buffer[pos] << 8) | buffer[pos + 1]);
			random = new byte[32];
			Array.Copy(buffer, pos + 2, random, 0, 32);
			pos += 34;
			sessionId = new byte[buffer[pos]];
			Array.Copy(buffer, pos + 1, sessionId, 0, sessionId.Length);
			pos += 1 + sessionId.Length;
			suiteId = (TlsCipherSuiteId)((buffer[pos] << 8) | buffer[pos + 1]);
			if (buffer[pos + 2] != 0)
				throw new TlsException(qgcxo.IllegalParameter, "Compression is not supported.");
			pos += 3;

			if (end >= pos + 2)
			{
				int extensionsLength = (buffer[pos] << 8) | buffer[pos + 1];
				if (end < pos + 2 + extensionsLength)
					throw new TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "ServerHello"));
				wluzu = new byte[extensionsLength];
				Array.Copy(buffer, pos + 2, wluzu, 0, extensionsLength);
			}
		}

		public TlsProtocol Protocol { get { return protocol; } }

		public byte[] Random { get { return random; } }

		public byte[] SessionId { get { return sessionId; } }

		public TlsCipherSuiteId SuiteId { get { return suiteId; } }
	}
}
