/*
 * Validates a server's received ClientHello and turns it into the next handshake state: either a
 * retry request or a set of negotiated parameters. aqgsk runs the base handling and then passes
 * the last received usjzs to jibbp. vtjso chains the checks in query syntax: legacy version,
 * supported versions and compression, then SNI, ALPN, cipher suite, PSK ticket, named group and
 * signature algorithms. Each check returns either a value or a failure built by hcgfj with a
 * message. buildOutState then takes one of two paths, and only the negotiated path notifies
 * _clientHelloNotifyService.
 */
using System;
using System.Linq;
using Rebex;

namespace draralor
{
    internal class jrpqs : qgtic
    {
        /// <summary>
        /// Message texts for the ClientHello checks; the methods below embed the same texts inline,
        /// each after a prefix naming the state and method.
        /// </summary>
        private const string SupportedVersionsExtensionMoreThanOne
            = "SupportedVersions extension - invalid number of extensions (expected 1).";
        private const string SupportedVersionsExtensionNeitherTls13NorTls12
            = "SupportedVersions extension - SupportedVersions does not have valid Versions property.";
        private const string SupportedVersionsExtensionNotTls13
            = "SupportedVersions extension - expected Tls13 version.";
        /// <summary>
        /// Public, unlike the other texts, so they can be read from outside this class.
        /// </summary>
        public const string CommonCipherSuiteNotFoundError = "No common cipher suite found.";
        public const string Updated2ClientHelloErrorCipherSuite
                                    = "(Updated second) ClientHello does not contain cipher suite selected by the HelloRetryRequest message.";
        public const string CommonNamedGroupNotFoundError = "No common named group found.";
        public const string NoCommonSignatureAlgorithms = "No common signature algorithms.";
        private const string KeyShareExtensionMoreThanOne
            = "KeyShare extension - invalid number of extensions (expected 1).";
        private const string SupportedGroupsMoreThanOne =
            "SupportedGroups (named group) extension - invalid number of extensions (expected 1).";
        private const string SupportedGroupsInvalidNumber
            = "SupportedGroups (named group) extension - invalid number of extensions (expected 1 because Key Share Extension is not empty).";
        private const string SignatureAlgorithmsMoreThanOne
            = "Signature algorithms extension - invalid number of extensions (expected 1).";
        private const string SignatureAlgorithmsCertExtensionMoreThanOne
            = "Signature algorithms cert extension - invalid number of extensions (expected 0 or 1).";
        private const string LegacyCompressionMethodsNoZeroError
            = "ClientHello.LegacyCompressionMethods must contain exactly one byte, set to zero.";
        private const string PreSharedKeyExtensionInvalidExtensionsNumber
            = "PresharedKey extension - invalid number of extensions (expected 0 or 1).";
        private const string PreSharedKeyNonLastExtension
            = "PresharedKey must be the last extension in the ClientHello.";
        private const string PreSharedKeyExchangeModesNoModes
            = "PresharedKey exchange modes extension  - invalid number of extensions (expected 1 beacuse PresharedKeyExtension is present).";
        private const string LegacyVersionMustBeTls1Dot2
            = "The ClientHello legacy_version field must be set to 0x0303 (TLS 1.2).";
        private const string AlpnExtensionMoreThanOneExtension
            = "Application-Layer Protocol Negotiation extension (ALPN) - invalid number of extensions (expected 0 or 1).";
        private const string AlpnExtensionDataEmpty
            = "Application-Layer Protocol Negotiation extension (ALPN) - empty extension data is not allowed.";

        private const string SniExteionMoreThenOne
            = "Server Name Indication extension (SNI) - invalid number of extensions (expected 0 or 1).";

        private const string SniExtensionEmpty
            = "Server Name Indication extension (SNI) - empty extension data is not allowed.";
        private const string SniExtentionUniqueServerNameError = "Server Name Indication extension - server name types shall be unique.";
        /// <summary>
        /// Set once by the constructor, which rejects null for each, so the methods below use them
        /// without null checks.
        /// </summary>
        private readonly dcdxd _opHashServiceProvider;
        private readonly imbqi _serverPskSessionTicketService;
        private readonly ygjac _clientHelloNotifyService;

