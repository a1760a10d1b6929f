/*
 * Runs one server-side handshake state after the client's opening message has arrived, using a
 * single method, uitia, that chains every step in a fixed order. Each step reads the anonymous
 * state object built by the step before it and returns an mmylx value. The steps pick the hash and
 * derive the early secret from the selected pre-shared key or a zero-filled key, check the PSK
 * binder, and send the hello, the encrypted extensions, an optional certificate request, the
 * certificate and Finished. They then derive the master and application secrets and record the
 * cipher, certificate chain and server name on the shared connection-info object. The hash and
 * secrets also pass between steps through the fields ybxtq and jgzll, so the steps depend on their
 * order, while the sent messages gather in one list that becomes the result together with the next
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// One handshake state, passed to the base under bgtxa.qvlvh. Its helpers report the failures
    /// they detect as mmylx values instead of throwing.
    /// </summary>
    internal class lmczy : qgtic
    {
        private const string resumption_PSK_binder_does_not_match = "CLient/Server Preshared Key binder value mismatch.";
        
        /// <summary>
        /// Computes the expected binder in ValidatePskBinder.
        /// </summary>
        private readonly jkopr _binderEntryService;
        private readonly dxcxy _certificateService;
        private readonly dcdxd _hashServiceProvider;
        private readonly udqbj _keyScheduleService;
        private readonly qokde _privatePublicKeyPairGenerator;
        private readonly oofrq _randomBytesGenerator;
        /// <summary>
        /// Supplies the verify-data function handed to the Finished step in uitia.
        /// </summary>
        private readonly jotrq _serverVerifyFinishedDataService;
        /// <summary>
        /// Shared connection-info object. It receives the cipher, the certificate chain and the
        /// server name near the end of the handshake.
        /// </summary>
        private readonly wopvz _tlsConnectionInfo;

        /// <summary>
        /// Throws ArgumentNullException for the first null service this class keeps. The first
        /// three arguments go straight to the base constructor without a check here.
        /// </summary>
        public lmczy(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState,
            oofrq randomBytesGenerator, qokde privatePublicKeyPairGenerator, udqbj keyScheduleService,
            dcdxd hashServiceProvider, dxcxy certificateService, jotrq serverVerifyFinishedDataService,
            jkopr binderEntryService, wopvz tlsConnectionInfo)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.qvlvh)
        {
            if (randomBytesGenerator == null)
                throw new ArgumentNullException(nameof(randomBytesGenerator));
            if (privatePublicKeyPairGenerator == null)
                throw new ArgumentNullException(nameof(privatePublicKeyPairGenerator));
            if (keyScheduleService == null)
                throw new ArgumentNullException(nameof(keyScheduleService));
            if (hashServiceProvider == null)
                throw new ArgumentNullException(nameof(hashServiceProvider));
            if (certificateService == null)
                throw new ArgumentNullException(nameof(certificateService));
            if (serverVerifyFinishedDataService == null)
                throw new ArgumentNullException(nameof(serverVerifyFinishedDataService));
            if (binderEntryService == null)
                throw new ArgumentNullException(nameof(binderEntryService));
            if (tlsConnectionInfo == null)
                throw new ArgumentNullException(nameof(tlsConnectionInfo));

            _randomBytesGenerator = randomBytesGenerator;
            _privatePublicKeyPairGenerator = privatePublicKeyPairGenerator;
            _keyScheduleService = keyScheduleService;
            _hashServiceProvider = hashServiceProvider;
            _certificateService = certificateService;
            _serverVerifyFinishedDataService = serverVerifyFinishedDataService;
            _binderEntryService = binderEntryService;
            _tlsConnectionInfo = tlsConnectionInfo;
        }

        /// <summary>
        /// Each rlphg.gfcao call runs a step on the current state and merges its result into a new
        /// anonymous state through the second selector. The order matters: the binder is checked
        /// with the early secret before DeriveHandshakeSecret disposes of it, and
        /// DeriveMasterSecret reads jgzll before DeriveApplicationSecret overwrites it.
        /// </summary>
        protected override mmylx<mptrx> uitia(oculp context)
        {
            // The received message is not kept. The chain starts from an empty list that collects
            // every message this state sends.
            var received = rlphg.dcwxw(yoxkl(context),
                clientHello => new { messages = new List<wuquk>() });

            var hashed = rlphg.gfcao(received,
                state => SelectHash(context.okeqr),
                (state, hash) => new { state.messages, hash });

            var early = rlphg.gfcao(hashed,
                state => DeriveEarlySecret(context, state.hash),
                (state, earlySecret) => new { state.messages, state.hash, earlySecret });

            var binderChecked = rlphg.gfcao(early,
                state => ValidatePskBinder(context, state.earlySecret),
                (state, _) => state);

            // SendServerHello adds to the list it is given, so the state keeps the same list
            // reference.
            var serverHelloSent = rlphg.gfcao(binderChecked,
                state => SendServerHello(context, state.messages),
                (state, _) => state);

            var handshake = rlphg.gfcao(serverHelloSent,
                state => DeriveHandshakeSecret(context, state.earlySecret),
                (state, handshakeSecret) => new { state.messages, state.hash, handshakeSecret });

            var extensionsSent = rlphg.gfcao(handshake,
                state => SendEncryptedExtensions(context, state.messages, state.handshakeSecret),
                (state, _) => state);

            var certificateRequestSent = rlphg.gfcao(extensionsSent,
                state => SendCertificateRequest(context, state.messages, state.handshakeSecret),
                (state, _) => state);

            // The certificate chain is carried along, but it is stored only after Finished has
            // been sent.
            var certificateSent = rlphg.gfcao(certificateRequestSent,
                state => SendCertificate(context, state.messages, state.handshakeSecret, state.hash),
                (state, certificateChain) => new
                {
                    state.messages,
                    state.hash,
                    state.handshakeSecret,
                    certificateChain
                });

            // The server's Finished enters the transcript: the client's Finished and the
            // application secrets cover it (RFC 8446 4.4.4, 7.1).
            var finishedSent = rlphg.gfcao(certificateSent,
                state => rzwjl.xftwj(
                    state.messages,
                    false,
                    new Func<vidak, kgypu, Rebex.Security.Cryptography.HashingAlgorithmId, dzieq<byte>>(
                        _serverVerifyFinishedDataService.zymmx),
                    state.handshakeSecret,
                    true,
                    state.hash,
                    this),
                (state, _) => state);

            var chainStored = rlphg.gfcao(finishedSent,
                state => StoreCertificateChain(state.certificateChain),
                (state, _) => state);

            // From here the hash and the chain leave the state, and DeriveMasterSecret reads the
            // hash from ybxtq instead.
            var master = rlphg.gfcao(chainStored,
                state => DeriveMasterSecret(),
                (state, masterSecret) => new { state.messages, state.handshakeSecret, masterSecret });

            var applicationSecretDerived = rlphg.gfcao(master,
                state => DeriveApplicationSecret(state.handshakeSecret, state.masterSecret),
                (state, _) => state);

            var cipherStored = rlphg.gfcao(applicationSecretDerived,
                state => StoreCipher(context),
                (state, _) => state);

            var serverNameStored = rlphg.gfcao(cipherStored,
                state => StoreServerName(context.veijn),
                (state, _) => state);

            // The next state is built from bgtxa.mdrdg and yuyxq, and the message list is copied
            // into an array for the result.
            var completed = rlphg.dcwxw(serverNameStored,
                state => new { state.messages, nextState = sdavh.bveum(this, bgtxa.mdrdg, yuyxq) });

            return rlphg.dcwxw(completed,
                state => new mptrx(state.nextState, (dzieq<wuquk>)state.messages.ToArray()));
        }

        /// <summary>
        /// Copies context.veijn as it is, so a null or empty name is stored as well.
        /// </summary>
        private mmylx<zhqce> StoreServerName(string serverName)
        {
            _tlsConnectionInfo.xcggw = serverName;
            return (mmylx<zhqce>)zhqce.lpeqd;
        }

        /// <summary>
        /// When certificateChain.gdtyz is true, nothing is stored and the step still succeeds.
        /// </summary>
        private mmylx<zhqce> StoreCertificateChain(deqwe<Rebex.Security.Certificates.CertificateChain> certificateChain)
        {
            if (certificateChain.gdtyz)
                return (mmylx<zhqce>)zhqce.lpeqd;

            Rebex.Security.Certificates.CertificateChain chain = certificateChain.rfcmq().cauwj();
            jqajb = (deqwe<Rebex.Security.Certificates.CertificateChain>)chain;

            // Builds a new vjhkd that keeps jgcvp from the current hhtlh, if one is present, and
            // pairs it with the chain just stored in jqajb.
            _tlsConnectionInfo.hhtlh = (deqwe<vjhkd>)new vjhkd(
                dnatw.oafdh(dnatw.ymxeh(_tlsConnectionInfo.hhtlh, info => info.jgcvp)),
                dnatw.ymxeh(jqajb, localChain => localChain.cauwj()));
            return (mmylx<zhqce>)zhqce.lpeqd;
        }

        private mmylx<zhqce> StoreCipher(oculp context)
        {
            // The cipher is assembled from context.zrqur, the key-exchange group buzbs and the
            // suite ymcju that the hello announced.
            Rebex.Net.TlsCipher cipher = lokxk.ozfhf(context.zrqur, context.buzbs, context.ymcju);
            _tlsConnectionInfo.cpwbp = (deqwe<Rebex.Net.TlsCipher>)cipher;

            return (mmylx<zhqce>)zhqce.lpeqd;
        }

        /// <summary>
        /// Replaces the handshake secret held in jgzll with the new secret, which is why
        /// DeriveMasterSecret must run before this step.
        /// </summary>
        private mmylx<tterw> DeriveApplicationSecret(tterw handshakeSecret, tterw masterSecret)
        {
            tterw applicationSecret = _keyScheduleService.ofjql(handshakeSecret, masterSecret);
            jgzll = (deqwe<tterw>)applicationSecret;

            return (mmylx<tterw>)applicationSecret;
        }

        /// <summary>
        /// Sends a request only when context.yfqus() holds. Otherwise the list comes back untouched
        /// and nothing is sent.
        /// </summary>
        private mmylx<List<wuquk>> SendCertificateRequest(oculp context, List<wuquk> messages, tterw handshakeSecret)
        {
            List<wuquk> success;

            if (context.yfqus())
            {
                njuhw settings = context.ubzfn.mtfwp;
                // The signature-algorithms extension is built from settings.vvdgo.
                lzigc signatureAlgorithms = new lzigc(hvxvq.kokob, settings.vvdgo);
                // certificate_authorities is sent only with at least one name (RFC 8446 4.2.4).
                dzieq<Rebex.Security.Certificates.DistinguishedName> authorities = _certificateService.mvylm(settings.lommf);
                // The request context is empty. When authorities.hgfpu is true, only the signature
                // algorithms are sent; otherwise a yjmqx extension holding the names is added
                // after them.
                osdku certificateRequest = new osdku(dzieq<byte>.pklaw, authorities.hgfpu
                    ? (dzieq<vdxbb>)new vdxbb[] { signatureAlgorithms }
                    : (dzieq<vdxbb>)new vdxbb[] { signatureAlgorithms, new yjmqx(authorities) });
                // The message is recorded with the handshake secret before bxunk runs and yoxkl is
                // bound to its result.
                messages.Add(new wuquk(certificateRequest, handshakeSecret, false, false));
                return rlphg.gfcao(bxunk(certificateRequest), sent => yoxkl(certificateRequest),
                    (_, __) => messages);
            }
            else
            {
                success = messages;
            }

            return (mmylx<List<wuquk>>)success;
        }

        private mmylx<List<wuquk>> SendEncryptedExtensions(oculp context, List<wuquk> messages, tterw handshakeSecret)
        {
            // The server name goes back in a pdkac extension only when context.veijn is non-empty;
            // otherwise the extension list is empty.
            pkkpy encryptedExtensions = new pkkpy(
                !string.IsNullOrEmpty(context.veijn)
                    ? (dzieq<vdxbb>)new vdxbb[] { new pdkac(context.veijn, (wiesh)8) }
                    : dzieq<vdxbb>.pklaw);

            messages.Add(new wuquk(encryptedExtensions, handshakeSecret, false, false));
            return rlphg.gfcao(bxunk(encryptedExtensions), _ => yoxkl(encryptedExtensions), (_, __) => messages);
        }

        private mmylx<deqwe<Rebex.Security.Certificates.CertificateChain>> SendCertificate(oculp context,
            List<wuquk> messages, tterw handshakeSecret, fgycu hash)
        {
            // With context.gyoef set, no certificate is sent and pbivd supplies the chain value
            // that StoreCertificateChain receives.
            if (context.gyoef)
            {
                return (mmylx<deqwe<Rebex.Security.Certificates.CertificateChain>>)jjgzg
                    .pbivd<Rebex.Security.Certificates.CertificateChain>();
            }

            // No request context is passed (pmvke), and the chain that rzwjl.mtjdt returns flows
            // on to StoreCertificateChain.
            return rzwjl.mtjdt(deqwe<osdku>.pmvke, context.zxxdn, handshakeSecret, false, messages,
                _certificateService, hash, this, context.haxpk,
                context.hdojg,
                xhboo);
        }

        private mmylx<fgycu> SelectHash(Rebex.Security.Cryptography.HashingAlgorithmId hashingAlgorithm)
        {
            // The hash is also kept in ybxtq, which DeriveHandshakeSecret and DeriveMasterSecret
            // read later, so this step has to run first.
            fgycu hash = _hashServiceProvider.ozxha(hashingAlgorithm);
            ybxtq = jjgzg.fxdua(hash);
            return rlphg.trabs(hash);
        }

        private mmylx<tterw> DeriveEarlySecret(oculp context, fgycu hash)
        {
            // Uses the selected pre-shared key's bytes when context.siyrc has a value. Otherwise
            // it uses a zero-filled key as long as hash.ookfi, for example 32 bytes when ookfi is
            // 32.
            ciqvx preSharedKey = context.siyrc.odmne<ciqvx>(
                selectedPsk => new ciqvx(selectedPsk.faepu.oaxak.ahkbh),
                () => new ciqvx(new byte[(int)hash.ookfi]));

            tterw earlySecret = _keyScheduleService.gymzl(jwnpc, preSharedKey, hash,
                context.ubzfn.mtfwp.szjxu());
            
            return (mmylx<tterw>)earlySecret;
        }

        private mmylx<zhqce> ValidatePskBinder(oculp context, tterw earlySecret)
        {
            // Without context.gyoef there is no binder to check, and the step succeeds at once.
            if (!context.gyoef)
            {
                return (mmylx<zhqce>)zhqce.lpeqd;
            }
            dzieq<byte> transcript = BuildBinderTranscript(context);
            // The expected binder is keyed from earlySecret.imypp.dfreo over the truncated
            // transcript, using context.okeqr, the same algorithm SelectHash was given.
            gzcdq expectedBinder = _binderEntryService.kwxgo((vidak)earlySecret.imypp.dfreo, transcript, context.okeqr);
            
            gzcdq receivedBinder = context.siyrc.rfcmq().jmlxs;
            // Lengths are compared first, so the byte comparison over expectedBinder's length
            // never runs past the received value. A mismatch of either kind returns a failure
            // value instead of throwing.
            if (receivedBinder.khmxl.pgxxk != expectedBinder.khmxl.pgxxk ||
                !kifgr.uumwp(expectedBinder.khmxl.dxivr(), 0, receivedBinder.khmxl.dxivr(), 0, expectedBinder.khmxl.pgxxk))
            {
                return (mmylx<zhqce>)hcgfj.geurp(
                    "ServerNegotiatedState/checkSupportedVersionExtension - tryValidatePskBinder" +
                    resumption_PSK_binder_does_not_match);
            }

            return (mmylx<zhqce>)zhqce.lpeqd;
        }

        private dzieq<byte> BuildBinderTranscript(oculp context)
        {
            // Enumerable.Last throws InvalidOperationException if no usjzs message has been
            // received.
            usjzs clientHello = ubblp<usjzs>().Last();
            dzieq<byte> truncatedClientHello = clientHello.sfuvy;

            // Only the last client opening message of type 1 is swapped for its truncated form;
            // every other message contributes its own transcript bytes.
            dzieq<byte> success = okmqc().Aggregate(dzieq<byte>.pklaw,
                (dzieq<byte> transcript, sbnsj message) =>
                    message.wqnfw.oaakm == (wiesh)1 && message.Equals((object)clientHello)
                        ? qyepl.eknah(transcript, truncatedClientHello)
                        : qyepl.eknah(transcript, message.mczsf));
            return success;
        }

        private mmylx<tterw> DeriveHandshakeSecret(oculp context, tterw earlySecret)
        {
            try
            {
                // Builds the key-exchange input only when context.odwyg(group) holds. Otherwise
                // keyExchange stays empty and ffstr derives without it.
                hyeyu keyExchangeGroup = context.buzbs;
                deqwe<dacrg> keyExchange = jjgzg.pbivd<dacrg>();
                
                if (context.odwyg(keyExchangeGroup))
                {
                    Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId algorithmId =
                        jdclm.qyxpl(keyExchangeGroup).fgnxt;
                    deqwe<Rebex.Security.Cryptography.AsymmetricKeyAlgorithm> keyAlgorithm =
                        context.gbscs(keyExchangeGroup).ixdlk;
                    // Takes the client's key share from context.wbytv, and the key algorithm for
                    // the same group from context.gbscs.
                    lbqgu clientKeyShare = context.wbytv.rfcmq();
                    keyExchange = (deqwe<dacrg>)new dacrg(algorithmId, keyAlgorithm, clientKeyShare.wkzdz);
                }
                else
                {
                    _ = context.siyrc.rfcmq().hwhai;
                }

                // ybxtq must already hold the hash set by SelectHash. The cipher suite
                // context.ymcju is passed along as well.
                tterw handshakeSecret = _keyScheduleService.ffstr(
                    earlySecret,
                    ybxtq.rfcmq(),
                    keyExchange,
                    keyExchangeGroup,
                    context.ymcju);
                // Keeps the handshake secret in jgzll, where DeriveMasterSecret later finds it.
                jgzll = (deqwe<tterw>)handshakeSecret;

                return (mmylx<tterw>)handshakeSecret;
            }
            finally
            {
                // The early secret is disposed of whether the derivation succeeds or throws, so no
                // later step may use it.
                earlySecret.gjlgb().Dispose();
            }
        }

        private mmylx<List<wuquk>> SendServerHello(oculp context, List<wuquk> messages)
        {
            // Fresh 32 random bytes for the hello.
            dzieq<byte> random = _randomBytesGenerator.lzqpi(32);

            // Last() picks the most recent client hello, for example the second one when two have
            // been received.
            usjzs clientHello = ubblp<usjzs>().Last();
            
            var extensions = new List<vdxbb>
            {
                new pjvwk((fwocq)772, (wiesh)2)
            };

            // A new key pair is made when no PSK is in use, or when the selected PSK's
            // hwhai.egyua() holds and context.wbytv.xtkrj is true.
            if (!context.gyoef ||
                (context.siyrc.rfcmq().hwhai.egyua() &&
                 context.wbytv.xtkrj))
            {
                tqlsz keyPair = _privatePublicKeyPairGenerator.iyuyg(context.buzbs);
                // The key pair is handed to context.wuynk before its public part goes into the
                // extension.
                context.wuynk(keyPair);
                lbqgu keyShareEntry = new lbqgu(keyPair.zrbnk, keyPair.yozzk);
                gynnq keyShare = new gynnq(keyShareEntry);
                extensions.Add(keyShare);
            }

            if (context.gyoef)
            {
                opaof selectedPsk = context.siyrc.rfcmq();
                int selectedIdentity = selectedPsk.yrull;
                // The extension carries the selected identity's index narrowed to ushort, and
                // zehca then keeps selectedPsk.faepu.
                ciipq preSharedKey = new ciipq((ushort)selectedIdentity);
                extensions.Add(preSharedKey);
                zehca = (deqwe<hfpoe>)selectedPsk.faepu;
            }

            // Echoes clientHello.qhexq, names the suite from context.ymcju and sets the
            // single-byte field to 0.
            laqfu serverHello = new laqfu(
                (fwocq)771,
                random,
                clientHello.qhexq,
                (ushort)context.ymcju,
                (byte)0,
                (dzieq<vdxbb>)extensions.ToArray());

            // Recorded with no secret (pmvke), unlike the later messages, which carry the
            // handshake secret.
            messages.Add(new wuquk(serverHello, deqwe<tterw>.pmvke, false, false));
            return rlphg.gfcao(bxunk(serverHello), sent => yoxkl(serverHello),
                (_, __) => messages);
        }

        private mmylx<tterw> DeriveMasterSecret()
        {
            // Joins jgzll and ybxtq through dnatw.tpcir and derives the result with mrecv. At this
            // point jgzll still holds the handshake secret.
            deqwe<tterw> masterSecret = dnatw.tpcir(jgzll, secret => ybxtq,
                (secret, hash) => _keyScheduleService.mrecv(secret, hash));

            // If tpcir yields no value, the step returns a failure from hcgfj.nizwm with no
            // exception attached, instead of throwing.
            return masterSecret.odmne<mmylx<tterw>>(
                secret => rlphg.trabs(secret),
                () => (mmylx<tterw>)hcgfj.nizwm(deqwe<System.Exception>.pmvke));
        }
    }
}
