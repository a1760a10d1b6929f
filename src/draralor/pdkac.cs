/*
 * Models the application protocol negotiation extension in two shapes: a client list of protocol
 * names, or a single protocol chosen by the server. Parse picks the client reader when the parent
 * message type is wiesh.eprpw and the server reader otherwise; both read an outer length, a list
 * length and length-prefixed UTF-8 names. ToExtension picks the client or server writer by the
 * isServer flag. Each writer encodes and checks the names up front, computes the lengths and
 * returns a callback that writes them later. Equality, hashing and ToString compare the flags and
 * a string built from the protocols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace draralor
{
	/// <summary>
	/// RFC 7301
	/// Application-Layer Protocol Negotiation Extension 
	/// </summary>
	internal struct pdkac : IEquatable<pdkac>
	{
		/// <summary>
		/// Bounds for the outer two-byte length checked by CheckTotalLength, both when parsing and
		/// before writing.
		/// </summary>
		private const int MinLength = 2;
		private const int MaxLength = 65535;
		/// <summary>
		/// Bounds for one encoded protocol name, whose length is written as a single byte, so 255
		/// is the most it can hold.
		/// </summary>
		private const int MinProtocolLength = 1;
		private const int MaxProtocolLength = 255;
		private const string ExceptionInvalidLengthOfEach = "AppLayerProtocolNegotiation extension - invalid length of the utf8 encoded protocol name.";
		private const string ExceptionOnlyOneProtocol = "AppLayerProtocolNegotiation extension - only one selected application protocol is allowed.";
		[Rebex.Utils.ReadOnlyField]
		private readonly wiesh parentMessageType;
		[Rebex.Utils.ReadOnlyField]
		private readonly dzieq<string> appProtocolNames;
		[Rebex.Utils.ReadOnlyField]
		private readonly bool isClient;
		[Rebex.Utils.ReadOnlyField]
		private readonly bool isServer;
		[Rebex.Utils.ReadOnlyField]
		private readonly bool isInitialized;
		[Rebex.Utils.ReadOnlyField]
		private readonly string selectedAppProtocol;
		/// <summary>
		/// Cached delegate passed to xawuw.xrbcd, so each list read reuses one instance of
		/// ReadProtocolName.
		/// </summary>
		[Rebex.Utils.ReadOnlyField]
		private static readonly Func<hywmj, string> protocolNameReader = ReadProtocolName;
		[Rebex.Utils.ReadOnlyField]
		private static readonly Func<vdxbb, pdkac> fromExtension = Parse;

		/// <summary>
		/// RFC 7301
		/// Extension used by client.
		/// </summary>
		public pdkac(dzieq<string> appProtocolNames, wiesh parentMessageType) : this()
		{
			// check parameters:
			if (appProtocolNames.hgfpu) { throw new ArgumentException("appProtocolNames"); }

			this.parentMessageType = parentMessageType;
			this.appProtocolNames = appProtocolNames;
			// isClient and isServer are opposite for a constructed value; both are false only for
			// default(pdkac), which fails the IsInitialized check in ToExtension.
			this.isClient = true;
			this.isServer = false;
			this.isInitialized = true;
		}

		/// <summary>
		/// RFC 7301
		/// Extension used by server.
		/// </summary>
		public pdkac(string selectedAppProtocol, wiesh parentMessageType) : this()
		{
			this.parentMessageType = parentMessageType;
			this.selectedAppProtocol = selectedAppProtocol;
			this.isClient = false;
			this.isServer = true;
			this.isInitialized = true;
		}

		public wiesh ParentMessageType => this.parentMessageType;
		public dzieq<string> mnbqv => this.appProtocolNames;
		public bool ictrp => this.isClient;
		public bool ouazj => this.isServer;
		public bool IsInitialized => this.isInitialized;
		public string qkfra => this.selectedAppProtocol;

		public static Func<vdxbb, pdkac> wswxt => fromExtension;

		public static implicit operator vdxbb(pdkac appLayerProtocolNegotiationExtensionExtension)
			=> appLayerProtocolNegotiationExtensionExtension.ToExtension();

		public static explicit operator pdkac(vdxbb extension) => Parse(extension);

		private static pdkac Parse(vdxbb ext)
		{
			// check parameters:
			if (ext.fhyzd != hvxvq.kdmfx) { throw new InvalidCastException(); }

			// Only the parent message type decides the shape: an extension from a wiesh.eprpw
			// message is read as a client list, and one from any other message as a single server
			// selection.
			return ext.flena == wiesh.eprpw
				? ParseClientExtension(ext.cnvrn, ext.flena)
				: ParseServerExtension(ext.cnvrn, ext.flena);
		}

		public vdxbb ToExtension()
		{
			// check parameters:
			if (!IsInitialized) { ywjvt.yavjm<pdkac>(); }

			Action<estfw> serializeDataToStreamCallback;
			ushort totalLength;

			// Each writer fills totalLength through its out parameter, and that same value is
			// passed to hntcv, so the declared length matches what the callback writes.
			if (ouazj) { serializeDataToStreamCallback = CreateServerDataWriter(out totalLength); }
			else { serializeDataToStreamCallback = CreateClientDataWriter(out totalLength); }

			return new hntcv<pdkac>(hvxvq.kdmfx, this, serializeDataToStreamCallback, ParentMessageType, totalLength);
		}

		#region GetHashCode, Equals, ToString

		public bool Equals(pdkac other)
		{
			// parentMessageType is left out, so the same protocols seen in different message types
			// compare equal.
			return this.isClient == other.isClient
			       && this.isServer == other.isServer
			       && this.isInitialized == other.isInitialized
			       && this.GetProtocolsString().Equals(other.GetProtocolsString());
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(null, obj) == false && obj is pdkac && this.Equals((pdkac)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = this.GetProtocolsString().GetHashCode();
				hashCode = (hashCode * 397) ^ this.isClient.GetHashCode();
				hashCode = (hashCode * 397) ^ this.isServer.GetHashCode();
				hashCode = (hashCode * 397) ^ this.isInitialized.GetHashCode();
				return hashCode;
			}
		}

		public override string ToString()
		{
			string protocolsString = this.GetProtocolsString();

			return this.ouazj 
				? $"SelectedProtocol: {this.qkfra}" 
				: $"Protocols: {protocolsString}";
		}

		#endregion

		/// <summary>
		/// Gets the selected protocol, or all the protocols (each protocol on new line)
		/// </summary>
		private string GetProtocolsString() => 
			this.ouazj == false 
				? this.mnbqv.dalss(new StringBuilder(), (stringBuilder, s) => stringBuilder.AppendLine(s)).ToString()
				: this.qkfra;

		private static pdkac ParseServerExtension(dzieq<byte> data, wiesh parentMessageType)
		{
			using (var reader = uduht.uonkx.zgjxp(data))
			{
				var totalLength = reader.wiroe();
				CheckTotalLength(totalLength);
				var protocolNameListLength = reader.wiroe();

				var protocols = ReadProtocolNameList(reader, protocolNameListLength);

				// A server reply must name exactly one protocol; zero names, or two or more, throw
				// qnxyk rather than the generic data error.
				if (protocols.pgxxk != 1)
					throw new qnxyk(ExceptionOnlyOneProtocol);
				var selectedAppProtocol = protocols.zidpf();

				if (!xawuw.lbnql(reader))
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				return new pdkac(selectedAppProtocol, parentMessageType);
			}
		}

		/// <summary>
		/// Decodes the UTF-8 encoded protocol name.
		/// </summary>
		private static string DecodeUtf8(byte[] data) => Rebex.EncodingTools.UTF8.GetString(data);


		private static pdkac ParseClientExtension(dzieq<byte> data, wiesh parentMessageType)
		{
			using (var reader = uduht.uonkx.zgjxp(data))
			{
				var totalLength = reader.wiroe();
				CheckTotalLength(totalLength);
				var protocolNameListLength = reader.wiroe();

				var protocolNameList = ReadProtocolNameList(reader, protocolNameListLength);

				var protocolArray = protocolNameList.tqjbi();

				if (!xawuw.lbnql(reader))
					throw new iqeyd("Invalid raw (byte[]) data for extension.");

				return new pdkac((dzieq<string>)protocolArray, parentMessageType);
			}
		}

		private static dzieq<string> ReadProtocolNameList(hywmj reader, int length)
		{
			return xawuw.xrbcd<string>(reader, protocolNameReader, length);
		}

		private static string ReadProtocolName(hywmj reader)
		{
			// The name length comes from kpspf and is checked against 1..255 before that many
			// bytes are read and decoded as UTF-8.
			var len = reader.kpspf();
			CheckProtocolLength(len);
			var protocol = reader.apvlw(len);

			var result = DecodeUtf8(protocol);
			return result;
		}

		private Action<estfw> CreateClientDataWriter(out ushort totalLength)
		{
			dzieq<byte>[] protocolBufs = ssrqg.forbw<dzieq<byte>>(
				((IEnumerable<string>)this.mnbqv).Select(name => EncodeUtf8(name)),
				buf => CheckProtocolLength(buf.pgxxk)).ToArray();

			// Each name costs its bytes plus a one-byte length prefix; for h2 and http/1.1 this is
			// 3 + 9 = 12, and the outer length adds the two-byte list length, giving 14.
			int protocolListLength = protocolBufs.Sum(buf => buf.pgxxk + 1);
			ushort length = (ushort)(protocolListLength + 2);
			CheckTotalLength(length);

			totalLength = length;

			// For that example the callback writes 14, 12, then 2, h2, 8, http/1.1, using the
			// buffers encoded above rather than encoding the names again.
			return stream =>
			{
				stream.wmfah(length);
				stream.wmfah((ushort)protocolListLength);
				ssrqg.jfciu<dzieq<byte>>(protocolBufs, buf =>
				{
					stream.inwhm((byte)buf.pgxxk);
					fmuzo.nuitk(stream, buf);
				});
			};
		}

		private Action<estfw> CreateServerDataWriter(out ushort totalLength)
		{
			dzieq<byte> protocolInBytes = EncodeUtf8(this.qkfra);
			CheckProtocolLength(protocolInBytes.pgxxk);
			// For a selected protocol h2 the list length is 3 and the outer length is 5, so the
			// callback writes 5, 3, 2, then the two name bytes.
			int protocolListLength = protocolInBytes.pgxxk + 1;
			ushort length = (ushort)(protocolListLength + 2);
			CheckTotalLength(length);

			totalLength = length;

			return stream =>
			{
				stream.wmfah(length);
				stream.wmfah((ushort)protocolListLength);
				stream.inwhm((byte)protocolInBytes.pgxxk);
				fmuzo.nuitk(stream, protocolInBytes);
			};
		}

		private static void CheckTotalLength(int length)
		{
			if (length < MinLength || length > MaxLength) { throw new iqeyd("Invalid raw (byte[]) data for extension."); }
		}

		private static dzieq<byte> EncodeUtf8(string value) => (dzieq<byte>)Rebex.EncodingTools.UTF8.GetBytes(value);

		private static void CheckProtocolLength(int length)
		{
			if (length < MinProtocolLength || length > MaxProtocolLength) { throw new iqeyd(ExceptionInvalidLengthOfEach); }
		}
	}
}