        public jrpqs(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState, dcdxd hashServiceProvider, imbqi serverPskSessionTicketService, ygjac clientHelloNotifyService)
            : base (handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.obtrw) {
            if (hashServiceProvider == null)
                throw new ArgumentNullException("hashServiceProvider");
            if (serverPskSessionTicketService == null)
                throw new ArgumentNullException("serverPskSessionTicketService");
            if (clientHelloNotifyService == null)
                throw new ArgumentNullException("clientHelloNotifyService");
            _opHashServiceProvider = hashServiceProvider;
            _serverPskSessionTicketService = serverPskSessionTicketService;
            _clientHelloNotifyService = clientHelloNotifyService;
        }

        /// <summary>
        /// Enumerable.Last throws if ubblp yields no usjzs, so the base step must have recorded at
        /// least one ClientHello before the lambda runs.
        /// </summary>
        protected override mmylx<mptrx> aqgsk(ohypl input) {
            return from result in base.aqgsk(input)
                   let clientHello = this.ubblp<usjzs>().Last()
                   from output in jibbp(clientHello)
                   select output;
        }

        protected override mmylx<mptrx> vtjso(usjzs clientHello)
        {
            // Order matters because later steps take earlier results as input. For example,
            // trySelectPskSessionTicket needs the chosen cipher suite and server name, and
            // selectNamedGroup needs the ticket. The logged range variable exists only so that
            // logNegotiation runs inside the chain, before buildOutState.
            return from legacyVersion in checkLegacyVersion(clientHello)
                   from version in checkSupportedVersionExtension(clientHello)
                   from legacyCompressionMethods in checkLegacyCompression(clientHello)
                   from serverName in parseSniExtension(clientHello)
                   from alpn in parseAlpnExtension(clientHello)
                   let settings = this.bhihc<ohxfb>().rfcmq()
                   let parameters = settings.mtfwp
                   from cipherSuite in selectCipherSuite(clientHello, parameters)
                   from pskTicket in trySelectPskSessionTicket(clientHello, cipherSuite, serverName)
                   from namedGroup in selectNamedGroup(clientHello, parameters, pskTicket)
                   from signatureAlgorithms in checkSignatureAlgorithmsExtension(clientHello, parameters)
                   from certificateSignatureAlgorithms in checkSignatureAlgorithmsCertExtension(clientHello, parameters, signatureAlgorithms)
                   let helloRetryRequest = requiresHelloRetryRequest(namedGroup, pskTicket)
                   let logged = logNegotiation(helloRetryRequest, version, namedGroup, cipherSuite, pskTicket)
                   from output in buildOutState(clientHello, version, cipherSuite, namedGroup, pskTicket,
                       signatureAlgorithms, certificateSignatureAlgorithms, settings, serverName, alpn, helloRetryRequest)
                   select output;
        }

        /// <summary>
        /// Absence of SNI is not an error and yields an empty deqwe; a present extension must be
        /// the only one, non-empty and pass the qopuk check.
        /// </summary>
        private static mmylx<deqwe<wldjl>> parseSniExtension(usjzs clientHello)
        {
            var allExtensions = clientHello.rixbd(hvxvq.fwdut);
            if (!allExtensions.Any())
                return deqwe<wldjl>.pmvke;
            if (allExtensions.Count() != 1)
                return hcgfj.gefqx(
                    "ServerReceivedClientHelloState/parseSniExtension - Server Name Indication extension (SNI) - invalid number of extensions (expected 0 or 1).");
            var sni = allExtensions.Single().jyfjm<wldjl>();
            if (sni.mbdhd())
                return hcgfj.gefqx(
                    "ServerReceivedClientHelloState/parseSniExtension - Server Name Indication extension (SNI) - empty extension data is not allowed.");
            if (!sni.qopuk)
                return hcgfj.gefqx(
                    "ServerReceivedClientHelloState/parseSniExtension - Server Name Indication extension - server name types shall be unique.");
            return jjgzg.fxdua(sni);
        }

        /// <summary>
        /// Absence of ALPN yields an empty deqwe; a present extension fails when ictrp is false or
        /// its mnbqv list is empty (hgfpu).
        /// </summary>
        private static mmylx<deqwe<pdkac>> parseAlpnExtension(usjzs clientHello)
        {
            var allExtensions = clientHello.rixbd(hvxvq.kdmfx);
            if (!allExtensions.Any())
                return deqwe<pdkac>.pmvke;
            if (allExtensions.Count() != 1)
                return hcgfj.gefqx(
                    "ServerReceivedClientHelloState/parseAlpnExtension - Application-Layer Protocol Negotiation extension (ALPN) - invalid number of extensions (expected 0 or 1).");
            var alpn = allExtensions.Single().jyfjm<pdkac>();
            if (!alpn.ictrp || alpn.mnbqv.hgfpu)
                return hcgfj.gefqx(
                    "ServerReceivedClientHelloState/parseAlpnExtension - Application-Layer Protocol Negotiation extension (ALPN) - empty extension data is not allowed.");
            return jjgzg.fxdua(alpn);
        }

