/*
 * Extension helpers that derive TLS handshake offers from TlsParameters. Named groups and
 * signature schemes each start from a fixed default list built in the static constructor. That
 * list is filtered by a flag check against the enabled set and then by per-item availability
 * tests. The items that remain keep the default list's order, and an empty result aborts with a
 * fatal handshake-failure TlsException. Protocol versions come from the same jyvig mask that thhet
 * tests, listed newest first.
 */
using System;
using System.Collections.Generic;

namespace draralor
{
    internal static class ulfpn
    {
        /// <summary>
        /// Holds the named groups in offer order. bhzne has no case in GetCurveFlag, so it passes
        /// the flag test only when the xkidb flag is enabled.
        /// </summary>
        private static readonly hyeyu[] defaultNamedGroups;

        /// <summary>
        /// Holds the signature schemes in offer order. fgmad has no case in GetSignatureFlag, so it
        /// depends on the xyvsi flag.
        /// </summary>
        private static readonly allxv[] defaultSignatureSchemes;

        public static bool thhet(this Rebex.Net.TlsParameters parameters,
                                 Rebex.Net.TlsVersion version)
        {
            // Returns true when any bit of version is set in jyvig. With a combined mask such as
            // TLS12 | TLS13, one matching version is enough.
            return ((parameters.jyvig() & version) != 0);
        }

        private static umqmw GetCurveFlag(hyeyu group)
        {
            switch (group)
            {
                case hyeyu.owcaa: return umqmw.okluz;
                case hyeyu.dhpqj: return umqmw.kwdno;
                case hyeyu.lkeoh: return umqmw.sujad;
                case hyeyu.ceivw: return umqmw.fjkaf;
                case hyeyu.dqone: return umqmw.zpztb;
                case hyeyu.zvjce: return umqmw.qapjb;
                case hyeyu.axpjo: return umqmw.jilzs;
                case hyeyu.iugji: return umqmw.ualml;
                case hyeyu.vtxvz: return umqmw.saolt;
                // Every group without its own case maps to xkidb, so that single flag governs all
                // of them.
                default: return umqmw.xkidb;
            }
        }

        private static betkn GetSignatureFlag(allxv scheme)
        {
            switch (scheme)
            {
                case allxv.nbxdr: return betkn.arljg;
                case allxv.jbtal: return betkn.jqngg;
                case allxv.uxumc: return betkn.onosc;
                case allxv.gtvll: return betkn.lalep;
                case allxv.glfck: return betkn.shjnx;
                case allxv.zmimn: return betkn.qoaks;
                case allxv.pvmkz: return betkn.iclyb;
                case allxv.cjqrl: return betkn.fnmmz;
                case allxv.adwsy: return betkn.jnhtx;
                case allxv.rpnvu: return betkn.zanzm;
                case allxv.vtwdq: return betkn.sabge;
                case allxv.addts: return betkn.goujq;
                case allxv.uzhdf: return betkn.nexkz;
                case allxv.xsgnp: return betkn.updnx;
                case allxv.bvusr: return betkn.mttvh;
                // Every scheme without its own case maps to xyvsi, so that single flag governs all
                // of them.
                default: return betkn.xyvsi;
            }
        }

        public static hyeyu[] mnvrv(this Rebex.Net.TlsParameters parameters)
        {
            // Each of the four usable flags asks fyfrs whether its curve can be used for TLS 1.3.
            // These flags gate the four matching groups in IsUsable and also choose the error
            // text.
            var sb = new CurveFilter
            {
                enabledCurves = parameters.xkxmh,
				firstCurveUsable = parameters.fyfrs(fbxws.vljue, Rebex.Net.TlsProtocol.TLS13),
				secondCurveUsable = parameters.fyfrs(fbxws.tgoke, Rebex.Net.TlsProtocol.TLS13),
				thirdCurveUsable = parameters.fyfrs(fbxws.mnxop, Rebex.Net.TlsProtocol.TLS13),
				fourthCurveUsable = parameters.fyfrs(fbxws.vyngf, Rebex.Net.TlsProtocol.TLS13)
            };

            // When mruul.ybjgj is false, the five lowest bits of the enabled mask are cleared, so
            // any group whose flag lies in bits 0 to 4 is filtered out whatever the settings say.
            // For example, a mask of 0x3F becomes 0x20.
            if (!mruul.ybjgj)
            {
                sb.enabledCurves &= (umqmw)(~0x1FL);
            }

            // If none of the four curves is usable, the failure is blamed on platform support;
            // otherwise it is blamed on the configured set having removed everything. The text is
            // built even when filtering succeeds, but it is only used on failure.
            var text = ((sb.firstCurveUsable || sb.secondCurveUsable || sb.thirdCurveUsable || sb.fourthCurveUsable)
                            ? "All usable elliptic curves have been disabled."
                            : "TLS 1.3 requires elliptic curve cryptography, which needs a plugin on this platform. See https://www.rebex.net/kb/elliptic-curve-plugins/ for more information.");
            return FilterOrFail<hyeyu>(
                                defaultNamedGroups,
                                sb.IsUsable,
                                text);
        }

