/*
 * Connection state that handles messages after the handshake: new session tickets, client
 * certificate authentication and key updates. Each handler overrides a base-class hook, reads its
 * message through yoxkl, and chains steps with gfcao and dcwxw. The Combine methods nest each
 * step's result into one growing tuple, so later steps can reach earlier values. The key-update
 * paths read the current value through zzpag before they replace the jgzll member through the key
 * schedule service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Security.Certificates;
namespace draralor {
 //<summary>
    //Handles TLS1.3 Post-Handshake client authentication, see https://tools.ietf.org/html/rfc8446#section-4.2.6
  //</summary>
    internal class ljgwf : qgtic {
        /// <summary>
        /// Failure text used by CheckPostHandshakeAuthAllowed when bwzsh is false.
        /// </summary>
        const string PostHandshakeAuthNotAllowedMessage = "Post-Handshake Authentication is not allowed. ClientHello does not contain post_handshake_auth extension.";

        readonly amrjj certificateSource;
        readonly cpgov verifyDataService;
        readonly udqbj keySchedule;
        readonly wopvz connectionInfo;
        readonly zmrlm sessionTicketService;

        /// <summary>
        /// The five service arguments are null-checked before any field is assigned. The remaining
        /// arguments go to the base constructor together with bgtxa.lthxi.
        /// </summary>
        public ljgwf(cnmoq handshakeConnectionStateFactory, qgtic previousState, lyixp handshakeSerializer, udqbj keyScheduleService, amrjj certificateService,
            cpgov clientVerifyFinishedDataService, zmrlm pskSessionTicketService, wopvz tlsConnectionInfo)
      : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, bgtxa.lthxi) {
            if (keyScheduleService == null)
                throw new ArgumentNullException("keyScheduleService");
            if (certificateService == null)
                throw new ArgumentNullException("certificateService");
            if (clientVerifyFinishedDataService == null)
                throw new ArgumentNullException("clientVerifyFinishedDataService");
            if (pskSessionTicketService == null)
                throw new ArgumentNullException("pskSessionTicketService");
            if (tlsConnectionInfo == null)
                throw new ArgumentNullException("tlsConnectionInfo");

            keySchedule = keyScheduleService;
            certificateSource = certificateService;
            verifyDataService = clientVerifyFinishedDataService;
            sessionTicketService = pskSessionTicketService;
            connectionInfo = tlsConnectionInfo;
        }

        /// <summary>
        /// The cjvmb is read through yoxkl and then its ticket is stored; the result is built from
        /// this state alone, with no records.
        /// </summary>
        protected override mmylx<mptrx> wyqak(cjvmb p0) {
            return yoxkl(p0).gfcao(p1 => StoreSessionTicket(p0), (p1, p2) => new mptrx(this));
        }

        /// <summary>
        /// Authentication chain: it checks the bwzsh gate, runs three rzwjl checks on p0 and reads
        /// the message. It then adds an empty wuquk list and the current jgzll value, checks the
        /// certificate, verifies, and stores the chain.
        /// </summary>
        protected override mmylx<mptrx> xcvnz(osdku p0) {
            // ct is disposed when the using block exits; the certificate and verify steps both
            // receive it.
            using (var ct = ybxtq.rfcmq().wmfoc()) {
                return CheckPostHandshakeAuthAllowed()
                    .gfcao(p1 => rzwjl.yeisi(p0), CombineFirstCheck)
                    .gfcao(p1 => rzwjl.fpuda(p0), CombineSecondCheck)
                    .gfcao(p1 => rzwjl.rgtng(p0), CombineThirdCheck)
                    .gfcao(p1 => yoxkl(p0), CombineReceivedMessage)
                    .dcwxw(AddMessageList)
                    .dcwxw(p1 => new jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw>(p1, jgzll.rfcmq()))
                    .gfcao(p1 => rzwjl.mtjdt(p0, dzieq<CertificateChain>.pklaw, p1.ozhuu, mruul.zxtcd, p1.drjwt.dfbkr, certificateSource, ct, this, nvvkm.zgpch, nvvkm.zgpch, xhboo), CombineCertificateChain)
                    .gfcao(p1 => rzwjl.xftwj(p1.rauxs.drjwt.dfbkr, mruul.zxtcd, verifyDataService.eujwy, p1.rauxs.ozhuu, false, ct, this), CombineVerifyMessages)
                    .gfcao(p1 => StoreClientCertificateChain(p1.dxhqt.svdcg), (p1, p2) => new mptrx(this, p1.dxhqt.rauxs.drjwt.dfbkr.ToArray()));
            }
        }

        /// <summary>
        /// BeginKeyUpdate starts the chain without doing anything, yoxkl reads the KeyUpdate, and
        /// HandleKeyUpdate changes keys; any reply record goes into the result.
        /// </summary>
        protected override mmylx<mptrx> nydsd(webej p0) {
            return BeginKeyUpdate(p0).gfcao(p1 => yoxkl(p0), CombineKeyUpdateMessage).gfcao(p1 => HandleKeyUpdate(p0), CreateKeyUpdateResult);
        }

        /// <summary>
        /// The qaedd is read, a KeyUpdate with nuitc.vgekc is sent, and then keys change. The
        /// result holds one wuquk built from p1.cplmx and the jgzll value read before the change.
        /// </summary>
        protected override mmylx<mptrx> xyorb(qaedd p0) {
            return yoxkl(p0).gfcao(p1 => SendKeyUpdateRequest(), CombineKeyUpdateRequest).gfcao(p1 => UpdateKeysAfterKeyUpdateRequest(), (p1, p2) => new mptrx(this, new[] { new wuquk(p1.cplmx, p2.gjlgb(), false, mruul.zxtcd) }));
        }

        /// <summary>
        /// A KeyUpdate carrying nuitc.vgekc is passed through trabs, bxunk and yoxkl;
        /// SelectKeyUpdate drops the sbnsj values and keeps the created webej.
        /// </summary>
        mmylx<webej> SendKeyUpdateRequest() {
            return new webej(nuitc.vgekc).trabs().gfcao(p1 => bxunk(p1), CombineSentKeyUpdate).gfcao(p1 => yoxkl(p1.mxwol), SelectKeyUpdate);
        }

        mmylx<tterw> UpdateKeysAfterKeyUpdateRequest() {
            // zzpag is read before jgzll is reassigned, so the returned value is the one given to
            // dkxzi, not the new jgzll.
            tterw current = zzpag(iooty.rjkhy).rfcmq();
            jgzll = keySchedule.dkxzi(current);
            return current;
        }

        /// <summary>
        /// The hfpoe is built from the ticket's kmknt, the current jgzll value and asili, then
        /// added to connectionInfo.ecjck.
        /// </summary>
        mmylx<hfpoe> StoreSessionTicket(cjvmb p0) {
            hfpoe physicalAuthEncryptionRecord = sessionTicketService.dsmri(p0.kmknt(), jgzll.rfcmq(), asili);
            connectionInfo.ecjck.kkaoc(physicalAuthEncryptionRecord);
            return physicalAuthEncryptionRecord;
        }

        /// <summary>
        /// When bwzsh is false, the hcgfj.rghvx failure carries a context prefix plus the message
        /// constant.
        /// </summary>
        mmylx<zhqce> CheckPostHandshakeAuthAllowed() {
            if (!bwzsh)
                return hcgfj.rghvx("ClientConnectedState/checkPostHandshakeAuthAllowed - " + PostHandshakeAuthNotAllowedMessage);
            return zhqce.lpeqd;
        }

        /// <summary>
        /// If rrvqp equals nuitc.vgekc, keys change and one answering record is returned. Any other
        /// value only changes keys and yields pmvke.
        /// </summary>
        mmylx<deqwe<wuquk>> HandleKeyUpdate(webej p0) {
            return p0.rrvqp == nuitc.vgekc ? AnswerKeyUpdateRequest().dcwxw(p1 => p1.fxdua()) : UpdateKeysForReceivedKeyUpdate();
        }

        /// <summary>
        /// This path uses mftgn, where the other key paths use dkxzi or hnoyn, on the value read
        /// before jgzll is reassigned.
        /// </summary>
        deqwe<wuquk> UpdateKeysForReceivedKeyUpdate() {
            tterw current = zzpag(iooty.rjkhy).rfcmq();
            jgzll = keySchedule.mftgn(current);
            return deqwe<wuquk>.pmvke;
        }

        /// <summary>
        /// Keys change first, then a reply KeyUpdate with nuitc.zbzqa is sent through bxunk and
        /// read via yoxkl. The reply is wrapped in a wuquk with the pre-change value and two true
        /// flags.
        /// </summary>
        mmylx<wuquk> AnswerKeyUpdateRequest() {
            return UpdateKeysForKeyUpdateAnswer().dcwxw(p1 => new wzqov<tterw, webej>(p1, new webej(nuitc.zbzqa)))
                .gfcao(p1 => bxunk(p1.fgjpt), (p1, p2) => new yyqcr<wzqov<tterw, webej>, sbnsj>(p1, p2))
                .gfcao(p1 => yoxkl(p1.ivvgl), (p1, p2) => new wuquk(p1.eswbn.fgjpt, p1.eswbn.ezpsf.gjlgb(), true, true));
        }

        mmylx<tterw> UpdateKeysForKeyUpdateAnswer() {
            deqwe<tterw> current = zzpag(iooty.rjkhy);
            // jgzll is mapped through ymxeh with hnoyn rather than unwrapped; current, read
            // earlier, is unwrapped only after the reassignment.
            jgzll = jgzll.ymxeh(p1 => keySchedule.hnoyn(p1));
            return current.rfcmq();
        }

        /// <summary>
        /// Returns zhqce.lpeqd and ignores p0.
        /// </summary>
        static mmylx<zhqce> BeginKeyUpdate(webej p0) {
            return zhqce.lpeqd;
        }

        mmylx<zhqce> StoreClientCertificateChain(deqwe<CertificateChain> p0) {
            // Only when gdtyz is set is the chain read. Its cauwj result goes into ffrqa, and a
            // chain derived from ffrqa replaces connectionInfo.hhtlh, which keeps its existing
            // wvlrq value. Without a chain nothing changes.
            if (p0.gdtyz) {
                CertificateChain certificateIssuedForClient = p0.rfcmq();
                ffrqa = certificateIssuedForClient.cauwj();

                deqwe<CertificateChain> clientChain = ffrqa.ymxeh(p1 => p1.cauwj());
                deqwe<vjhkd> r = connectionInfo.hhtlh;
                connectionInfo.hhtlh = new vjhkd(clientChain, r.ymxeh(p1 => p1.wvlrq).oafdh());
            }
            return zhqce.lpeqd;
        }

        /// <summary>
        /// From here the combiners only pair the previous tuple with the new step's result,
        /// building the nesting the chains read from.
        /// </summary>
        static pebxe<zhqce, zhqce> CombineFirstCheck(zhqce p0, zhqce p1) {
            return new pebxe<zhqce, zhqce>(p0, p1);
        }

        static qpvad<pebxe<zhqce, zhqce>, zhqce> CombineSecondCheck(pebxe<zhqce, zhqce> p0, zhqce p1) {
            return new qpvad<pebxe<zhqce, zhqce>, zhqce>(p0, p1);
        }

        static luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce> CombineThirdCheck(qpvad<pebxe<zhqce, zhqce>, zhqce> p0, zhqce p1) {
            return new luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>(p0, p1);
        }

        static nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj> CombineReceivedMessage(luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce> p0, sbnsj p1) {
            return new nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>(p0, p1);
        }

        static csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>> AddMessageList(nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj> p0) {
            return new csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>(p0, new System.Collections.Generic.List<wuquk>());
        }

        static mmiwk<jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw>, deqwe<CertificateChain>> CombineCertificateChain(jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw> p0, deqwe<CertificateChain> p1) {
            return new mmiwk<jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw>, deqwe<CertificateChain>>(p0, p1);
        }

        static lksuo<mmiwk<jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw>, deqwe<CertificateChain>>, System.Collections.Generic.List<wuquk>> CombineVerifyMessages(mmiwk<jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw>, deqwe<CertificateChain>> p0, System.Collections.Generic.List<wuquk> p1) {
            return new lksuo<mmiwk<jrrey<csflj<nujgm<luonc<qpvad<pebxe<zhqce, zhqce>, zhqce>, zhqce>, sbnsj>, System.Collections.Generic.List<wuquk>>, tterw>, deqwe<CertificateChain>>, System.Collections.Generic.List<wuquk>>(p0, p1);
        }

        static wgjob<zhqce, sbnsj> CombineKeyUpdateMessage(zhqce p0, sbnsj p1) {
            return new wgjob<zhqce, sbnsj>(p0, p1);
        }

        /// <summary>
        /// The items from qawxj become the result's records; the wgjob input is not used.
        /// </summary>
        mptrx CreateKeyUpdateResult(wgjob<zhqce, sbnsj> p0, deqwe<wuquk> p1) {
            return new mptrx(this, p1.qawxj().ToArray());
        }

        static yefch<sbnsj, webej> CombineKeyUpdateRequest(sbnsj p0, webej p1) {
            return new yefch<sbnsj, webej>(p0, p1);
        }

        static gfcoc<webej, sbnsj> CombineSentKeyUpdate(webej p0, sbnsj p1) {
            return new gfcoc<webej, sbnsj>(p0, p1);
        }

        /// <summary>
        /// Only the created webej is kept, so the send chain yields the sent message.
        /// </summary>
        static webej SelectKeyUpdate(gfcoc<webej, sbnsj> p0, sbnsj p1) {
            return p0.frcdc;
        }
    }
}