        /// <summary>
        /// Always returns zhqce.lpeqd; the value only lets the call sit in vtjso's query as a let
        /// clause.
        /// </summary>
        private zhqce logNegotiation(bool helloRetryRequest, fwocq version, NamedGroupSelection namedGroup, mnahm cipherSuite, deqwe<opaof> pskTicket)
        {
            // A retry request logs a single line and stops, because the version, group and suite
            // are not final yet.
            if (helloRetryRequest)
            {
                xhboo.dzmko(LogLevel.Info, "TLS", "Sending Hello Retry Request.");
                return zhqce.lpeqd;
            }

            tjnvt.zrwmq(xhboo, LogLevel.Info, "TLS", "Negotiating {0}, {1}, {2}.",
                new object[] { lokxk.upkdr(version), lokxk.gymds(namedGroup.NamedGroup), lokxk.dlmoz(cipherSuite) });

            if (!pskTicket.xtkrj)
                return zhqce.lpeqd;

            // The mode printed depends on whether the selection carries a client key share: txlhj
            // when KeyShare.xtkrj holds, otherwise ceudq.
            var mode = namedGroup.KeyShare.xtkrj ? uuxsf.txlhj : uuxsf.ceudq;
            tjnvt.zrwmq(xhboo, LogLevel.Info, "TLS", "Resuming session using PSK ticket in {0} mode.",
                new object[] { lokxk.ohmnh(mode) });

            // Checking the verbose level first skips formatting the ticket times and passing
            // ticket.oaxak.ahkbh when that level is off.
            if (!tjnvt.mfqle(xhboo, LogLevel.Verbose))
                return zhqce.lpeqd;

            var ticket = pskTicket.rfcmq().faepu;
            tjnvt.jjkmj(xhboo, LogLevel.Verbose, "TLS",
                licmh.cubxy("PSK session ticket (created: {0:yyyy-MM-dd HH:mm:ss}, valid to: {1:yyyy-MM-dd HH:mm:ss}).",
                    new object[] { ticket.uconz, ticket.ljefr }),
                ticket.oaxak.ahkbh);
            return zhqce.lpeqd;
        }

        /// <summary>
        /// Looks up a resumable ticket only when the ClientHello carries a server name; each ticket
        /// found must match the suite's hash algorithm and that name.
        /// </summary>
        private mmylx<deqwe<opaof>> trySelectPskSessionTicket(usjzs clientHello, mnahm cipherSuite, deqwe<wldjl> serverName) {
            if (serverName.gdtyz)
                return jjgzg.pbivd<opaof>();
            var sni = serverName.rfcmq();
            var allExtensions = clientHello.rixbd(hvxvq.cnyjs);
            if (!allExtensions.Any())
                return jjgzg.pbivd<opaof>();
            // Zero PSK extensions means no ticket, which is not an error, while two or more fail.
            if (allExtensions.Count() > 1)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/trySelectPskSessionTicket - PresharedKey extension - invalid number of extensions (expected 0 or 1).");
            var extensions = clientHello.pypko;
            // Compares the type of the final entry in pypko (index pgxxk - 1) with the PSK type; a
            // PSK extension found anywhere else fails.
            if (extensions[extensions.pgxxk - 1].fhyzd != hvxvq.cnyjs)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/trySelectPskSessionTicket - PresharedKey must be the last extension in the ClientHello.");
            var pskKeyExchangeModesExtension = clientHello.rixbd(hvxvq.aocdu);
            // A PSK extension without exactly one exchange-modes extension fails with geurp rather
            // than gefqx.
            if (pskKeyExchangeModesExtension.Count() != 1)
                return
                    hcgfj.geurp(
                        "ServerReceivedClientHelloState/trySelectPskSessionTicket - PresharedKey exchange modes extension  - invalid number of extensions (expected 1 beacuse PresharedKeyExtension is present).");
            var pskKeyExchangeModes = pskKeyExchangeModesExtension.Single().jyfjm<ynfek>();
            var presharedKey = allExtensions.Single().jyfjm<ciipq>();
            var hashAlgorithmId = _opHashServiceProvider.qntot(cipherSuite);
            var pskIdentities = presharedKey.lxpvl;
            // Each identity is looked up by its wwdir through bfwhn. A ticket is kept only if its
            // ctpdf.frjbf equals the suite's hash id and both dsgyd and bqorf() hold. The match is
            // wrapped with the binder at the same index in yobmx. For identities [A, B], if A's
            // ticket has another hash and B's passes, the result is opaof(ticketB, yobmx[1], 1,
            // modes).
            var preferedTicket =
                pskIdentities.qdsai
                    .Select((identity, index) =>
                        dnatw.ymxeh(
                            dnatw.wduzs(
                                _serverPskSessionTicketService.bfwhn(identity.wwdir),
                                ticket => ticket.ctpdf.frjbf == hashAlgorithmId && ticket.dsgyd && ticket.bqorf()),
                            ticket => new opaof(ticket, presharedKey.lxpvl.yobmx[index], index, pskKeyExchangeModes)))
                    .FirstOrDefault(ticket => ticket.xtkrj) ?? deqwe<opaof>.pmvke;
            // bkeps runs on the selected ticket's decqq.pgzuq before the server-name test. The
            // mapper then returns the ticket only if its ctpdf.edzcz shares an entry with the
            // SNI's upuve list, and returns null otherwise.
            preferedTicket = dnatw.ymxeh(preferedTicket, ticket => {
                _serverPskSessionTicketService.bkeps(ticket.faepu.decqq.pgzuq);
                return ticket.faepu.ctpdf.edzcz.Intersect(sni.upuve).Any() ? ticket : null;
            });
            return preferedTicket;
        }

