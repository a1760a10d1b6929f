using System;
using System.Linq;
using System.Collections.Generic;
using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Net;

namespace draralor
{
	/// <summary>Client state that waits for TLS 1.3 server hello.</summary>
	internal class blkoz : qgtic
	{
		/// <summary>Error message - SupportedVersions extension - invalid number of extensions (expected 1).</summary>
		private const string SupportedVersionsCountError = "SupportedVersions extension - invalid number of extensions (expected 1).";
		/// <summary>Error message - SupportedVersions extension - SupportedVersions does not have valid SelectedVersion property.</summary>
		private const string SelectedVersionError = "SupportedVersions extension - SupportedVersions does not have valid SelectedVersion property.";
		/// <summary>Error message - SupportedVersions extension - expected TLS 1.3 version.</summary>
		private const string Tls13ExpectedError = "SupportedVersions extension - expected TLS 1.3 version.";
		/// <summary>Error message - HelloRetryRequest message - received HelloRetryRequestMessage, but one was already processed.</summary>
		private const string HelloRetryAlreadyProcessedError = "HelloRetryRequest message - received HelloRetryRequestMessage, but one was already processed.";
		/// <summary>Error message - Cookie extension - invalid number of extensions (expected max 1).</summary>
		private const string CookieCountError = "Cookie extension - invalid number of extensions (expected max 1).";
		/// <summary>Error message - KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.</summary>
		private const string UnexpectedKeyShareEntryError = "KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.";
		/// <summary>Error message - KeyShare extension - invalid number of extensions (expected 1).</summary>
		private const string KeyShareCountError = "KeyShare extension - invalid number of extensions (expected 1).";
		/// <summary>Error message - PresharedKey extension - invalid number of extensions (expected 1).</summary>
		private const string PresharedKeyCountError = "PresharedKey extension - invalid number of extensions (expected 1).";
		/// <summary>Error message - KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != KeyShareServerHello.ServerShare.Group.</summary>
		private const string KeyShareGroupMismatchError = "KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != KeyShareServerHello.ServerShare.Group.";
		/// <summary>Error message - ServerHello message - unexpected LegacyCompressionMethod value.</summary>
		private const string CompressionMethodError = "ServerHello message - unexpected LegacyCompressionMethod value.";
		/// <summary>Error message - ServerHello message - unexpected CipherSuite value. ClientHello does not allow cipher suite.</summary>
		private const string CipherSuiteError = "ServerHello message - unexpected CipherSuite value. ClientHello does not allow cipher suite.";
		/// <summary>Error message - ServerHello message - found old TLS version flag in the Random value.</summary>
		private const string OldTlsVersionFlagError = "ServerHello message - found old TLS version flag in the Random value.";
		/// <summary>Error message - ServerHello message - unexpected LegacySessionIdEcho value. ClientHello has different LegacySessionId value.</summary>
		private const string LegacySessionIdError = "ServerHello message - unexpected LegacySessionIdEcho value. ClientHello has different LegacySessionId value.";
		/// <summary>Error message - AppLayerProtocolNegotiation extension is not allowed in ServerHello message.</summary>
		private const string AlpnNotAllowedError = "AppLayerProtocolNegotiation extension is not allowed in ServerHello message.";
		/// <summary>Error message - PresharedKey extension is not allowed in ServerHello message.</summary>
		private const string PresharedKeyNotAllowedError = "PresharedKey extension is not allowed in ServerHello message.";
		/// <summary>Error message - PresharedKeyExtension.SelectedIdentity out of range.</summary>
		private const string SelectedIdentityOutOfRangeError = "PresharedKeyExtension.SelectedIdentity out of range.";
		/// <summary>Error message - Server hash algorithm in cipher suite does not match PSK ticket hash algorithm.</summary>
		private const string PskHashMismatchError = "Server hash algorithm in cipher suite does not match PSK ticket hash algorithm.";
		/// <summary>Error message - ClientHello does not allow PskDHeKe in the PskKeyExchangeModesExtension, but ServerHello contains KeyServerShare extension.</summary>
		private const string PskDheKeNotAllowedError = "ClientHello does not allow PskDHeKe in the PskKeyExchangeModesExtension, but ServerHello contains KeyServerShare extension.";
		/// <summary>Error message - ClientHello does not allow Psk(only)ke in the PskKeyExchangeModesExtension, but ServerHello does not contain KeyServerShare extension.</summary>
		private const string PskKeNotAllowedError = "ClientHello does not allow Psk(only)ke in the PskKeyExchangeModesExtension, but ServerHello does not contain KeyServerShare extension.";
		
		/// <summary>Wire type of the key share extension.</summary>
		private const ushort KeyShareExtensionType = 51;
		
		/// <summary>BinderEntries service.</summary>
		private readonly jkopr binderEntryService;
		
		/// <summary>TLS connection info.</summary>
		private readonly wopvz tlsConnectionInfo;
		
		/// <summary>Hash service provider.</summary>
		private readonly dcdxd hashServiceProvider;
		
