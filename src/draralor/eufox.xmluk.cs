/*
 * Builds the first client handshake message and chains it with the steps around it, for
 * connections whose version list includes fwocq.ynsxv. vjkrl runs yoxkl, then CreateClientHello,
 * then bxunk and a second yoxkl, and ends by creating the next state. CreateClientHello draws two
 * random 32-byte values and generates key shares unless jsqnm is set. It then assembles the
 * extension list and lets the optional hpani hook edit both that list and the finished message. A
 * message with racqb set then passes through AddPreSharedKeys, which binds the filtered identities
 * through vahqm.qzalr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace draralor
{
    internal class dpiuv : qgtic
    {
        private readonly jkopr pskBinderService;
        private readonly qokde keyPairGenerator;
        private readonly oofrq randomBytesGenerator;
        private readonly zmrlm pskTicketService;

        /// <summary>
        /// Fixes the base state to exokn.aixxt and bgtxa.iyfee with an empty deqwe value, and
        /// throws for any of the four services being null before a field is assigned.
        /// </summary>
        public dpiuv(cnmoq handshakeConnectionStateFactory, lyixp handshakeSerializer, int tlsConnectionId, oofrq randomBytesGenerator, qokde keyPairGenerator, zmrlm pskTicketService, jkopr pskBinderService)
            : base(handshakeConnectionStateFactory, handshakeSerializer, exokn.aixxt, bgtxa.iyfee, tlsConnectionId, deqwe<fgycu>.pmvke)
        {
            if (randomBytesGenerator == null)
            {
                throw new ArgumentNullException("randomBytesGenerator");
            }
            if (keyPairGenerator == null)
            {
                throw new ArgumentNullException("keyPairGenerator");
            }
            if (pskTicketService == null)
            {
                throw new ArgumentNullException("pskTicketService");
            }
            if (pskBinderService == null)
            {
                throw new ArgumentNullException("pskBinderService");
            }
            this.randomBytesGenerator = randomBytesGenerator;
            this.keyPairGenerator = keyPairGenerator;
            this.pskTicketService = pskTicketService;
            this.pskBinderService = pskBinderService;
        }

        /// <summary>
        /// Runs ccqtc before kokxc is overwritten, so ccqtc still sees the previous value.
        /// </summary>
        public void ehiav(int keyExchangeGroups)
        {
            this.ccqtc();
            this.kokxc = keyExchangeGroups;
        }

        /// <summary>
        /// Each lambda receives the tuple built so far: yoxkl on p0, then CreateClientHello, which
        /// ignores that result and reads p0 again, then bxunk on the pair's kbdgt, then yoxkl on
        /// that same kbdgt, and finally the next state bgtxa.uufdw from sdavh.bveum; the result
        /// keeps xzlwh plus the weejp reached through the nested tuple.
        /// </summary>
        protected override mmylx<mptrx> vjkrl(sdver p0)
        {
            mmylx<sbnsj> mmyxlDown = this.yoxkl(p0);
            Func<sbnsj, mmylx<usjzs>> val = first => this.CreateClientHello(p0);
            mmylx<ylrdr<sbnsj, usjzs>> obj = rlphg.gfcao<sbnsj, usjzs, ylrdr<sbnsj, usjzs>>(mmyxlDown, val, (first, hello) => new ylrdr<sbnsj, usjzs>(first, hello));
            Func<ylrdr<sbnsj, usjzs>, mmylx<sbnsj>> func = pair => this.bxunk(pair.kbdgt);
            mmylx<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>> obj2 = rlphg.gfcao<ylrdr<sbnsj, usjzs>, sbnsj, ccorq<ylrdr<sbnsj, usjzs>, sbnsj>>(obj, func, (pair, sent) => new ccorq<ylrdr<sbnsj, usjzs>, sbnsj>(pair, sent));
            Func<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, mmylx<sbnsj>> func2 = triple => this.yoxkl(triple.jlcer.kbdgt);
            mmylx<fmoxr<vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>, nntla>> obj3 = rlphg.dcwxw<vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>, fmoxr<vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>, nntla>>(rlphg.gfcao<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj, vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>>(obj2, func2, (triple, next) => new vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>(triple, next)), quad => new fmoxr<vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>, nntla>(quad, sdavh.bveum(this, bgtxa.uufdw, yuyxq)));
            return rlphg.dcwxw<fmoxr<vjrkk<ccorq<ylrdr<sbnsj, usjzs>, sbnsj>, sbnsj>, nntla>, mptrx>(obj3, result => new mptrx(result.xzlwh, result.fxtro.hsomw.weejp));
        }

        private mmylx<usjzs> CreateClientHello(sdver p0)
        {
            njuhw extensionsParameter = p0.solnt;
            // The parameters go into the inherited fexot field first, so it is set even if key
            // generation or the version check throws.
            fexot = extensionsParameter;
            // Two separate 32-byte draws: random becomes the second usjzs argument and hash the
            // third.
            dzieq<byte> random = this.randomBytesGenerator.lzqpi(32);
            dzieq<byte> hash = this.randomBytesGenerator.lzqpi(32);
            // Stays empty when jsqnm is set, so vkurk is then built with no shares.
            dzieq<lbqgu> keyShares = dzieq<lbqgu>.pklaw;
            if (!extensionsParameter.jsqnm)
            {
                this.xhboo.dzmko(Rebex.LogLevel.Debug, "TLS", "Generating key shares.");
                // For each group from jdclm.vhtzz(actvf) a key pair is generated, handed to
                // p0.kylal through ssrqg.forbw and reduced to zrbnk and yozzk; ToArray fixes the
                // results so the log line and vkurk reuse these shares instead of re-running the
                // generator.
                keyShares = System.Linq.Enumerable.ToArray<lbqgu>(System.Linq.Enumerable.Select<tqlsz, lbqgu>(ssrqg.forbw<tqlsz>(System.Linq.Enumerable.Select<hyeyu, tqlsz>(jdclm.vhtzz(extensionsParameter.actvf), group => this.keyPairGenerator.iyuyg(group)), new System.Action<tqlsz>(p0.kylal)), keyPair => new lbqgu(keyPair.zrbnk, keyPair.yozzk)));
                // An empty result is only logged, not rejected; the message is still built with no
                // shares.
                if (keyShares.pgxxk == 0)
                {
                    this.xhboo.dzmko(Rebex.LogLevel.Debug, "TLS", "No key shares generated.");
                }
                else if (this.xhboo.Level <= Rebex.LogLevel.Debug)
                {
                    // The lambda defers formatting the dwwza values through lokxk.dmkjw until the
                    // logger needs them, and the Level check skips it entirely above Debug.
                    tjnvt.mvetl(this.xhboo, Rebex.LogLevel.Debug, "TLS", () => licmh.cubxy("Key shares generated ({0}).", new object[]
                    {
                        string.Join(", ", System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<lbqgu, string>(keyShares, share => lokxk.dmkjw(share.dwwza))))
                    }));
                }
            }
            // These five extensions are always present and in this order; conditional ones are
            // appended after them.
            System.Collections.Generic.List<vdxbb> extensions = new System.Collections.Generic.List<vdxbb>
            {
                new ynfek(extensionsParameter.jvqhj),
                new pjvwk(dpiuv.GetProtocolVersions(extensionsParameter), (wiesh)1),
                new xcyjm(extensionsParameter.actvf),
                new lzigc(hvxvq.kokob, extensionsParameter.vvdgo),
                new vkurk(keyShares)
            };
            // wldjl is added only when mluee is false and lommf reports mcunu.
            if (!extensionsParameter.mluee && extensionsParameter.lommf.mcunu)
            {
                extensions.Add(new wldjl(extensionsParameter.lommf));
            }
            if (extensionsParameter.dbdae)
            {
                extensions.Add(new jexme(null));
            }
            if (extensionsParameter.nuhjl)
            {
                extensions.Add(new rlhzq());
            }
            // When hpani holds a value, nbfjr.rvwkb may edit the list before the identity
            // extension is appended; otherwise nothing happens.
            extensionsParameter.hpani.mgrpv(parameters => nbfjr.rvwkb(parameters, extensions), () => { });
            // Lazy filter, evaluated again by Any, by ToArray and inside AddPreSharedKeys, so each
            // sees whatever jtlkg yields at that moment.
            System.Collections.Generic.IEnumerable<hfpoe> source = System.Linq.Enumerable.Where<hfpoe>(extensionsParameter.jtlkg, identity => identity.dsgyd);
            deqwe<ciipq> fhlfc = deqwe<ciipq>.pmvke;
            // With no dsgyd identities fhlfc stays empty; otherwise the extension is appended
            // after the hook ran, which makes it the last array entry.
            if (System.Linq.Enumerable.Any<hfpoe>(source))
            {
                hfpoe[] madws = System.Linq.Enumerable.ToArray<hfpoe>(source);
                ciipq ghtsn = vahqm.zkkvq(madws);
                extensions.Add(ghtsn);
                fhlfc = ghtsn;
            }
            // new byte[1] is a single zero byte; fhlfc is passed both inside the extension array
            // and as its own argument.
            usjzs hello = new usjzs((fwocq)771, random, hash, p0.ujmqg, new byte[1], extensions.ToArray(), fhlfc);
            // With hpani set, nbfjr.gkcco produces the message; otherwise the hello built above is
            // used unchanged.
            usjzs clientHello = extensionsParameter.hpani.odmne<usjzs>(parameters => nbfjr.gkcco(hello, parameters), () => hello);
            // Only a message with racqb set goes through binding; any other is returned as it is.
            if (!clientHello.racqb)
            {
                return clientHello;
            }
            return this.AddPreSharedKeys(clientHello, extensionsParameter, fhlfc, source);
        }

        private mmylx<usjzs> AddPreSharedKeys(usjzs clientHello, njuhw parameters, deqwe<ciipq> pskExtension, System.Collections.Generic.IEnumerable<hfpoe> identities)
        {
            dzieq<byte> sessionBytes = llfvn.wssff(clientHello);
            // The wssff bytes are stored in sfuvy before vahqm.qzalr runs, so the binding step
            // receives the message with them already set.
            clientHello.sfuvy = sessionBytes;
            ciipq offeredPsk = pskExtension.rfcmq();
            drfxw offeredKeys = offeredPsk.lxpvl;
            // The qdsai secrets come from the extension CreateClientHello appended, unwrapped
            // through rfcmq.
            dzieq<ibwxs> earlySecrets = offeredKeys.qdsai;
            mmylx<lwlcu> boundHello = vahqm.qzalr(clientHello, parameters, identities, earlySecrets, this.pskTicketService, this.pskBinderService);
            // The mapped result first hands djdff to kutyk.cmwvf and only then yields cpwoc as the
            // final message.
            return rlphg.dcwxw<lwlcu, usjzs>(boundHello, result =>
            {
                kutyk.cmwvf(result.djdff);
                return result.cpwoc;
            });
        }

        /// <summary>
        /// Returns tjqvr unchanged, but throws TlsException when fwocq.ynsxv is missing, which
        /// aborts CreateClientHello while the extension list is still being built.
        /// </summary>
        private static dzieq<fwocq> GetProtocolVersions(njuhw p0)
        {
            dzieq<fwocq> protocolVersions = p0.tjqvr;
            if (!protocolVersions.ymgpc(fwocq.ynsxv))
            {
                throw new Rebex.Net.TlsException("TLS 1.3 was not enabled.");
            }
            return protocolVersions;
        }
    }
}