        /// <summary>
        /// Exactly one SupportedVersions extension is required: none fails via hydti and several
        /// via gefqx. The result is fwocq.ynsxv if the list contains it anywhere, so a list of
        /// [other, ynsxv] still yields ynsxv.
        /// </summary>
        private static mmylx<fwocq> checkSupportedVersionExtension(usjzs clientHello)
        {
            var allSupportedVersionExtensions = clientHello.rixbd(hvxvq.qgalo);
            if (!allSupportedVersionExtensions.Any())
                return
                    hcgfj.hydti(
                        "ServerReceivedClientHelloState/checkSupportedVersionExtension - SupportedVersions extension - invalid number of extensions (expected 1).");
            if (allSupportedVersionExtensions.Count() != 1)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/checkSupportedVersionExtension - SupportedVersions extension - invalid number of extensions (expected 1).");
            var supportedVersion = allSupportedVersionExtensions.Single().jyfjm<pjvwk>();
            if (!supportedVersion.qsgrp)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/checkSupportedVersionExtension - SupportedVersions extension - SupportedVersions does not have valid Versions property.");
            if (supportedVersion.vlfim.yrjuo(version => version == fwocq.ynsxv))
                return fwocq.ynsxv;
            return hcgfj.geurp(
                "ServerReceivedClientHelloState/checkSupportedVersionExtension - SupportedVersions extension - expected Tls13 version.");
        }

        private static mmylx<dzieq<byte>> checkLegacyCompression(usjzs clientHello)
        {
            var legacyCompressionThods = clientHello.jgplv;
            // Because || short-circuits, an empty list fails on pgxxk before jgplv[0] is read. [0]
            // passes, while [1] and [0, 0] both fail.
            if (legacyCompressionThods.pgxxk != 1 ||
                clientHello.jgplv[0] != 0)
                return hcgfj.gefqx(
                    "ServerReceivedClientHelloState/checkLegacyCompression - ClientHello.LegacyCompressionMethods must contain exactly one byte, set to zero.");
            return clientHello.jgplv;
        }

        private static mmylx<fwocq> checkLegacyVersion(usjzs clientHello)
        {
            // Only fwocq.dhuti is accepted; the value is returned just to fit the query chain.
            if (clientHello.uyerw != fwocq.dhuti)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/checkLegacyVersion - The ClientHello legacy_version field must be set to 0x0303 (TLS 1.2).");
            return clientHello.uyerw;
        }