		/// <summary>KeySchedule service.</summary>
		private readonly udqbj keyScheduleService;
		
		/// <summary>Private public key pair generator.</summary>
		private readonly qokde keyPairGenerator;
		
		public blkoz(cnmoq handshakeConnectionStateFactory, qgtic previousState, lyixp handshakeSerializer, qokde privatePublicKeyPairGenerator, dcdxd hashServiceProvider, udqbj keyScheduleService, jkopr binderEntryService, wopvz tlsConnectionInfo)
			: base(handshakeConnectionStateFactory, handshakeSerializer, previousState, bgtxa.uufdw)
		{
			if (privatePublicKeyPairGenerator == null) {
				throw new ArgumentNullException("privatePublicKeyPairGenerator");
			}
			if (hashServiceProvider == null) {
				throw new ArgumentNullException("hashServiceProvider");
			}
			if (binderEntryService == null) {
				throw new ArgumentNullException("binderEntryService");
			}
			if (tlsConnectionInfo == null) {
				throw new ArgumentNullException("tlsConnectionInfo");
			}
			
			this.keyPairGenerator = privatePublicKeyPairGenerator;
			this.hashServiceProvider = hashServiceProvider;
			this.keyScheduleService = keyScheduleService;
			this.binderEntryService = binderEntryService;
			this.tlsConnectionInfo = tlsConnectionInfo;
		}
		
		/// <summary>Processes the server hello, or hands a hello retry request over to <see cref="dpnby"/>.</summary>
		protected override mmylx<mptrx> dyubf(laqfu serverHello)
		{
			// A message with kblcf set is a retry request and takes the separate path.
			if (serverHello.kblcf) {
				return dpnby(serverHello);
			}
			
			// Each step runs only if the previous one succeeded. The first error ends the chain
			// and is returned.
			var versionChecked = rlphg.gfcao(CheckServerHelloVersion(serverHello), version => CheckAlpnExtensionNotPresent(serverHello), (version, alpnChecked) => new { version });
			// The most recent client hello is the one the server answers. After a retry, this is
			// the second hello.
			var withClientHello = rlphg.gfcao(versionChecked, x => rlphg.trabs<usjzs>(this.ubblp<usjzs>().Last()), (x, clientHello) => new { x.version, clientHello });
			var withFirstClientHello = rlphg.gfcao(withClientHello, x => rlphg.trabs<usjzs>(this.ubblp<usjzs>().First()), (x, firstClientHello) => x);
			var withCipherSuite = rlphg.gfcao(withFirstClientHello, x => CheckServerHelloParameters(serverHello, x.clientHello), (x, cipherSuite) => new { x.version, x.clientHello, cipherSuite });
			var withShares = rlphg.gfcao(withCipherSuite, x => ParseServerShares(serverHello, x.clientHello), (x, shares) => new { x.version, x.clientHello, x.cipherSuite, shares });
			var pskModeChecked = rlphg.gfcao(withShares, x => CheckServerRespectsClientPskExchangeMode(x.shares, x.clientHello), (x, modeChecked) => x);
			var pskHashChecked = rlphg.gfcao(pskModeChecked, x => CheckPskHashCompatibility(x.shares.Psk, x.cipherSuite), (x, hashChecked) => x);
			var withSupportedGroups = rlphg.dcwxw(pskHashChecked, x => new { x.version, x.cipherSuite, x.shares, supportedGroups = x.clientHello.rixbd(hvxvq.utfij).Single().jyfjm<xcyjm>() });
			var keyShareChecked = rlphg.gfcao(withSupportedGroups, x => CheckServerKeyShare(x.shares.KeyShare, x.supportedGroups), (x, shareChecked) => x);
			// The ticket is stored only after all checks pass.
			var pskStored = rlphg.gfcao(keyShareChecked, x => StorePskTicket(x.shares.Psk), (x, stored) => x);
			var withHashInfo = rlphg.gfcao(pskStored, x => GetHashInfo(x.cipherSuite), (x, hashInfo) => new { x.version, x.cipherSuite, x.shares, hashInfo });
			var hashInfoStored = rlphg.gfcao(withHashInfo, x => StoreHashInfo(x.hashInfo), (x, stored) => x);
			var withKeySettings = rlphg.dcwxw(hashInfoStored, x => new { x.version, x.cipherSuite, x.shares, keySettings = this.bhihc<sdver>().rfcmq().solnt });
			// The early secret needs the hash info stored by StoreHashInfo, so this order matters.
			var withEarlySecret = rlphg.gfcao(withKeySettings, x => DeriveEarlySecret(x.shares, x.keySettings), (x, earlySecret) => new { x.version, x.cipherSuite, x.shares, earlySecret });
			// The server hello is processed after the early secret and before the handshake
			// secret. Keep this order.
			var serverHelloProcessed = rlphg.gfcao(withEarlySecret, x => yoxkl(serverHello), (x, processed) => x);
			var handshakeSecretDerived = rlphg.gfcao(serverHelloProcessed, x => DeriveHandshakeSecret(x.earlySecret, x.shares.KeyShare, x.cipherSuite), (x, handshakeSecret) => x);
			// PSK-only sessions have no key share, and zwjbg stands in as the group.
			var withGroup = rlphg.dcwxw(handshakeSecretDerived, x => new { x.version, x.cipherSuite, x.shares, group = x.shares.KeyShare.odmne<hyeyu>(share => share.tpjkb.dwwza, () => hyeyu.zwjbg) });
			var negotiationLogged = rlphg.dcwxw(withGroup, x => new { x.version, x.cipherSuite, x.group, logResult = LogNegotiatedParameters(x.shares, x.version, x.group, x.cipherSuite) });
			return rlphg.gfcao(negotiationLogged, x => StoreNegotiatedCipher(x.version, x.group, x.cipherSuite), (x, stored) => new mptrx(sdavh.bveum(this, bgtxa.yugis, yuyxq)));
		}
		