        public static allxv[] naiee(this Rebex.Net.TlsParameters parameters)
        {
            var sb = new SignatureFilter { enabledSignatures = parameters.qqhjk, parameters = parameters };
            return FilterOrFail<allxv>(
                                defaultSignatureSchemes,
                                sb.IsUsable,
                                "All usable signature algorithms have been disabled.");
        }

        private static TPrivate[] FilterOrFail<TPrivate>(
            TPrivate[] items, Func<TPrivate, bool> isUsable, string message)
        {
            // Items keep their order: defaults [A, B, C] with B rejected give [A, C].
            var list = new List<TPrivate>();
            foreach (TPrivate val in items)
                if (isUsable(val))
                {
                    list.Add(val);
                }

            // An empty result ends the handshake with a fatal HandshakeFailure that carries
            // message and no inner exception.
            if (list.Count != 0) return list.ToArray();
            throw new Rebex.Net.TlsException(
                cdlnx.Fatal, qgcxo.HandshakeFailure, message, (Exception)null);
        }

        public static fwocq[] lcanc(this Rebex.Net.TlsParameters parameters)
        {
            // Versions are added newest first. An empty mask yields an empty array rather than an
            // exception.
            var versions = parameters.jyvig();
            var list = new List<fwocq>();
            if ((versions & Rebex.Net.TlsVersion.TLS13) != 0) list.Add(fwocq.TLS13);
            if ((versions & Rebex.Net.TlsVersion.TLS12) != 0) list.Add(fwocq.TLS12);
            if ((versions & Rebex.Net.TlsVersion.TLS11) != 0) list.Add(fwocq.TLS11);
            if ((versions & Rebex.Net.TlsVersion.TLS10) != 0) list.Add(fwocq.TLS10);

            return list.ToArray();
        }

        static ulfpn()
        {
            var array = new[]
                            {
                                hyeyu.owcaa, hyeyu.dhpqj, hyeyu.lkeoh, hyeyu.ceivw, hyeyu.bhzne,
								hyeyu.dqone, hyeyu.zvjce, hyeyu.axpjo, hyeyu.iugji, hyeyu.vtxvz
                            };
            defaultNamedGroups = array;
            var array2 = new[]
                             {
                                 allxv.nbxdr, allxv.jbtal, allxv.uxumc, allxv.gtvll,
								 allxv.glfck, allxv.zmimn, allxv.pvmkz, allxv.cjqrl,
								 allxv.adwsy, allxv.vtwdq, allxv.fgmad, allxv.rpnvu,
								 allxv.addts, allxv.uzhdf, allxv.xsgnp, allxv.bvusr
                             };
            defaultSignatureSchemes = array2;
        }

        private sealed class CurveFilter
        {
			internal bool IsUsable(
			hyeyu group)
{
				// A group must first have its flag in enabledCurves. Only then are the four
				// per-curve availability flags consulted, and every other group is accepted.
				if ((GetCurveFlag(group) & enabledCurves) == 0)
				{
					return false;
				}
				switch (group)
				{
					case hyeyu.owcaa:
						return firstCurveUsable;
					case hyeyu.dhpqj:
						return secondCurveUsable;
					case hyeyu.lkeoh:
						return thirdCurveUsable;
					case hyeyu.ceivw:
						return fourthCurveUsable;
					default:
						return true;
				}
			}

            public umqmw enabledCurves;

            public bool firstCurveUsable;

            public bool secondCurveUsable;

            public bool thirdCurveUsable;

            public bool fourthCurveUsable;
        }

        private sealed class SignatureFilter
        {
            internal bool IsUsable(
                allxv scheme)
            {
                if ((GetSignatureFlag(scheme) & enabledSignatures) == 0)
                {
                    return false;
                }

                // The ECDSA and EdDSA schemes listed here also need hwrbp to accept the algorithm
                // with the given OID. pvmkz, cjqrl and adwsy are refused even when their flag is
                // enabled, and every other scheme passes on its flag alone.
                switch (scheme)
                {
                    case allxv.nbxdr:
                        return parameters.hwrbp(
                                           Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa,
                                           "1.2.840.10045.3.1.7");
                    case allxv.jbtal: return parameters.hwrbp(
                                                         Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa,
                                                         "1.3.132.0.34");
                    case allxv.uxumc: return parameters.hwrbp(
                                                         Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa,
                                                         "1.3.132.0.35");
                    case allxv.vtwdq: return parameters.hwrbp(
                        Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112");
                    case allxv.pvmkz:
                    case allxv.cjqrl:
                    case allxv.adwsy:
                        return false;
                    default: return true;
                }
            }

            public betkn enabledSignatures;

            /// <summary>
            /// The parameters are kept so that hwrbp can be asked separately for each scheme while
            /// filtering.
            /// </summary>
            public Rebex.Net.TlsParameters parameters;
        }
    }
}