        private mmylx<mptrx> buildOutState(usjzs clientHello, fwocq version, mnahm cipherSuite,
            NamedGroupSelection namedGroup, deqwe<opaof> pskTicket,
            dzieq<allxv> signatureAlgorithms, dzieq<allxv> certificateSignatureAlgorithms,
            ohxfb settings, deqwe<wldjl> serverName, deqwe<pdkac> alpn, bool helloRetryRequest) {
            // namedGroup.NamedGroup.Value would throw on null. The only null-group selection comes
            // from selectNamedGroup when supported groups are absent, which passes only if the
            // ticket's hwhai.elrfl() holds. For that input requiresHelloRetryRequest returns
            // false, so this branch never sees a null group.
            if (helloRetryRequest)
            {
                // The ClientHello is hashed with the chosen suite's algorithm before the retry
                // request is passed to bxunk and then yoxkl. The next state is the entry in qeezp
                // whose tjpin is bgtxa.deiqi; Single throws unless exactly one entry matches.
                return from retryRequest in createHelloRetryRequest(clientHello, cipherSuite, namedGroup.NamedGroup.Value)
                       from hashedClientHello in hashClientHello(clientHello, cipherSuite)
                       from firstWritten in bxunk(retryRequest)
                       from secondWritten in yoxkl(retryRequest)
                       let nextState = qeezp.Single(state => state.tjpin == bgtxa.deiqi)
                       select new mptrx(nextState, retryRequest);
            }

            // The client info is built and passed to kdbaw before oculp is created, and oculp
            // reads its yrxea and txmin afterwards.
            var clientHelloInfo = createClientHelloInfo(serverName, alpn, pskTicket);
            _clientHelloNotifyService.kdbaw(clientHelloInfo);
            var negotiated = new oculp(version, cipherSuite, _opHashServiceProvider.qntot(cipherSuite),
                namedGroup.KeyShare, pskTicket, signatureAlgorithms, certificateSignatureAlgorithms,
                settings, serverName, clientHelloInfo.yrxea, clientHelloInfo.txmin);
            // The negotiated path goes to a new state built by sdavh.bveum for bgtxa.qvlvh, while
            // the retry path reuses an existing state from qeezp.
            var next = sdavh.bveum(this, bgtxa.qvlvh, yuyxq);
            return new mptrx(next, negotiated);
        }

        private static kxruk createClientHelloInfo(deqwe<wldjl> serverName, deqwe<pdkac> alpn, deqwe<opaof> pskTicket)
        {
            // The third argument is pskTicket.gdtyz taken as is.
            return new kxruk(getServerName(serverName), getAlpnProtocols(alpn), pskTicket.gdtyz);
        }

        private static string getServerName(deqwe<wldjl> serverName)
        {
            if (!serverName.xtkrj)
                return null;
            // Only the first entry of the SNI list (yzigo) supplies the name; without SNI the
            // result is null.
            return serverName.rfcmq().upuve.yzigo().ydyig;
        }

        private static dzieq<string> getAlpnProtocols(deqwe<pdkac> alpn)
        {
            // Falls back to dzieq<string>.pklaw when ALPN is absent or its ictrp flag is false.
            if (alpn.xtkrj && alpn.rfcmq().ictrp)
                return alpn.rfcmq().mnbqv;
            return dzieq<string>.pklaw;
        }

        /// <summary>
        /// Returns false whenever KeyShare.gdtyz is false, and true when it holds and
        /// pskTicket.gdtyz also holds. Otherwise the ticket decides: the result is true unless its
        /// hwhai.elrfl() holds.
        /// </summary>
        private static bool requiresHelloRetryRequest(NamedGroupSelection namedGroup, deqwe<opaof> pskTicket)
        {
            if (!namedGroup.KeyShare.gdtyz)
                return false;
            if (pskTicket.gdtyz)
                return true;
            return !pskTicket.rfcmq().hwhai.elrfl();
        }

        private mmylx<laqfu> createHelloRetryRequest(usjzs clientHello, mnahm cipherSuite, hyeyu namedGroup)
        {
            // A retry request is built only when bhihc finds no earlier laqfu; a second one fails
            // via hcgfj.vzufe.
            if (!this.bhihc<laqfu>().xtkrj)
            {
                // The request carries two extensions: a pjvwk holding fwocq.ynsxv, and an lkegs
                // naming the group the client must send a key share for.
                var extensions = new vdxbb[]
                {
                    new pjvwk(fwocq.ynsxv, (wiesh)2),
                    new lkegs(namedGroup)
                };
                // clientHello.qhexq is copied into the request, and the suite is cast to its
                // ushort code, which selectCipherSuite later reads back as hstqo.
                return new laqfu(fwocq.dhuti, lrotn.rapim, clientHello.qhexq, (ushort)cipherSuite, 0, extensions);
            }
            return hcgfj.vzufe();
        }