		/// <summary>Processes a hello retry request and sends the second client hello.</summary>
		protected virtual mmylx<mptrx> dpnby(laqfu helloRetryRequest)
		{
			// The retry request is processed right after the version check, before any other
			// validation.
			var versionChecked = rlphg.gfcao(CheckServerHelloVersion(helloRetryRequest), version => yoxkl(helloRetryRequest), (version, processed) => new { version });
			var firstRetryChecked = rlphg.gfcao(versionChecked, x => CheckIsFirstHelloRetry(), (x, retryChecked) => x);
			var withClientHello = rlphg.gfcao(firstRetryChecked, x => rlphg.trabs<usjzs>(this.ubblp<usjzs>().Last()), (x, clientHello) => new { clientHello });
			var withCipherSuite = rlphg.gfcao(withClientHello, x => CheckServerHelloParameters(helloRetryRequest, x.clientHello), (x, cipherSuite) => new { x.clientHello, cipherSuite });
			var withRetryKeyShare = rlphg.gfcao(withCipherSuite, x => ParseHelloRetryKeyShare(helloRetryRequest), (x, retryKeyShare) => new { x.clientHello, x.cipherSuite, retryKeyShare });
			var withClientKeyShare = rlphg.dcwxw(withRetryKeyShare, x => new { x.clientHello, x.cipherSuite, x.retryKeyShare, clientKeyShare = x.clientHello.rixbd(hvxvq.mnadf).SingleOrDefault() });
			var withSupportedGroups = rlphg.dcwxw(withClientKeyShare, x => new { x.clientHello, x.cipherSuite, x.retryKeyShare, x.clientKeyShare, supportedGroups = x.clientHello.rixbd(hvxvq.utfij).Single().jyfjm<xcyjm>() });
			var groupChecked = rlphg.gfcao(withSupportedGroups, x => CheckHelloRetryKeyShare(x.retryKeyShare, x.supportedGroups), (x, retryGroupChecked) => x);
			var clientSharesChecked = rlphg.gfcao(groupChecked, x => CheckHelloRetryKeyShareRespectsClientKeyShares(x.retryKeyShare, x.clientKeyShare), (x, sharesChecked) => x);
			var withCookie = rlphg.gfcao(clientSharesChecked, x => TryParseServerCookie(helloRetryRequest), (x, cookie) => new { x.clientHello, x.cipherSuite, x.retryKeyShare, cookie });
			var withExtensions = rlphg.dcwxw(withCookie, x => new { x.clientHello, x.cipherSuite, extensions = CreateRetryExtensions(x.clientHello, x.cookie, x.retryKeyShare).ToArray() });
			var withHashAlgorithm = rlphg.dcwxw(withExtensions, x => new { x.clientHello, x.cipherSuite, x.extensions, hashAlgorithm = hashServiceProvider.qntot(x.cipherSuite) });
			// The first client hello is replaced by its hash message under the cipher suite's hash
			// algorithm. The transcript in CreateRetryClientHello starts from this replaced hello.
			var withMessageHash = rlphg.gfcao(withHashAlgorithm, x => CreateMessageHash(x.clientHello, x.hashAlgorithm), (x, hashedClientHello) => new { x.cipherSuite, x.extensions, hashedClientHello });
			var withNewClientHello = rlphg.gfcao(withMessageHash, x => CreateRetryClientHello(x.hashedClientHello, helloRetryRequest, x.cipherSuite, (dzieq<vdxbb>)x.extensions), (x, newClientHello) => new { newClientHello });
			var clientHelloSent = rlphg.gfcao(withNewClientHello, x => bxunk(x.newClientHello), (x, sent) => new { x.newClientHello, sent });
			// The retry state pairs with the second client hello as the message just sent.
			return rlphg.gfcao(clientHelloSent, x => yoxkl(x.sent), (x, processed) => new mptrx((nntla)this, (sbnsj)x.newClientHello));
		}
		
