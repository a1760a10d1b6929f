using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// Helpers that adjust TLS 1.3 ClientHello messages according to TLS 1.2 ClientHello messages.
	/// </summary>
	internal static partial class Tls13ClientHelloExtensions
	{
		/// <summary>
		/// Single-entry list of cipher suite 0xff, kept as a ready-made constant for the merge.
		/// </summary>
		private static readonly dzieq<ushort> EmptyRenegotiationInfoScsv = new dzieq<ushort>(new ushort[]
			{ 0xff });

		/// <summary>
		/// Creates a TLS 1.3 ClientHello message that takes over the random, session ID, cipher suites and extensions of the provided TLS 1.2 ClientHello message.
		/// </summary>
		public static usjzs MergeTls12ClientHello(this usjzs tls13ClientHello, wwhha tls12ClientHello)
		{
			if (tls13ClientHello == null)
			{
				throw new ArgumentNullException("tls13ClientHello");
			}

			if (tls12ClientHello == null)
			{
				throw new ArgumentNullException("tls12ClientHello");
			}

			// When the TLS 1.2 greeting carries no random value, the TLS 1.3 random is kept, so
			// the merged greeting always has one.
			var tls12Random = supcr.yhtgy<byte>(tls12ClientHello.toobk);
			dzieq<byte> random = tls12Random.hgfpu
				? tls13ClientHello.buxes
				: tls12ClientHello.toobk;

			var tls12SessionId = supcr.yhtgy<byte>(tls12ClientHello.qsdfq);
			// The session ID follows the same rule: an empty TLS 1.2 session ID falls back to the
			// TLS 1.3 one.
			dzieq<byte> sessionId = tls12SessionId.hgfpu
				? tls13ClientHello.qhexq
				: tls12ClientHello.qsdfq;

			dzieq<ushort> tls12CipherSuites = uazfx(tls12ClientHello);

			// TLS 1.2 suites come first, then the TLS 1.3 suites are combined in.
			dzieq<ushort> cipherSuites = tls12CipherSuites.ahqvu(tls13ClientHello.ftaqt);
			ushort[] cipherSuiteArray = cipherSuites.tqjbi();
			dzieq<vdxbb> extensions = tls13ClientHello.pypko;

			vdxbb[] tls12Extensions = vauvq.vxfeg(tls12ClientHello)
				.ToArray();
			extensions = MergeSupportedGroups(tls12Extensions, extensions);

			// Only TLS 1.2 extensions whose cbuaz flag is false are carried over.
			extensions = qyepl.eknah<vdxbb>(supcr.yhtgy<vdxbb>(tls12Extensions.Where(e => !e.cbuaz).ToArray()), extensions);

			var mergedClientHello = new usjzs(fwocq.Tls12, random, sessionId, cipherSuiteArray, tls13ClientHello.jgplv, extensions, tls13ClientHello.kdodx);
			return mergedClientHello;
		}

		/// <summary>
		/// Appends supported groups that only the TLS 1.2 greeting lists to the TLS 1.3 groups
		/// extension, keeping TLS 1.3 order first. Returns the TLS 1.3 list unchanged when there is
		/// nothing to add.
		/// </summary>
		private static dzieq<vdxbb> MergeSupportedGroups(dzieq<vdxbb> tls12Extensions, dzieq<vdxbb> tls13Extensions)
		{
			var isEmpty = tls12Extensions.hgfpu;

			if (isEmpty)
			{
				return tls13Extensions;
			}

			vdxbb tls13GroupsExtension = tls13Extensions.czmcr(e => e.fhyzd == hvxvq.utfij);

			xcyjm tls13Groups = tls13GroupsExtension.jyfjm<xcyjm>();

			vdxbb tls12GroupsExtension = tls12Extensions.chxzr(e => e.fhyzd == hvxvq.utfij);

			if (tls12GroupsExtension == null)
			{
				return tls13Extensions;
			}

			xcyjm tls12Groups = tls12GroupsExtension.jyfjm<xcyjm>();

			// Example: TLS 1.2 groups {A, B, C} and TLS 1.3 groups {B, D} give missing groups {A,
			// C}, merged as {B, D, A, C}.
			hyeyu[] missingGroups = Enumerable.Except<hyeyu>(tls12Groups.hwovw, tls13Groups.hwovw).ToArray();

			if (missingGroups.Any() == false)
			{
				return tls13Extensions;
			}

			var mergedGroups = new xcyjm(qyepl.eknah<hyeyu>(tls13Groups.hwovw, missingGroups));

			int index = Array.IndexOf(tls13Extensions.dxivr(), tls13GroupsExtension);
			// The merged extension replaces the old one at the same position, so extension order
			// is preserved.
			tls13Extensions[index] = mergedGroups;
			return tls13Extensions;
		}

		/// <summary>
		/// Creates copy of the TLS 1.3 ClientHello message that is equal to the TLS 1.2 ClientHello message built from the provided parameters.
		/// </summary>
		public static usjzs MergeTls12ClientHello(this usjzs tls13ClientHello, TlsParameters parameters)
		{
			if (tls13ClientHello == null)
			{
				throw new ArgumentNullException("tls13ClientHello");
			}

			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}

			// When these parameters do not allow TLS 1.2, the TLS 1.3 greeting is returned as is.
			if (ulfpn.thhet(parameters, TlsVersion.Any) == false)
			{
				return tls13ClientHello;
			}

			wwhha tls12ClientHello = vtlna.ljkhd(parameters, true, null, null, false, null);
			return MergeTls12ClientHello(tls13ClientHello, tls12ClientHello);
		}

		public static void AddApplicationLayerProtocols(TlsParameters parameters, List<vdxbb> extensions)
		{
			AddAlpnExtension(parameters, extensions);
		}
		/// <summary>
		/// Add ALPN extention (if any) to existing extension list.
		/// </summary>
		static private void AddAlpnExtension(TlsParameters parameters, ICollection<vdxbb> extensions)
		{
			string[] protocols = parameters.GetApplicationLayerProtocols();

			// A null or empty protocol list adds no extension at all.
			if (protocols == null || protocols.Length == 0)
			{
				return;
			}

			extensions.Add(new pdkac(protocols, wiesh.Client));
		}
		/// <summary>
		/// Creates a TLS 1.2 ClientHello model from raw data.
		/// </summary>
		public static wwhha ParseClientHello(dzieq<byte> rawData)
		{
			// Empty input is rejected before the parser is reached.
			if (rawData.hgfpu)
			{
				throw new ArgumentException("rawData");
			}

			return new wwhha(rawData.tqjbi(), 0, rawData.pgxxk);
		}

		/// <summary>
		/// The TLS 1.2 ClientHello's cipher suites in its order, with the renegotiation SCSV
		/// when it announces secure renegotiation.
		/// </summary>
		private static dzieq<ushort> uazfx(wwhha tls12ClientHello)
		{
			dzieq<ushort> suites = new dzieq<ushort>(tls12ClientHello.GetSuites().Values.Select(CipherSuiteToUInt16).ToArray());
			return tls12ClientHello.AnnouncesSecureRenegotiation ? suites.ahqvu(EmptyRenegotiationInfoScsv) : suites;
		}

		/// <summary>
		/// Converts TlsCipherSuiteId into UInt16.
		/// </summary>
		static private ushort CipherSuiteToUInt16(TlsCipherSuiteId cipherSuite)
		{
			return (ushort)cipherSuite;
		}
	}
}