        private mmylx<usjzs> hashClientHello(usjzs clientHello, mnahm cipherSuite)
        {
            var hashAlgorithmId = _opHashServiceProvider.qntot(cipherSuite);
            // The hash algorithm is disposed when kihnc returns, so kihnc must finish using it
            // within the call.
            using (var hashAlgorithm = _opHashServiceProvider.mkcwq(hashAlgorithmId))
            {
                return clientHello.kihnc(hashAlgorithm);
            }
        }

        /// <summary>
        /// Exactly one extension is required: none fails via hydti and several via gefqx; one is
        /// narrowed to the server's list.
        /// </summary>
        private static mmylx<dzieq<allxv>> checkSignatureAlgorithmsExtension(usjzs clientHello, njuhw parameters)
        {
            var supportedSignatureAlgorithms = clientHello.rixbd(hvxvq.kokob);
            if (!supportedSignatureAlgorithms.Any())
                return
                    hcgfj.hydti(
                        "ServerReceivedClientHelloState/checkSignatureAlgorithmsExtension - Signature algorithms extension - invalid number of extensions (expected 1).");
            if (supportedSignatureAlgorithms.Count() == 1)
                return selectCommonSignatureAlgorithms(supportedSignatureAlgorithms.Single(), parameters);
            return
                hcgfj.gefqx(
                    "ServerReceivedClientHelloState/checkSignatureAlgorithmsExtension - Signature algorithms extension - invalid number of extensions (expected 1).");
        }

        /// <summary>
        /// Without a cert-specific extension, the already intersected signatureAlgorithms are
        /// reused; one extension is intersected separately, and more than one fails.
        /// </summary>
        private static mmylx<dzieq<allxv>> checkSignatureAlgorithmsCertExtension(usjzs clientHello, njuhw parameters, dzieq<allxv> signatureAlgorithms) {
            var supportedSignatureAlgorithmsCert = clientHello.rixbd(hvxvq.cmcqv);
            if (!supportedSignatureAlgorithmsCert.Any())
                return signatureAlgorithms;
            if (supportedSignatureAlgorithmsCert.Count() == 1)
                return selectCommonSignatureAlgorithms(supportedSignatureAlgorithmsCert.Single(), parameters);
            return
                hcgfj.gefqx(
                    "ServerReceivedClientHelloState/checkSignatureAlgorithmsCertExtension - Signature algorithms cert extension - invalid number of extensions (expected 0 or 1).");
        }

        private static mmylx<dzieq<allxv>> selectCommonSignatureAlgorithms(vdxbb extension, njuhw parameters)
        {
            var signatureAlgorithms = extension.jyfjm<lzigc>();
            // Enumerable.Intersect keeps the order of the server's vvdgo and drops duplicates.
            // With server [a, b, c] and client [c, a], the result is [a, c].
            dzieq<allxv> arrayIntersection = supcr.yhtgy(parameters.vvdgo.Intersect(signatureAlgorithms.abqww).ToArray());
            if (arrayIntersection.hgfpu)
                return
                    hcgfj.geurp(
                        "ServerReceivedClientHelloState/selectCommonSignatureAlgorithms - No common signature algorithms.");
            return arrayIntersection;
        }

        private mmylx<mnahm> selectCipherSuite(usjzs clientHello, njuhw parameters)
        {
            ushort retryCipherSuite = 0;
            // A laqfu with kblcf set means a retry request was already sent. Its hstqo then fixes
            // the suite, and a value of 0 is treated as no earlier choice.
            var previousRetryRequest = this.ubblp<laqfu>().FirstOrDefault(message => message.kblcf);
            if (previousRetryRequest != null)
                retryCipherSuite = previousRetryRequest.hstqo;
            if (retryCipherSuite != 0)
            {
                // The second ClientHello must still offer the suite that the retry request chose;
                // the server's list is not consulted again.
                if (!clientHello.ftaqt.yrjuo(suite => suite == retryCipherSuite))
                    return
                        hcgfj.geurp(
                            "ServerReceivedClientHelloState/selectCipherSuite - (Updated second) ClientHello does not contain cipher suite selected by the HelloRetryRequest message.");
                return (mnahm)retryCipherSuite;
            }
            // Intersect follows the client's ftaqt order, so the client's preference wins. With
            // client [X, Y] and server [Y, X], the result is X.
            var cipherSuiteIntersect = clientHello.ftaqt.Intersect(parameters.vuwjy);
            if (!cipherSuiteIntersect.Any())
                return
                    hcgfj.geurp(
                        "ServerReceivedClientHelloState/selectCipherSuite - No common cipher suite found.");
            return (mnahm)cipherSuiteIntersect.First();
        }