		/// <summary>Checks that the server respects the PSK key exchange modes offered by the client.</summary>
		private static mmylx<zhqce> CheckServerRespectsClientPskExchangeMode(ServerShares shares, usjzs clientHello)
		{
			// Without a PSK there is no mode to check.
			return shares.Psk.odmne<mmylx<zhqce>>(psk => {
				ynfek exchangeModes = clientHello.rixbd(hvxvq.aocdu).Single().jyfjm<ynfek>();
				deqwe<gynnq> keyShare = shares.KeyShare;
				// Rejects a server key share when the client's modes have elrfl but not egyua.
				if (exchangeModes.elrfl() && !exchangeModes.egyua() && keyShare.xtkrj) {
					return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerRespectsClientPskExchangeMode - " + PskDheKeNotAllowedError);
				}
				// Rejects a missing key share when the client's modes have egyua but not elrfl.
				if (!exchangeModes.elrfl() && exchangeModes.egyua() && keyShare.gdtyz) {
					return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerRespectsClientPskExchangeMode - " + PskKeNotAllowedError);
				}
				return rlphg.trabs<zhqce>(zhqce.lpeqd);
			}, () => (mmylx<zhqce>)zhqce.lpeqd);
		}
		
		/// <summary>Logs the negotiated parameters and the PSK ticket in use.</summary>
		private zhqce LogNegotiatedParameters(ServerShares shares, fwocq version, hyeyu group, mnahm cipherSuite)
		{
			tjnvt.zrwmq(xhboo, Rebex.LogLevel.Info, "TLS", "Negotiating {0}, {1}, {2}.", new object[] { lokxk.upkdr(version), lokxk.gymds(new hyeyu?(group)), lokxk.dlmoz(cipherSuite) });
			
			if (shares.Psk.xtkrj) {
				// The resumption mode is chosen by whether the server also sent a key share.
				uuxsf mode = shares.KeyShare.xtkrj ? uuxsf.txlhj : uuxsf.ceudq;
				tjnvt.zrwmq(xhboo, Rebex.LogLevel.Info, "TLS", "Trying to resume session using PSK ticket in {0} mode.", new object[] { lokxk.ohmnh(mode) });
				
				// Ticket details are formatted only when verbose logging is on.
				if (tjnvt.mfqle(xhboo, Rebex.LogLevel.Verbose)) {
					hfpoe ticket = shares.Psk.rfcmq().ddwsq;
					string message = licmh.cubxy("PSK session ticket (created: {0:yyyy-MM-dd HH:mm:ss}, valid to: {1:yyyy-MM-dd HH:mm:ss}).", new object[] { ticket.uconz, ticket.ljefr });
					tjnvt.jjkmj(xhboo, Rebex.LogLevel.Debug, "TLS", message, ticket.oaxak.ahkbh);
				}
			}
			
			return zhqce.lpeqd;
		}
		
