using System;
using System.IO;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// Builds the ClientHello of TLS 1.2 and older (wwhha) from the parameters: the newest
	/// enabled version up to TLS 1.2, the allowed suites, the server name and the extensions these
	/// versions use (elliptic curves and point formats, signature algorithms from TLS 1.2 on,
	/// extended master secret, and the renegotiation info of RFC 5746).
	/// </summary>
	internal static class vtlna
	{
		/// <summary>
		/// The elliptic curves of ECDHE: secp256r1, secp384r1, secp521r1 and x25519.
		/// </summary>
		private static readonly hyeyu[] Curves = new hyeyu[] { hyeyu.ceivw, hyeyu.owcaa, hyeyu.dhpqj, hyeyu.lkeoh };

		/// <summary>
		/// Creates the ClientHello. The SCSV is announced when announceRenegotiationIndication is
		/// set; when renegotiating, the renegotiation_info extension carries the client's last
		/// verify data instead.
		/// </summary>
		public static wwhha ljkhd(TlsParameters parameters, bool announceRenegotiationIndication, byte[] sessionId, string serverName, bool renegotiating, byte[] clientVerifyData)
		{
			TlsProtocol protocol = GetNewestVersion(parameters);
			var extensions = new MemoryStream();

			var groups = new MemoryStream();
			foreach (hyeyu group in parameters.mnvrv())
			{
				if (Array.IndexOf(Curves, group) >= 0)
					WriteUInt16(groups, (int)group);
			}
			WriteExtension(extensions, (int)xfgef.SupportedGroups, WithLength(groups.ToArray(), 2));
			WriteExtension(extensions, (int)xfgef.pupzx, new byte[] { 1, 0 });

			if (protocol >= TlsProtocol.TLS12)
			{
				var schemes = new MemoryStream();
				foreach (allxv scheme in parameters.naiee())
				{
					// Ed25519/Ed448 and the RSA-PSS schemes of PSS keys are not used before TLS 1.3.
					if ((int)scheme < (int)allxv.vtwdq)
						WriteUInt16(schemes, (int)scheme);
				}
				WriteExtension(extensions, (int)xfgef.ppjjj, WithLength(schemes.ToArray(), 2));
			}

			// extended master secret (RFC 7627)
			WriteExtension(extensions, (int)xfgef.ExtendedMasterSecret, new byte[0]);

			if (renegotiating)
				WriteExtension(extensions, (int)xfgef.nkpsj, WithLength(clientVerifyData ?? new byte[0], 1));

			return new wwhha(protocol, parameters.AllowedSuites, announceRenegotiationIndication && !renegotiating, parameters, sessionId, serverName, extensions.ToArray());
		}

		/// <summary>
		/// The newest enabled version up to TLS 1.2.
		/// </summary>
		public static TlsProtocol GetNewestVersion(TlsParameters parameters)
		{
			TlsVersion versions = parameters.Version;
			if ((versions & TlsVersion.TLS12) != 0) return TlsProtocol.TLS12;
			if ((versions & TlsVersion.TLS11) != 0) return TlsProtocol.TLS11;
			if ((versions & TlsVersion.TLS10) != 0) return TlsProtocol.TLS10;
			throw new TlsException(qgcxo.ProtocolVersion, "No TLS version up to TLS 1.2 is enabled.");
		}

		private static void WriteUInt16(Stream stream, int value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		private static byte[] WithLength(byte[] data, int lengthSize)
		{
			var result = new MemoryStream();
			if (lengthSize == 2)
				WriteUInt16(result, data.Length);
			else
				result.WriteByte((byte)data.Length);
			result.Write(data, 0, data.Length);
			return result.ToArray();
		}

		private static void WriteExtension(Stream stream, int type, byte[] data)
		{
			WriteUInt16(stream, type);
			WriteUInt16(stream, data.Length);
			stream.Write(data, 0, data.Length);
		}
	}
}