        private static mmylx<NamedGroupSelection> selectNamedGroup(usjzs clientHello, njuhw parameters, deqwe<opaof> pskTicket)
        {
            // Exactly one key-share extension is always required, and its absence fails via hydti
            // before supported groups are examined.
            var supportedGroupsExtensions = clientHello.rixbd(hvxvq.utfij);
            var keyShareExtensions = clientHello.rixbd(hvxvq.mnadf);
            if (!keyShareExtensions.Any())
                return
                    hcgfj.hydti(
                        "ServerReceivedClientHelloState/selectNamedGroup - KeyShare extension - invalid number of extensions (expected 1).");
            if (keyShareExtensions.Count() != 1)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/selectNamedGroup - KeyShare extension - invalid number of extensions (expected 1).");
            var keyShare = keyShareExtensions.Single().jyfjm<vkurk>();
            if (!supportedGroupsExtensions.Any())
            {
                // Missing supported groups are tolerated only with a ticket whose hwhai.elrfl()
                // holds; with no ticket, or any other ticket, the call fails.
                if (pskTicket.gdtyz || !pskTicket.rfcmq().hwhai.elrfl())
                    return
                        hcgfj.hydti(
                            "ServerReceivedClientHelloState/selectNamedGroup - SupportedGroups (named group) extension - invalid number of extensions (expected 1).");
            }
            // With no supported groups, an empty key-share list (lkglb false) yields no group and
            // no share, while a non-empty list fails.
            if (!supportedGroupsExtensions.Any() && !keyShare.vzoso.lkglb())
                return new NamedGroupSelection(null, deqwe<lbqgu>.pmvke);
            if (!supportedGroupsExtensions.Any() && keyShare.vzoso.lkglb())
                return
                    hcgfj.hydti(
                        "ServerReceivedClientHelloState/selectNamedGroup - SupportedGroups (named group) extension - invalid number of extensions (expected 1 because Key Share Extension is not empty).");
            if (supportedGroupsExtensions.Count() != 1)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/selectNamedGroup - SupportedGroups (named group) extension - invalid number of extensions (expected 1).");
            var supportedGroups = supportedGroupsExtensions.Single().jyfjm<xcyjm>();
            // The client's hwovw order decides, and the first common group is chosen even if the
            // client sent shares only for another group. With client groups [g1, g2], shares only
            // for g2 and both supported, the result is (g1, empty share).
            var commonGroups = supportedGroups.hwovw.Intersect(parameters.actvf).ToArray();
            if (!commonGroups.Any())
                return
                    hcgfj.geurp(
                        "jrpqs/selectNamedGroup - No common named group found.");
            var namedGroup = commonGroups.First();
            var keyShares = keyShare.vzoso.Where(entry => entry.dwwza == namedGroup);
            if (!keyShares.Any())
                return new NamedGroupSelection(namedGroup, deqwe<lbqgu>.pmvke);
            // Two shares for the chosen group fail with gefqx, while exactly one becomes the
            // selection's KeyShare.
            if (keyShares.Count() != 1)
                return
                    hcgfj.gefqx(
                        "ServerReceivedClientHelloState/selectNamedGroup - KeyShare extension - invalid number of extensions (expected 1).");
            return new NamedGroupSelection(namedGroup, keyShares.Single());
        }

        /// <summary>
        /// Result of selectNamedGroup. NamedGroup is null only when supported groups are absent,
        /// and KeyShare is empty when the client sent no share for the chosen group.
        /// </summary>
        private struct NamedGroupSelection
        {
            public NamedGroupSelection(hyeyu? namedGroup, deqwe<lbqgu> presharedKey)
                : this()
            {
                NamedGroup = namedGroup;
                KeyShare = presharedKey;
            }

            public hyeyu? NamedGroup { get; private set; }

            public deqwe<lbqgu> KeyShare { get; private set; }
        }
    }
}