		/// <summary>Checks the version negotiated by the server.</summary>
		private static mmylx<fwocq> CheckServerHelloVersion(laqfu serverHello)
		{
			// A random value carrying the old-version flag is rejected before extensions are read.
			if (serverHello.iiwan()) {
				return (mmylx<fwocq>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerHelloVersion - " + OldTlsVersionFlagError);
			}
			
			IEnumerable<vdxbb> versionExtensions = serverHello.rixbd(hvxvq.qgalo);
			// Both zero and multiple supported-versions extensions are rejected.
			if (!versionExtensions.Any() || versionExtensions.Count() > 1) {
				return (mmylx<fwocq>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerHelloVersion - " + SupportedVersionsCountError);
			}
			
			pjvwk supportedVersions = versionExtensions.Single().jyfjm<pjvwk>();
			if (!supportedVersions.rfnow) {
				return (mmylx<fwocq>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerHelloVersion - " + SelectedVersionError);
			}
			// Only TLS 1.3 (ynsxv) is accepted as the selected version.
			if (supportedVersions.rudni != fwocq.ynsxv) {
				return (mmylx<fwocq>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerHelloVersion - " + Tls13ExpectedError);
			}
			
			return (mmylx<fwocq>)supportedVersions.rudni;
		}
		
		/// <summary>Replaces the client hello by its hash message.</summary>
		private mmylx<usjzs> CreateMessageHash(usjzs clientHello, HashingAlgorithmId hashAlgorithmId)
		{
			// The hashing algorithm is disposed once the hash message is built.
			using (HashingAlgorithm hashAlgorithm = hashServiceProvider.mkcwq(hashAlgorithmId)) {
				return (mmylx<usjzs>)clientHello.kihnc(hashAlgorithm);
			}
		}
		
		/// <summary>Checks the legacy session, compression method and cipher suite of the server message.</summary>
		private static mmylx<mnahm> CheckServerHelloParameters(laqfu serverHello, usjzs clientHello)
		{
			// Session id and compression are checked before the cipher suite.
			var legacyChecked = rlphg.gfcao(CheckLegacySession(serverHello, clientHello), sessionChecked => CheckCompressionMethod(serverHello), (sessionChecked, compressionChecked) => new { sessionChecked, compressionChecked });
			return rlphg.gfcao(legacyChecked, x => CheckCipherSuite(serverHello, clientHello), (x, cipherSuite) => cipherSuite);
		}
		
		/// <summary>Checks that no hello retry request was processed before.</summary>
		private mmylx<zhqce> CheckIsFirstHelloRetry()
		{
			// Count 1 means the current retry request is the only server hello message seen so
			// far. A second retry fails here.
			if (this.ubblp<laqfu>().Count() == 1) {
				return rlphg.trabs<zhqce>(zhqce.lpeqd);
			}
			return (mmylx<zhqce>)hcgfj.rghvx("ClientWaitForServerHelloState/checkIsFirstHelloRetry - " + HelloRetryAlreadyProcessedError);
		}
		
		/// <summary>Creates the extensions of the second client hello with a key share for the requested group.</summary>
		private IEnumerable<vdxbb> CreateRetryExtensions(usjzs clientHello, deqwe<gtned> cookie, lkegs retryKeyShare)
		{
			hyeyu group = retryKeyShare.pfcvn;
			sdver keyState = this.bhihc<sdver>().rfcmq();
			// A fresh key pair for the requested group is kept in the key state.
			// DeriveHandshakeSecret later looks it up by group when the server hello arrives.
			tqlsz keyPair = keyPairGenerator.iyuyg(group);
			keyState.kylal(keyPair);
			
			// The old key share, dwfed and preshared key extensions are dropped. A single key
			// share for the requested group is appended, then the cookie if any. The preshared key
			// is appended last in CreateRetryClientHello.
			IEnumerable<vdxbb> retainedExtensions = ((IEnumerable<vdxbb>)clientHello.pypko).Where(IsRetainedExtension);
			lbqgu[] entries = new lbqgu[] { new lbqgu(retryKeyShare.pfcvn, keyPair.yozzk) };
			IEnumerable<vdxbb> extensions = ssrqg.bvazg<vdxbb>(retainedExtensions, (vdxbb)new vkurk((dzieq<lbqgu>)entries));
			
			// The cookie is echoed only when the retry request carried one.
			return cookie.odmne<IEnumerable<vdxbb>>(serverCookie => ssrqg.bvazg<vdxbb>(extensions, (vdxbb)serverCookie), () => extensions);
		}
		
		/// <summary>Parses the optional cookie of the hello retry request.</summary>
		private static mmylx<deqwe<gtned>> TryParseServerCookie(laqfu helloRetryRequest)
		{
			IEnumerable<vdxbb> cookies = helloRetryRequest.rixbd(hvxvq.oueed);
			// More than one cookie is an error. None yields an empty value.
			if (cookies.Count() > 1) {
				return (mmylx<deqwe<gtned>>)hcgfj.gefqx("ClientWaitForServerHelloState/tryParseServerCookie - " + CookieCountError);
			}
			
			vdxbb cookie = cookies.SingleOrDefault();
			return (mmylx<deqwe<gtned>>)(cookie != null ? jjgzg.fxdua<gtned>(cookie.jyfjm<gtned>()) : jjgzg.pbivd<gtned>());
		}
		
		/// <summary>Checks that the client did not already send a key share for the requested group.</summary>
		private static mmylx<zhqce> CheckHelloRetryKeyShareRespectsClientKeyShares(lkegs retryKeyShare, vdxbb clientKeyShare)
		{
			// A retry asking for a group the client already sent a share for is rejected.
			if (clientKeyShare.jyfjm<vkurk>().vzoso.yrjuo(new Func<lbqgu, bool>(entry => entry.dwwza.Equals(retryKeyShare.pfcvn)))) {
				return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkHelloRetryKeyShareRespectsClientKeyShares - " + UnexpectedKeyShareEntryError);
			}
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Parses the key share of the hello retry request.</summary>
		private static mmylx<lkegs> ParseHelloRetryKeyShare(laqfu helloRetryRequest)
		{
			IEnumerable<vdxbb> keyShares = helloRetryRequest.rixbd(hvxvq.mnadf);
			// A retry request must carry exactly one key share extension.
			if (keyShares.Count() != 1) {
				return (mmylx<lkegs>)hcgfj.gefqx("ClientWaitForServerHelloState/parseHelloRetryKeyShare - " + KeyShareCountError);
			}
			
			lkegs keyShare = keyShares.First().jyfjm<lkegs>();
			return (mmylx<lkegs>)keyShare;
		}
		
		/// <summary>Checks that the requested group is one the client supports.</summary>
		private static mmylx<zhqce> CheckHelloRetryKeyShare(lkegs retryKeyShare, xcyjm supportedGroups)
		{
			// The requested group must be in the client's supported groups list.
			if (!supportedGroups.hwovw.yrjuo(new Func<hyeyu, bool>(group => group.Equals(retryKeyShare.pfcvn)))) {
				return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkHelloRetryKeyShare - " + UnexpectedKeyShareEntryError);
			}
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Gets the hash information for the cipher suite.</summary>
		private mmylx<fgycu> GetHashInfo(mnahm cipherSuite)
		{
			fgycu hashInfo = hashServiceProvider.svgwp(cipherSuite);
			return rlphg.trabs<fgycu>(hashInfo);
		}
		
		/// <summary>Stores the hash information.</summary>
		private mmylx<zhqce> StoreHashInfo(fgycu hashInfo)
		{
			ybxtq = jjgzg.fxdua<fgycu>(hashInfo);
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Checks the key share sent by the server.</summary>
		private mmylx<zhqce> CheckServerKeyShare(deqwe<gynnq> keyShare, xcyjm supportedGroups)
		{
			// At most one retry request can be in the history, because CheckIsFirstHelloRetry
			// rejects a second one.
			laqfu helloRetryRequest = this.ubblp<laqfu>().SingleOrDefault(IsHelloRetryRequest);
			
			return keyShare.odmne<mmylx<zhqce>>(share => {
				hyeyu group = share.tpjkb.dwwza;
				if (!supportedGroups.hwovw.yrjuo(new Func<hyeyu, bool>(supported => supported.Equals(group)))) {
					return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerKeyShare - " + UnexpectedKeyShareEntryError);
				}
				if (helloRetryRequest == null) {
					return (mmylx<zhqce>)zhqce.lpeqd;
				}
				return rlphg.lzsxw<lkegs, zhqce>(ParseHelloRetryKeyShare(helloRetryRequest), new Func<lkegs, mmylx<zhqce>>(retryKeyShare => {
					// After a retry, the server hello's share must use the group the retry
					// requested.
					if (group != retryKeyShare.pfcvn) {
						return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerKeyShare - " + KeyShareGroupMismatchError);
					}
					return (mmylx<zhqce>)zhqce.lpeqd;
				}));
			}, () => {
				// After a retry, the server hello must carry a key share.
				if (helloRetryRequest != null) {
					return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkServerKeyShare - " + KeyShareGroupMismatchError);
				}
				return (mmylx<zhqce>)zhqce.lpeqd;
			});
		}
		
		/// <summary>Derives the handshake secret from the early secret and the shared secret.</summary>
		private mmylx<tterw> DeriveHandshakeSecret(tterw earlySecret, deqwe<gynnq> keyShare, mnahm cipherSuite)
		{
			sdver keyState = this.bhihc<sdver>().rfcmq();
			try {
				hyeyu? group = null;
				deqwe<dacrg> sharedSecret = deqwe<dacrg>.pmvke;
				// Without a key share (PSK-only), group stays null and the shared secret stays
				// empty.
				keyShare.mgrpv(share => {
					group = new hyeyu?(share.tpjkb.dwwza);
					tqlsz keyPair = keyState.ortni(group.Value);
					sharedSecret = (deqwe<dacrg>)new dacrg(keyPair.rvftb, keyPair.ixdlk, share.tpjkb.wkzdz);
				}, () => { });
				
				tterw handshakeSecret = keyScheduleService.jgvpy(earlySecret, ybxtq.rfcmq(), sharedSecret, group, cipherSuite);
				jgzll = (deqwe<tterw>)handshakeSecret;
				return (mmylx<tterw>)handshakeSecret;
			} finally {
				// The key state is released even when the derivation throws.
				keyState.qfund();
			}
		}
		
		/// <summary>Derives the early secret from the PSK ticket, or from a zero key when no ticket is used.</summary>
		private mmylx<tterw> DeriveEarlySecret(ServerShares shares, njuhw keySettings)
		{
			fgycu hashInfo = ybxtq.rfcmq();
			// With a PSK the early secret comes from the ticket. Otherwise it is derived from the
			// zero key.
			tterw earlySecret = shares.Psk.odmne<tterw>(psk => psk.dzhfj, () => {
				// The zero key is as long as the hash output (ookfi bytes), so a 32-byte hash gets
				// a 32-byte zero key.
				ciqvx zeroKey = new ciqvx((dzieq<byte>)new byte[(int)hashInfo.ookfi]);
				return keyScheduleService.gymzl(jwnpc, zeroKey, hashInfo, keySettings.szjxu());
			});
			jgzll = (deqwe<tterw>)earlySecret;
			return (mmylx<tterw>)jgzll.rfcmq();
		}
		
		/// <summary>Parses the key share and the preshared key selected by the server.</summary>
		private mmylx<ServerShares> ParseServerShares(laqfu serverHello, usjzs clientHello)
		{
			IEnumerable<vdxbb> keyShares = serverHello.rixbd(hvxvq.mnadf);
			IEnumerable<vdxbb> presharedKeys = serverHello.rixbd(hvxvq.cnyjs);
			bool hasPresharedKey = presharedKeys.Any();
			
			// The server may select a PSK only when the client hello has ikjiy set. Otherwise it
			// is rejected before any ticket lookup.
			if (!clientHello.ikjiy && hasPresharedKey) {
				return (mmylx<ServerShares>)hcgfj.xybbb("ClientWaitForServerHelloState/parseServerKeyShare - " + PresharedKeyNotAllowedError);
			}
			
			deqwe<qkbqa> psk = deqwe<qkbqa>.pmvke;
			if (hasPresharedKey) {
				if (presharedKeys.Count() != 1) {
					return (mmylx<ServerShares>)hcgfj.gefqx("ClientWaitForServerHelloState/parseServerKeyShare - " + PresharedKeyCountError);
				}
				
				ciipq presharedKey = presharedKeys.First().jyfjm<ciipq>();
				ushort selectedIdentity = presharedKey.oyuxg;
				// SelectedIdentity is a zero-based index into the offered PSK list kutyk. An index
				// equal to or above its count is rejected before kutyk is indexed. For example,
				// with 2 offered tickets only 0 and 1 are accepted.
				if (selectedIdentity >= ((IEnumerable<qkbqa>)kutyk).Count()) {
					return (mmylx<ServerShares>)hcgfj.gefqx("ClientWaitForServerHelloState/parseServerKeyShare - " + SelectedIdentityOutOfRangeError);
				}
				
				qkbqa selectedPsk = kutyk[selectedIdentity];
				selectedPsk.ddwsq.bqorf();
				psk = (deqwe<qkbqa>)selectedPsk;
			}
			
			deqwe<gynnq> keyShare = deqwe<gynnq>.pmvke;
			// Without a preshared key, exactly one key share is required. With one, the key share
			// may be absent (PSK-only mode), but if any are sent there must be exactly one.
			if (!hasPresharedKey || keyShares.Any()) {
				if (keyShares.Count() != 1) {
					return (mmylx<ServerShares>)hcgfj.gefqx("ClientWaitForServerHelloState/parseServerKeyShare - " + KeyShareCountError);
				}
				keyShare = (deqwe<gynnq>)keyShares.First().jyfjm<gynnq>();
			}
			
			ServerShares shares = new ServerShares();
			shares.KeyShare = keyShare;
			shares.Psk = psk;
			return new mmylx<ServerShares>(shares);
		}
		
		/// <summary>Checks that no compression method was selected.</summary>
		private static mmylx<zhqce> CheckCompressionMethod(laqfu serverHello)
		{
			// A compression method value other than zero is rejected.
			if (serverHello.dbggc != 0) {
				return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkCompressionMethod - " + CompressionMethodError);
			}
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Checks that the selected cipher suite was offered by the client.</summary>
		private static mmylx<mnahm> CheckCipherSuite(laqfu serverHello, usjzs clientHello)
		{
			dzieq<ushort> offeredCipherSuites = clientHello.ftaqt;
			// The selected suite must be one the client offered.
			if (!offeredCipherSuites.ymgpc(serverHello.hstqo)) {
				return (mmylx<mnahm>)hcgfj.gefqx("ClientWaitForServerHelloState/checkCipherSuites" + CipherSuiteError);
			}
			return (mmylx<mnahm>)(mnahm)serverHello.hstqo;
		}
		
		/// <summary>Checks that the server did not send the ALPN extension.</summary>
		private static mmylx<zhqce> CheckAlpnExtensionNotPresent(laqfu serverHello)
		{
			// ALPN belongs elsewhere in TLS 1.3, so its presence here is an error.
			if (serverHello.lhcvv(hvxvq.kdmfx)) {
				return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkAlpnExtensionNotPresent - " + AlpnNotAllowedError);
			}
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Checks that the server echoed the legacy session id of the client.</summary>
		private static mmylx<zhqce> CheckLegacySession(laqfu serverHello, usjzs clientHello)
		{
			dzieq<byte> sessionIdEcho = serverHello.utoom;
			// Lengths are compared first, so the byte comparison never reads past the client's
			// session id.
			if (sessionIdEcho.pgxxk != clientHello.qhexq.pgxxk || !kifgr.uumwp(serverHello.utoom.dxivr(), 0, clientHello.qhexq.dxivr(), 0, clientHello.qhexq.pgxxk)) {
				return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkLegacySession - " + LegacySessionIdError);
			}
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Checks that the hash of the cipher suite matches the hash of the PSK ticket.</summary>
		private mmylx<zhqce> CheckPskHashCompatibility(deqwe<qkbqa> psk, mnahm cipherSuite)
		{
			return psk.odmne<mmylx<zhqce>>(ticket => {
				HashingAlgorithmId hashAlgorithm = hashServiceProvider.qntot(cipherSuite);
				// Resumption needs the ticket's hash to equal the negotiated suite's hash.
				if (ticket.ayqrm == hashAlgorithm) {
					return rlphg.trabs<zhqce>(zhqce.lpeqd);
				}
				return (mmylx<zhqce>)hcgfj.gefqx("ClientWaitForServerHelloState/checkPskHashCompatibilityResult - " + PskHashMismatchError);
			}, () => (mmylx<zhqce>)zhqce.lpeqd);
		}
		
		/// <summary>Creates the second client hello, with the PSK tickets that match the cipher suite's hash.</summary>
		private mmylx<usjzs> CreateRetryClientHello(usjzs clientHello, laqfu helloRetryRequest, mnahm cipherSuite, dzieq<vdxbb> extensions)
		{
			HashingAlgorithmId hashAlgorithm = hashServiceProvider.qntot(cipherSuite);
			qkbqa[] compatiblePsks = ((IEnumerable<qkbqa>)kutyk).Where(psk => psk.ayqrm == hashAlgorithm).ToArray();
			// kutyk is cleared and refilled with only the hash-compatible tickets. A later
			// SelectedIdentity from the server therefore indexes into this reduced list, in the
			// same order as the tickets in the new preshared key extension.
			kutyk.idphe();
			
			if (!compatiblePsks.Any()) {
				// The second hello offers only the cipher suite the retry request chose. With no
				// compatible ticket, no preshared key extension or binders are added.
				ushort[] cipherSuites = new ushort[] { (ushort)cipherSuite };
				return (mmylx<usjzs>)new usjzs(clientHello.uyerw, clientHello.buxes, clientHello.qhexq, (dzieq<ushort>)cipherSuites, clientHello.jgplv, extensions);
			}
			
			kutyk.cmwvf(compatiblePsks);
			IEnumerable<hfpoe> tickets = compatiblePsks.Select(psk => psk.ddwsq);
			ciipq presharedKey = vahqm.zkkvq(tickets);
			extensions = extensions.nfwub((dzieq<vdxbb>)new vdxbb[] { (vdxbb)presharedKey });
			
			ushort[] selectedCipherSuites = new ushort[] { (ushort)cipherSuite };
			usjzs newClientHello = new usjzs(clientHello.uyerw, clientHello.buxes, clientHello.qhexq, (dzieq<ushort>)selectedCipherSuites, clientHello.jgplv, extensions, (deqwe<ciipq>)presharedKey);
			// The hello is serialized and stored before binders are computed. The transcript is
			// the hashed first hello followed by the retry request.
			dzieq<byte> serialized = llfvn.wssff(newClientHello);
			newClientHello.sfuvy = serialized;
			dzieq<byte> transcript = qyepl.eknah<byte>(clientHello.mczsf, helloRetryRequest.mczsf);
			
			// Binders are computed over the transcript plus the new hello, using the compatible
			// tickets in the same order as the extension.
			return vahqm.mkgcf(newClientHello, compatiblePsks, presharedKey.lxpvl.qdsai, transcript, binderEntryService);
		}
		
		/// <summary>Stores the session ticket of the PSK in use.</summary>
		private mmylx<zhqce> StorePskTicket(deqwe<qkbqa> psk)
		{
			zehca = dnatw.ymxeh<qkbqa, hfpoe>(psk, ticket => ticket.ddwsq);
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Stores the negotiated cipher in the connection info.</summary>
		private mmylx<zhqce> StoreNegotiatedCipher(fwocq version, hyeyu group, mnahm cipherSuite)
		{
			TlsCipher cipher = lokxk.ozfhf(version, group, cipherSuite);
			tlsConnectionInfo.cpwbp = (deqwe<TlsCipher>)cipher;
			return (mmylx<zhqce>)zhqce.lpeqd;
		}
		
		/// <summary>Tells whether a client hello extension is carried over to the second client hello.</summary>
		private static bool IsRetainedExtension(vdxbb extension)
		{
			// The key share extension is matched by its wire type 51.
			if ((ushort)extension.fhyzd == KeyShareExtensionType) {
				return false;
			}
			if (extension.fhyzd == hvxvq.dwfed) {
				return false;
			}
			return extension.fhyzd != hvxvq.cnyjs;
		}
		
		/// <summary>Tells whether the message is a hello retry request.</summary>
		private static bool IsHelloRetryRequest(laqfu message)
		{
			return message.kblcf;
		}
		
		/// <summary>Container for named values that were processed during message creation.</summary>
		private class ServerShares
		{
			
			/// <summary>Gets or sets key share.</summary>
			public deqwe<gynnq> KeyShare {
				get {
					return keyShare;
				}
				set {
					
					// Null is normalized to the empty value, so readers never see null.
					deqwe<gynnq> value2 = value;
					if ((((object)value2) == null)) {
						value2 = deqwe<gynnq>.pmvke;
					}
					
					keyShare = value2;
				}
			}
			
			/// <summary>Gets or sets PSK.</summary>
			public deqwe<qkbqa> Psk {
				get {
					return psk;
				}
				set {
					
					// Null is normalized to the empty value, so readers never see null.
					deqwe<qkbqa> value2 = value;
					if ((((object)value2) == null)) {
						value2 = deqwe<qkbqa>.pmvke;
					}
					
					psk = value2;
				}
			}
			
			/// <summary>Key share.</summary>
			private deqwe<gynnq> keyShare;
			
			/// <summary>PSK.</summary>
			private deqwe<qkbqa> psk;
		}
	}
}
