/*
 * Builds and parses a TLS CertificateRequest body, which has three parts: a one-byte-prefixed list
 * of certificate types, an optional two-byte-prefixed list of two-byte signature algorithm codes,
 * and a two-byte-prefixed list of DER distinguished names, each with its own two-byte length. The
 * outgoing constructor fixes the types and algorithms, and the parsing constructor reads the same
 * layout from a received buffer. Callers size the buffer from lctal before ktamf writes into it.
 * Whether the algorithm list is present depends on the protocol given to the constructor.
 */
using System;
using System.Collections;
using Rebex.Security.Certificates;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace draralor
{
	// RFC 2246, section 7.4.4
	internal class jkpzi : bouqe
	{
		/// <summary>
		/// Sent with a one-byte length prefix, so at most 255 entries fit.
		/// </summary>
		private byte[] certificateTypes;
		/// <summary>
		/// Null below TlsProtocol.ozskq, and lctal, ktamf and SignatureAlgorithms each test for
		/// null to leave the list out.
		/// </summary>
		private ushort[] signatureAlgorithms;
		private DistinguishedName[] authorities;

		public DistinguishedName[] CertificateAuthorities { get { return authorities; } }

		/// <summary>
		/// The signature algorithms (TLS 1.2) in their wire form with the 2-byte list length, as
		/// bouqe.ylqqa reads them; empty before TLS 1.2.
		/// </summary>
		public dzieq<byte> SignatureAlgorithms
		{
			get
			{
				if (signatureAlgorithms == null)
					return dzieq<byte>.pklaw;
				// Two length bytes plus two per code, so with five codes the array is 12 bytes and
				// begins 0x00 0x0A.
				byte[] data = new byte[2 + signatureAlgorithms.Length * 2];
				data[0] = (byte)((data.Length - 2) >> 8);
				data[1] = (byte)(data.Length - 2);
				for (int i = 0; i < signatureAlgorithms.Length; i++)
				{
					// Codes are big-endian, high byte first, so 0x0401 becomes 0x04 0x01.
					data[2 + 2 * i] = (byte)(signatureAlgorithms[i] >> 8);
					data[3 + 2 * i] = (byte)signatureAlgorithms[i];
				}
				return data;
			}
		}

		public override int lctal
		{
			get
			{
				// Starts at 4 for the handshake header. With two types, five algorithms and no
				// authorities: 4 + 3 + 12 + 2 = 21.
				int length = 4;

				length += 1 + certificateTypes.Length;
				if (signatureAlgorithms != null) length += 2 + (signatureAlgorithms.Length * 2);
				// The authorities list always carries its two length bytes, even when empty, and
				// each name adds two more plus its DER size.
				length += 2;
				for (int i = 0; i < authorities.Length; i++)
					length += authorities[i].ToArray().Length + 2;

				return length;
			}
		}

		public override void ktamf(byte[] buffer, int offset)
		{
			// The body starts 4 bytes after the header written by the base, matching the 4 counted
			// in lctal.
			base.ktamf(buffer, offset);

			offset += 4;

			// certificate types
			buffer[offset] = (byte)certificateTypes.Length;
			offset++;
			certificateTypes.CopyTo(buffer, offset);
			offset += certificateTypes.Length;

			// (TLS 1.2) algorithms
			if (signatureAlgorithms != null)
			{
				int algNum = signatureAlgorithms.Length * 2;
				buffer[offset] = (byte)((algNum >> 8) & 0xFF);
				buffer[offset + 1] = (byte)(algNum & 0xFF);
				offset += 2;

				for (int i = 0; i < signatureAlgorithms.Length; i++)
				{
					buffer[offset] = (byte)(signatureAlgorithms[i] >> 8);
					buffer[offset + 1] = (byte)(signatureAlgorithms[i] & 0xFF);
					offset += 2;
				}
			}

			// certificate authorities
			offset += 2;
			// The names list length is unknown until every name is encoded, so two bytes are
			// skipped and filled in after the loop.
			int namesStart = offset;
			for (int i = 0; i < authorities.Length; i++)
			{
				byte[] derData = authorities[i].ToArray();

				buffer[offset] = (byte)((derData.Length >> 8) & 0xFF);
				buffer[offset + 1] = (byte)(derData.Length & 0xFF);
				offset += 2;

				derData.CopyTo(buffer, offset);
				offset += derData.Length;
			}

			// With names of 30 and 40 DER bytes, offset has moved 2+30+2+40 = 74, written as 0x00
			// 0x4A.
			offset -= namesStart;
			buffer[namesStart - 2] = (byte)((offset >> 8) & 0xFF);
			buffer[namesStart - 1] = (byte)(offset & 0xFF);
		}

		public jkpzi(DistinguishedName[] names, Rebex.Net.TlsProtocol protocol)
			: base(yfivb.ixvuk)
		{
			this.authorities = names;
			// rsa_sign, dss_sign (RFC 2246, section 7.4.4)
			this.certificateTypes = new byte[2] { 1, 2 };
			if (protocol >= Rebex.Net.TlsProtocol.ozskq)
			{
				signatureAlgorithms = new ushort[5]{
					0x0201, // sha1, rsa
					0x0401, // sha256, rsa
					0x0501, // sha384, rsa
					0x0601, // sha512, rsa
					0x0202  // sha1, dsa
				};
			}
		}

		public jkpzi(byte[] buffer, int offset, int length, Rebex.Net.TlsProtocol protocol)
			: base(yfivb.ixvuk)
		{
			// header
			int pos = offset + 4;
			// Each read is checked against offset + length, the message end, and truncation raises
			// TlsException.
			if (offset + length < pos + 1) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));

			// certificate types
			int len = buffer[pos];
			pos++;
			if (offset + length < pos + len) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));
			certificateTypes = new byte[len];
			Array.Copy(buffer, pos, certificateTypes, 0, len);
			pos += len;

			// (TLS 1.2) algorithms
			if (protocol >= Rebex.Net.TlsProtocol.ozskq)
			{
				if (offset + length < pos + 2) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));
				len = (buffer[pos] << 8) | buffer[pos + 1];
				pos += 2;
				// The list must hold whole two-byte codes, so an odd length is rejected.
				if ((offset + length < pos + len) || ((len & 1) != 0)) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));
				len = len / 2;
				signatureAlgorithms = new ushort[len];

				for (int i = 0; i < len; i++)
				{
					signatureAlgorithms[i] = (ushort)((buffer[pos] << 8) + buffer[pos + 1]);
					pos += 2;
				}
			}

			// certificate authorities
			if (offset + length < pos + 2) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));
			len = (buffer[pos] << 8) | buffer[pos + 1];
			pos += 2;

			// Each name checks its own prefix and bytes against the message end before being
			// copied.
			int end = pos + len;
			ArrayList names = new ArrayList();
			while (pos < end)
			{
				if (offset + length < pos + 2) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));
				len = (buffer[pos] << 8) | buffer[pos + 1];
				if (offset + length < pos + 2 + len) throw new TlsException(qgcxo.xwgyy, licmh.cubxy("Invalid {0} message.", new object[] { "CertificateRequest" }));
				byte[] data = new byte[len];

				Array.Copy(buffer, pos + 2, data, 0, len);
				DistinguishedName name = new DistinguishedName(data);
				names.Add(name);
				pos += (2 + len);
			}
			// An empty names list yields an empty array rather than null, so lctal and ktamf can
			// loop over it.
			authorities = (DistinguishedName[])names.ToArray(typeof(DistinguishedName));
		}
	}
}
