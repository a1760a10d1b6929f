/*
 * Maps the TLS enumerations used elsewhere in the program to Rebex library types, display strings
 * and validity checks. ozfhf builds a Rebex TlsCipher from a version, a group and a cipher suite,
 * using the private GetProtocol and GetKeyExchangeAlgorithm helpers. tyvdj turns a Rebex
 * certificate verdict into an alert description. The checking methods (tjwhw, aehhp, wooha and the
 * Check methods) throw qnxyk for values outside their listed sets, while nzpaw,
 * IsContentTypeDefined, IsPskModeDefined and dwvtt return a bool for the same kind of test. The
 * naming methods return fixed strings and fall back to a word such as Unknown or to hexadecimal
 * text from the ToHexString overloads; no state is shared, so calls may come in any order.
 */
namespace draralor
{
    internal static class lokxk
    {
        /// <summary>
        /// GetKeyExchangeAlgorithm returns this for the five groups that dmkjw names ffdhe2048
        /// through ffdhe8192; the value is a cast from a number rather than a named enum member.
        /// </summary>
        private const Rebex.Net.TlsKeyExchangeAlgorithm FiniteFieldKeyExchange = (Rebex.Net.TlsKeyExchangeAlgorithm)8;

        /// <summary>
        /// Passes size 0, which takes the default case of the two-argument overload, so the result
        /// has at least four hex digits: 5 becomes 0x0005.
        /// </summary>
        private static string ToHexString(int value)
        {
            return ToHexString(value, 0);
        }

        /// <summary>
        /// Size counts bytes: 1 to 4 select two, four, six or eight uppercase hex digits, and any
        /// other size falls back to four. The widths are minimums, so a wider value keeps all its
        /// digits (70000 at size 2 gives 0x11170), and a negative int prints in two's complement
        /// (-1 gives 0xFFFFFFFF).
        /// </summary>
        private static string ToHexString(int value, int size)
        {
            switch (size)
            {
                case 1:
                    return licmh.cubxy("0x{0:X2}", value);
                case 2:
                    return licmh.cubxy("0x{0:X4}", value);
                case 3:
                    return licmh.cubxy("0x{0:X6}", value);
                case 4:
                    return licmh.cubxy("0x{0:X8}", value);
                default:
                    return licmh.cubxy("0x{0:X4}", value);
            }
        }

        /// <summary>
        /// Builds a Rebex TlsCipher that describes a suite. The switch picks the bulk algorithm,
        /// mode and key size, and GetProtocol and GetKeyExchangeAlgorithm translate the version and
        /// the group. An unmatched suite does not throw: it leaves the default algorithm and a key
        /// size of 0. CheckCipherSuite is the method here that rejects such values.
        /// </summary>
        public static Rebex.Net.TlsCipher ozfhf(fwocq version, hyeyu group, mnahm cipherSuite)
        {
            Rebex.Net.TlsBulkCipherAlgorithm algorithm;
            var mode = Rebex.Net.TlsBulkCipherMode.None;
            var keySize = 0;
            switch (cipherSuite)
            {
                // Key sizes are in bytes. The 16 here matches the 128-bit key that dlmoz gives for
                // this suite, and the 32 below matches its 256-bit key.
                case mnahm.fjxxm:
                    algorithm = Rebex.Net.TlsBulkCipherAlgorithm.AES;
                    mode = Rebex.Net.TlsBulkCipherMode.GCM;
                    keySize = 16;
                    break;
                case mnahm.ffocu:
                    algorithm = Rebex.Net.TlsBulkCipherAlgorithm.AES;
                    mode = Rebex.Net.TlsBulkCipherMode.GCM;
                    keySize = 32;
                    break;
                case mnahm.izmxl:
                    algorithm = Rebex.Net.TlsBulkCipherAlgorithm.Chacha20Poly1305;
                    mode = Rebex.Net.TlsBulkCipherMode.GCM;
                    keySize = 32;
                    break;
                // For this suite and the next, only the algorithm and key size are set, so mode
                // keeps its initial value of None.
                case mnahm.zrutw:
                    algorithm = Rebex.Net.TlsBulkCipherAlgorithm.AES;
                    keySize = 16;
                    break;
                case mnahm.gjznl:
                    algorithm = Rebex.Net.TlsBulkCipherAlgorithm.AES;
                    keySize = 16;
                    break;
                // An unknown suite gets the default algorithm and a key size of 0, and the method
                // still returns a cipher object.
                default:
                    algorithm = default(Rebex.Net.TlsBulkCipherAlgorithm);
                    keySize = 0;
                    break;
            }

            // Both helpers return None for unknown input instead of throwing, so an undefined
            // version or group reaches the constructor as None.
            var protocol = GetProtocol(version);
            var keyExchange = GetKeyExchangeAlgorithm(group);
            // keySize fills two argument positions. The MAC, the numeric zeros, the cipher suite
            // id, the signature hash and the final flag are the same on every call, so only
            // algorithm, mode, key size, protocol and key exchange depend on the input.
            return new Rebex.Net.TlsCipher(algorithm, Rebex.Net.TlsMacAlgorithm.None, mode, 0, keySize, keySize, 0, 0, 0, 0, protocol, keyExchange, Rebex.Net.TlsCipherSuiteId.NULL, Rebex.Security.Certificates.SignatureHashAlgorithm.MD5, false);
        }

        private static Rebex.Net.TlsKeyExchangeAlgorithm GetKeyExchangeAlgorithm(hyeyu group)
        {
            // The five finite-field groups return the cast constant; any other value falls through
            // to the second switch.
            switch (group)
            {
                case hyeyu.dqone:
                case hyeyu.zvjce:
                case hyeyu.axpjo:
                case hyeyu.iugji:
                case hyeyu.vtxvz:
                    return FiniteFieldKeyExchange;
            }

            // This is a second switch, so a value the finite-field switch did not catch lands
            // here. The elliptic-curve groups map to ECDHE, an unknown group to None.
            switch (group)
            {
                case hyeyu.owcaa:
                case hyeyu.dhpqj:
                case hyeyu.lkeoh:
                case hyeyu.ceivw:
                case hyeyu.bhzne:
                    return Rebex.Net.TlsKeyExchangeAlgorithm.ECDHE;
                default:
                    return Rebex.Net.TlsKeyExchangeAlgorithm.None;
            }
        }

        /// <summary>
        /// Maps the four known versions to Rebex protocols; any other version gives
        /// TlsProtocol.None rather than an exception.
        /// </summary>
        private static Rebex.Net.TlsProtocol GetProtocol(fwocq version)
        {
            switch (version)
            {
                case fwocq.djduf:
                    return Rebex.Net.TlsProtocol.TLS10;
                case fwocq.ermic:
                    return Rebex.Net.TlsProtocol.TLS11;
                case fwocq.dhuti:
                    return Rebex.Net.TlsProtocol.TLS12;
                case fwocq.ynsxv:
                    return Rebex.Net.TlsProtocol.TLS13;
                default:
                    return Rebex.Net.TlsProtocol.None;
            }
        }

        /// <summary>
        /// Extension method that converts a Rebex certificate verdict into the alert description to
        /// report, choosing from the values that obhrc names.
        /// </summary>
        public static jlldc tyvdj(this Rebex.Net.TlsCertificateAcceptance acceptance)
        {
            switch (acceptance)
            {
                case Rebex.Net.TlsCertificateAcceptance.Bad:
                    return jlldc.xidrj;
                case Rebex.Net.TlsCertificateAcceptance.Unsupported:
                    return jlldc.svyje;
                case Rebex.Net.TlsCertificateAcceptance.Revoked:
                    return jlldc.wkctl;
                case Rebex.Net.TlsCertificateAcceptance.Expired:
                    return jlldc.vrfbf;
                case Rebex.Net.TlsCertificateAcceptance.UnknownAuthority:
                    return jlldc.zpere;
                case Rebex.Net.TlsCertificateAcceptance.Accept:
                    // Accept has no alert counterpart, so this case throws; callers may pass only
                    // a verdict that rejects the certificate.
                    throw new System.InvalidOperationException("Invalid use of method.");
                // Maps to svyje as Unsupported does, so the two verdicts cannot be told apart
                // after the mapping.
                case Rebex.Net.TlsCertificateAcceptance.UnsupportedSignatureAlgorithm:
                    return jlldc.svyje;
                // Any verdict not listed becomes pypji, which obhrc names CertificateUnknown.
                default:
                    return jlldc.pypji;
            }
        }

        /// <summary>
        /// Accepts only the ten groups named in the first switch of dmkjw. Any other value,
        /// including one that dmkjw names through its fbxws cast, throws qnxyk with the value in
        /// hexadecimal.
        /// </summary>
        public static void tjwhw(hyeyu group)
        {
            switch (group)
            {
                case hyeyu.dqone:
                case hyeyu.zvjce:
                case hyeyu.axpjo:
                case hyeyu.iugji:
                case hyeyu.vtxvz:
                case hyeyu.owcaa:
                case hyeyu.dhpqj:
                case hyeyu.lkeoh:
                case hyeyu.ceivw:
                case hyeyu.bhzne:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", group));
            }
        }

        /// <summary>
        /// Accepts the 27 descriptions that obhrc names; every value tyvdj can return is among
        /// them, so its results pass this check.
        /// </summary>
        public static void aehhp(jlldc description)
        {
            switch (description)
            {
                case jlldc.lnjbc:
                case jlldc.wzitz:
                case jlldc.qnklx:
                case jlldc.suglw:
                case jlldc.emxfj:
                case jlldc.xidrj:
                case jlldc.svyje:
                case jlldc.wkctl:
                case jlldc.vrfbf:
                case jlldc.pypji:
                case jlldc.nanjo:
                case jlldc.zpere:
                case jlldc.nwqkh:
                case jlldc.voagb:
                case jlldc.hrnza:
                case jlldc.nhwau:
                case jlldc.ztujv:
                case jlldc.rhpvf:
                case jlldc.hgkox:
                case jlldc.zautj:
                case jlldc.byjhb:
                case jlldc.wnoja:
                case jlldc.rsdxf:
                case jlldc.ubhpp:
                case jlldc.ozfau:
                case jlldc.bgyba:
                case jlldc.nmcrs:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", description));
            }
        }

        /// <summary>
        /// True only for xzgag; every other value, including undefined ones, gives false.
        /// </summary>
        internal static bool IsTargetValue(ueqvj value)
        {
            return value == ueqvj.xzgag;
        }

        /// <summary>
        /// Only the two levels that qycvn names Warning and Fatal pass; any other value throws
        /// qnxyk.
        /// </summary>
        public static void wooha(tdwbk level)
        {
            switch (level)
            {
                case tdwbk.esgvn:
                case tdwbk.odnjd:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", level));
            }
        }

        /// <summary>
        /// Throwing form of IsContentTypeDefined. Both rely on the same four-value switch, so
        /// changing that list changes both methods.
        /// </summary>
        public static void CheckContentType(wjbac contentType)
        {
            if (!IsContentTypeDefined(contentType))
            {
                throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", contentType));
            }
        }

        /// <summary>
        /// The four accepted types are those that crjol names; any other value gives false.
        /// </summary>
        public static bool IsContentTypeDefined(wjbac contentType)
        {
            switch (contentType)
            {
                case wjbac.qmlmg:
                case wjbac.feeei:
                case wjbac.kppcl:
                case wjbac.ucqsb:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false rather than throwing for values outside the 22 listed. bkkqu names 21 of
        /// them in its first switch; cmcqv has no case there and reaches that method's xfgef
        /// fallback.
        /// </summary>
        public static bool nzpaw(hvxvq extension)
        {
            switch (extension)
            {
                case hvxvq.fwdut:
                case hvxvq.xjnxm:
                case hvxvq.cnyjs:
                case hvxvq.dwfed:
                case hvxvq.qgalo:
                case hvxvq.oueed:
                case hvxvq.aocdu:
                case hvxvq.frzke:
                case hvxvq.xoudu:
                case hvxvq.hxknf:
                case hvxvq.hnkzn:
                case hvxvq.cmcqv:
                case hvxvq.utfij:
                case hvxvq.mnadf:
                case hvxvq.kokob:
                case hvxvq.svwpn:
                case hvxvq.tdrfv:
                case hvxvq.kdmfx:
                case hvxvq.uvtfj:
                case hvxvq.yrgtm:
                case hvxvq.somru:
                case hvxvq.rmpsb:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts the same 16 schemes that anqyz names; any other value throws qnxyk.
        /// </summary>
        public static void CheckSignatureScheme(allxv scheme)
        {
            switch (scheme)
            {
                case allxv.gtvll:
                case allxv.glfck:
                case allxv.zmimn:
                case allxv.addts:
                case allxv.vtwdq:
                case allxv.fgmad:
                case allxv.pvmkz:
                case allxv.uzhdf:
                case allxv.cjqrl:
                case allxv.adwsy:
                case allxv.jbtal:
                case allxv.uxumc:
                case allxv.bvusr:
                case allxv.rpnvu:
                case allxv.xsgnp:
                case allxv.nbxdr:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", scheme));
            }
        }

        /// <summary>
        /// Accepts 19 handshake types. lxprj names only 14 of them, so tlspl, plyrc, twhue, rihhd
        /// and oxofz pass this check yet are shown there as Unknown.
        /// </summary>
        public static void CheckHandshakeType(wiesh handshakeType)
        {
            switch (handshakeType)
            {
                case wiesh.eprpw:
                case wiesh.jcxyg:
                case wiesh.ngkor:
                case wiesh.evklq:
                case wiesh.xmasa:
                case wiesh.cfhun:
                case wiesh.ggjzr:
                case wiesh.fpklu:
                case wiesh.ndpty:
                case wiesh.vkwzm:
                case wiesh.soypu:
                case wiesh.evckz:
                case wiesh.hxlwm:
                case wiesh.tlspl:
                case wiesh.plyrc:
                case wiesh.twhue:
                case wiesh.rihhd:
                case wiesh.kriut:
                case wiesh.oxofz:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", handshakeType));
            }
        }

        /// <summary>
        /// Accepts only the two requests that tqfac names.
        /// </summary>
        internal static void CheckKeyUpdateRequest(nuitc request)
        {
            switch (request)
            {
                case nuitc.ytrrz:
                case nuitc.vgekc:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", request));
            }
        }

        /// <summary>
        /// Covers the same five suites that ozfhf, ptdpc and dlmoz handle. An unlisted suite throws
        /// here, whereas ozfhf would still build a cipher with a key size of 0.
        /// </summary>
        internal static void CheckCipherSuite(mnahm cipherSuite)
        {
            switch (cipherSuite)
            {
                case mnahm.fjxxm:
                case mnahm.ffocu:
                case mnahm.izmxl:
                case mnahm.zrutw:
                case mnahm.gjznl:
                    break;
                default:
                    throw new qnxyk(licmh.cubxy("The value is not defined (0x{0:X}).", cipherSuite));
            }
        }

        /// <summary>
        /// mglyx is a defined member and maps to the text Invalid; only a value outside the four
        /// members gives Unknown.
        /// </summary>
        internal static string wtkst(ciaux direction)
        {
            switch (direction)
            {
                case ciaux.mglyx:
                    return "Invalid";
                case ciaux.uhhjb:
                    return "Receive";
                case ciaux.grlvk:
                    return "Send";
                case ciaux.pgxnk:
                    return "Other";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Text for the two key-update request values; any other value gives Unknown.
        /// </summary>
        internal static string tqfac(nuitc request)
        {
            switch (request)
            {
                case nuitc.ytrrz:
                    return "UpdateNoRequested";
                case nuitc.vgekc:
                    return "UpdateRequested";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Name lookup for handshake types; a type without a case here, including some that
        /// CheckHandshakeType accepts, gives Unknown.
        /// </summary>
        internal static string lxprj(wiesh handshakeType)
        {
            switch (handshakeType)
            {
                case wiesh.eprpw:
                    return "ClientHello";
                case wiesh.jcxyg:
                    return "ServerHello";
                case wiesh.ngkor:
                    return "NewSessionTicket";
                case wiesh.evklq:
                    return "EndOfEarlyData";
                case wiesh.xmasa:
                    return "EncryptedExtensions";
                case wiesh.cfhun:
                    return "Certificate";
                case wiesh.ggjzr:
                    return "CertificateRequest";
                case wiesh.fpklu:
                    return "CertificateVerify";
                case wiesh.ndpty:
                    return "Finished";
                case wiesh.vkwzm:
                    return "KeyUpdate";
                case wiesh.soypu:
                    return "PseudoClientStartHandshake";
                case wiesh.evckz:
                    return "PseudoClientDisconnect";
                case wiesh.hxlwm:
                    return "PseudoEmpty";
                case wiesh.kriut:
                    return "MessageHash";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Text for the two compression values; anything else gives Unknown.
        /// </summary>
        internal static string tqdcp(ntuno compression)
        {
            switch (compression)
            {
                case ntuno.wnvhk:
                    return "null";
                case ntuno.kifwu:
                    return "deflate";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// The first switch names the ten groups that tjwhw accepts, curve groups first, then the
        /// finite-field groups.
        /// </summary>
        public static string dmkjw(hyeyu group)
        {
            switch (group)
            {
                case hyeyu.owcaa:
                    return "secp256r1";
                case hyeyu.dhpqj:
                    return "secp384r1";
                case hyeyu.lkeoh:
                    return "secp521r1";
                case hyeyu.ceivw:
                    return "x25519";
                case hyeyu.bhzne:
                    return "x448";
                case hyeyu.dqone:
                    return "ffdhe2048";
                case hyeyu.zvjce:
                    return "ffdhe3072";
                case hyeyu.axpjo:
                    return "ffdhe4096";
                case hyeyu.iugji:
                    return "ffdhe6144";
                case hyeyu.vtxvz:
                    return "ffdhe8192";
            }

            // The cast reads the same number as an fbxws member, which gives brainpool names to
            // groups outside the named hyeyu members. A value that matches neither switch prints
            // as four hex digits, so an unmatched 42 gives 0x002A.
            switch ((fbxws)group)
            {
                case fbxws.dqxtc:
                    return "brainpoolp256r1";
                case fbxws.rqfhf:
                    return "brainpoolp384r1";
                case fbxws.qghug:
                    return "brainpoolp512r1";
                default:
                    return ToHexString((ushort)group, 2);
            }
        }

        /// <summary>
        /// Returns the suite name for the five suites that CheckCipherSuite accepts; any other
        /// suite prints as four hex digits.
        /// </summary>
        public static string ptdpc(mnahm cipherSuite)
        {
            switch (cipherSuite)
            {
                case mnahm.fjxxm:
                    return "TLS_AES_128_GCM_SHA256";
                case mnahm.ffocu:
                    return "TLS_AES_256_GCM_SHA384";
                case mnahm.izmxl:
                    return "TLS_CHACHA20_POLY1305_SHA256";
                case mnahm.zrutw:
                    return "TLS_AES_128_CCM_SHA256";
                case mnahm.gjznl:
                    return "TLS_AES_128_CCM_8_SHA256";
                default:
                    return ToHexString((ushort)cipherSuite, 2);
            }
        }

        /// <summary>
        /// Longer description for the same five suites; an unmatched suite gives Unknown rather
        /// than hexadecimal text.
        /// </summary>
        internal static string dlmoz(mnahm cipherSuite)
        {
            switch (cipherSuite)
            {
                case mnahm.fjxxm:
                    return "AES with 128-bit key in GCM mode, SHA-256";
                case mnahm.ffocu:
                    return "AES with 256-bit key in GCM mode, SHA-384";
                case mnahm.izmxl:
                    return "ChaCha20-Poly1305, SHA-256";
                case mnahm.zrutw:
                    return "AES with 128-bit key in CCM mode, SHA-256";
                case mnahm.gjznl:
                    return "AES with 128-bit key in CCM-8 mode, SHA-256";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Underscored form of the version name. An unmatched version goes through the one-argument
        /// ToHexString, which also pads to four digits.
        /// </summary>
        public static string lsfsl(fwocq version)
        {
            switch (version)
            {
                case fwocq.djduf:
                    return "TLS_1.0";
                case fwocq.ermic:
                    return "TLS_1.1";
                case fwocq.dhuti:
                    return "TLS_1.2";
                case fwocq.ynsxv:
                    return "TLS_1.3";
                default:
                    return ToHexString((ushort)version);
            }
        }

        /// <summary>
        /// Display form with a space. An unmatched version keeps the TLS prefix, so a value of 1
        /// would give TLS 0x0001.
        /// </summary>
        internal static string upkdr(fwocq version)
        {
            switch (version)
            {
                case fwocq.djduf:
                    return "TLS 1.0";
                case fwocq.ermic:
                    return "TLS 1.1";
                case fwocq.dhuti:
                    return "TLS 1.2";
                case fwocq.ynsxv:
                    return "TLS 1.3";
                default:
                    return licmh.cubxy("TLS {0}", ToHexString((ushort)version));
            }
        }

        /// <summary>
        /// The byte cast keeps the low eight bits, but the one-argument overload still pads to four
        /// digits, so an unmatched mode 3 would print as 0x0003.
        /// </summary>
        public static string GetPskModeId(uuxsf mode)
        {
            switch (mode)
            {
                case uuxsf.ceudq:
                    return "psk_ke";
                case uuxsf.txlhj:
                    return "psk_dhe_ke";
                default:
                    return ToHexString((byte)mode);
            }
        }

        /// <summary>
        /// Display text for the same two modes; an unmatched mode gives Unknown followed by the
        /// same four-digit hex text.
        /// </summary>
        internal static string ohmnh(uuxsf mode)
        {
            switch (mode)
            {
                case uuxsf.ceudq:
                    return "PSK-only";
                case uuxsf.txlhj:
                    return "PSK with (EC)DHE";
                default:
                    return licmh.cubxy("Unknown {0}", ToHexString((byte)mode));
            }
        }

        /// <summary>
        /// Text for the three certificate types; anything else gives Unknown.
        /// </summary>
        internal static string kiavd(exmrs certificateType)
        {
            switch (certificateType)
            {
                case exmrs.zarvh:
                    return "X509";
                case exmrs.ivcvh:
                    return "OpenPGP";
                case exmrs.faqqw:
                    return "RawPublicKey";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Lower-case scheme names for the 16 schemes that CheckSignatureScheme accepts; any other
        /// scheme prints as four hex digits.
        /// </summary>
        public static string anqyz(allxv scheme)
        {
            switch (scheme)
            {
                case allxv.gtvll:
                    return "rsa_pss_rsae_sha256";
                case allxv.glfck:
                    return "rsa_pss_rsae_sha384";
                case allxv.zmimn:
                    return "rsa_pss_rsae_sha512";
                case allxv.addts:
                    return "rsa_pkcs1_sha384";
                case allxv.vtwdq:
                    return "ed25519";
                case allxv.fgmad:
                    return "ed448";
                case allxv.pvmkz:
                    return "rsa_pss_pss_sha256";
                case allxv.uzhdf:
                    return "rsa_pkcs1_sha512";
                case allxv.cjqrl:
                    return "rsa_pss_pss_sha384";
                case allxv.adwsy:
                    return "rsa_pss_pss_sha512";
                case allxv.jbtal:
                    return "ecdsa_secp384r1_sha384";
                case allxv.uxumc:
                    return "ecdsa_secp521r1_sha512";
                case allxv.bvusr:
                    return "rsa_pkcs1_sha1";
                case allxv.rpnvu:
                    return "rsa_pkcs1_sha256";
                case allxv.xsgnp:
                    return "ecdsa_sha1";
                case allxv.nbxdr:
                    return "ecdsa_secp256r1_sha256";
                default:
                    return ToHexString((ushort)scheme, 2);
            }
        }

        /// <summary>
        /// Size 4 gives eight hex digits, so an unmatched value of 2 would print 0x00000002.
        /// </summary>
        public static string GetChainModeName(gbdld chainMode)
        {
            switch (chainMode)
            {
                case gbdld.fjajx:
                    return "WithoutRoot";
                case gbdld.juybv:
                    return "LeafOnly";
                case gbdld.ytagk:
                    return "CurrentChain";
                case gbdld.dipan:
                    return "WithRoot";
                default:
                    return ToHexString((int)chainMode, 4);
            }
        }

        /// <summary>
        /// The first switch names 21 of the extensions that nzpaw accepts. Unmatched values then go
        /// through the xfgef cast for two more names, and anything left prints as four hex digits.
        /// </summary>
        internal static string bkkqu(hvxvq extension)
        {
            switch (extension)
            {
                case hvxvq.fwdut:
                    return "ServerName";
                case hvxvq.xjnxm:
                    return "MaxFragmentLength";
                case hvxvq.hnkzn:
                    return "StatusRequest";
                case hvxvq.utfij:
                    return "SupportedGroups";
                case hvxvq.kokob:
                    return "SignatureAlgorithms";
                case hvxvq.svwpn:
                    return "UseSrtp";
                case hvxvq.tdrfv:
                    return "Heartbeat";
                case hvxvq.kdmfx:
                    return "ApplicationLayerProtocolNegotiation";
                case hvxvq.uvtfj:
                    return "SignedCertificateTimestamp";
                case hvxvq.yrgtm:
                    return "ClientCertificateType";
                case hvxvq.somru:
                    return "ServerCertificateType";
                case hvxvq.rmpsb:
                    return "Padding";
                case hvxvq.mnadf:
                    return "KeyShare";
                case hvxvq.cnyjs:
                    return "PreSharedKey";
                case hvxvq.dwfed:
                    return "EarlyData";
                case hvxvq.qgalo:
                    return "SupportedVersions";
                case hvxvq.oueed:
                    return "Cookie";
                case hvxvq.aocdu:
                    return "PskKeyExchangeModes";
                case hvxvq.frzke:
                    return "CertificateAuthorities";
                case hvxvq.xoudu:
                    return "OidFilters";
                case hvxvq.hxknf:
                    return "PostHandshakeAuth";
            }

            switch ((xfgef)extension)
            {
                case xfgef.pupzx:
                    return "ECPointFormats";
                case xfgef.nkpsj:
                    return "RenegotiationInfo";
                default:
                    return ToHexString((ushort)extension, 2);
            }
        }

        /// <summary>
        /// The byte cast keeps only the low eight bits before formatting, so an unmatched value of
        /// 300 would print Unknown 0x2C.
        /// </summary>
        internal static string obhrc(jlldc description)
        {
            switch (description)
            {
                case jlldc.lnjbc:
                    return "CloseNotify";
                case jlldc.wzitz:
                    return "UnexpectedMessage";
                case jlldc.qnklx:
                    return "BadRecordMac";
                case jlldc.suglw:
                    return "RecordOverflow";
                case jlldc.emxfj:
                    return "HandshakeFailure";
                case jlldc.xidrj:
                    return "BadCertificate";
                case jlldc.svyje:
                    return "UnsupportedCertificate";
                case jlldc.wkctl:
                    return "CertificateRevoked";
                case jlldc.vrfbf:
                    return "CertificateExpired";
                case jlldc.pypji:
                    return "CertificateUnknown";
                case jlldc.nanjo:
                    return "IllegalParameter";
                case jlldc.zpere:
                    return "UnknownCa";
                case jlldc.nwqkh:
                    return "AccessDenied";
                case jlldc.voagb:
                    return "DecodeError";
                case jlldc.hrnza:
                    return "DecryptError";
                case jlldc.nhwau:
                    return "ProtocolVersion";
                case jlldc.ztujv:
                    return "InsufficientSecurity";
                case jlldc.rhpvf:
                    return "InternalError";
                case jlldc.zautj:
                    return "UserCanceled";
                case jlldc.byjhb:
                    return "MissingExtension";
                case jlldc.wnoja:
                    return "UnsupportedExtension";
                case jlldc.rsdxf:
                    return "UnrecognizedName";
                case jlldc.ubhpp:
                    return "BadCertificateStatusResponse";
                case jlldc.ozfau:
                    return "UnknownPskIdentity";
                case jlldc.bgyba:
                    return "CertificateRequired";
                case jlldc.nmcrs:
                    return "NoApplicationProtocol";
                case jlldc.hgkox:
                    return "InappropriateFallback";
                default:
                    return licmh.cubxy("Unknown {0}", ToHexString((byte)description, 1));
            }
        }

        /// <summary>
        /// Names the two levels that wooha accepts; anything else gives Unknown.
        /// </summary>
        internal static string qycvn(tdwbk level)
        {
            switch (level)
            {
                case tdwbk.esgvn:
                    return "Warning";
                case tdwbk.odnjd:
                    return "Fatal";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Names the two sides; any other value gives Unknown.
        /// </summary>
        internal static string vzyhp(oumzd side)
        {
            switch (side)
            {
                case oumzd.csinz:
                    return "Local";
                case oumzd.pomin:
                    return "Remote";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Extension method naming the four content types that IsContentTypeDefined accepts;
        /// anything else gives Unknown.
        /// </summary>
        internal static string crjol(this wjbac contentType)
        {
            switch (contentType)
            {
                case wjbac.qmlmg:
                    return "ChangeCipherSpec";
                case wjbac.feeei:
                    return "Alert";
                case wjbac.kppcl:
                    return "Handshake";
                case wjbac.ucqsb:
                    return "ApplicationData";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Describes the key exchange for a group. A null group means none took place and gives the
        /// closing No key exchange text.
        /// </summary>
        internal static string gymds(hyeyu? group)
        {
            // The dqone fallback is never used by the switch, because the switch runs only when
            // group has a value; it only gives value a non-nullable type.
            var value = group ?? hyeyu.dqone;
            if (group != null)
            {
                switch (value)
                {
                    case hyeyu.owcaa:
                        return "ECDH with secp256r1";
                    case hyeyu.dhpqj:
                        return "ECDH with secp384r1";
                    case hyeyu.lkeoh:
                        return "ECDH with secp521r1";
                    case hyeyu.ceivw:
                        return "ECDH with X25519";
                    case hyeyu.bhzne:
                        return "ECDH with X448";
                    case hyeyu.dqone:
                        return "Diffie-Hellman with 2048-bit prime";
                    case hyeyu.zvjce:
                        return "Diffie-Hellman with 3072-bit prime";
                    case hyeyu.axpjo:
                        return "Diffie-Hellman with 4096-bit prime";
                    case hyeyu.iugji:
                        return "Diffie-Hellman with 6144-bit prime";
                    case hyeyu.vtxvz:
                        return "Diffie-Hellman with 8192-bit prime";
                    default:
                        // group.Value and value hold the same number here; an unmatched group
                        // prints as Unknown with four hex digits.
                        return licmh.cubxy("Unknown {0}", ToHexString((ushort)group.Value, 2));
                }
            }

            return "No key exchange";
        }

        /// <summary>
        /// Bool test for the two modes that GetPskModeId and ohmnh name.
        /// </summary>
        public static bool IsPskModeDefined(uuxsf mode)
        {
            switch (mode)
            {
                case uuxsf.ceudq:
                case uuxsf.txlhj:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for the four versions that lsfsl and upkdr name.
        /// </summary>
        public static bool dwvtt(fwocq version)
        {
            switch (version)
            {
                case fwocq.djduf:
                case fwocq.ermic:
                case fwocq.dhuti:
                case fwocq.ynsxv:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Upper-case names for two more enumerations, with the same hexadecimal fallback as the
        /// outer naming methods.
        /// </summary>
        public static class ConstantNames
        {
            public static string GetSignatureName(betkn signature)
            {
                switch (signature)
                {
                    case betkn.ahvse:
                        return "RSA_PKCS1_SHA256";
                    case betkn.kogqw:
                        return "RSA_PKCS1_SHA384";
                    case betkn.msylh:
                        return "RSA_PKCS1_SHA512";
                    case betkn.qhpvg:
                        return "ECDSA_SECP256R1_SHA256";
                    case betkn.jqngg:
                        return "ECDSA_SECP384R1_SHA384";
                    case betkn.onosc:
                        return "ECDSA_SECP521R1_SHA512";
                    case betkn.lalep:
                        return "RSA_PSS_RSAE_SHA256";
                    case betkn.shjnx:
                        return "RSA_PSS_RSAE_SHA384";
                    case betkn.qoaks:
                        return "RSA_PSS_RSAE_SHA512";
                    case betkn.iclyb:
                        return "RSA_PSS_PSS_SHA256";
                    case betkn.fnmmz:
                        return "RSA_PSS_PSS_SHA384";
                    case betkn.jnhtx:
                        return "RSA_PSS_PSS_SHA512";
                    case betkn.sabge:
                        return "ED25519";
                    case betkn.mttvh:
                        return "RSA_PKCS1_SHA1";
                    case betkn.updnx:
                        return "ECDSA_SHA1";
                    case betkn.obwco:
                        return "None";
                    default:
                        // The int overload gives at least four digits, so an unmatched 7 prints
                        // 0x0007.
                        return ToHexString((int)signature);
                }
            }

            /// <summary>
            /// Maps the five finite-field and four curve key exchanges, plus obwco as None; any
            /// other value uses the same four-digit fallback as GetSignatureName.
            /// </summary>
            public static string GetKeyExchangeName(umqmw keyExchange)
            {
                switch (keyExchange)
                {
                    case umqmw.vsakk:
                        return "DHE_2048";
                    case umqmw.pfdsk:
                        return "DHE_3072";
                    case umqmw.ghkgi:
                        return "DHE_4096";
                    case umqmw.ofkhn:
                        return "DHE_6144";
                    case umqmw.saolt:
                        return "DHE_8192";
                    case umqmw.okluz:
                        return "ECDHE_SECP256R1";
                    case umqmw.kwdno:
                        return "ECDHE_SECP384R1";
                    case umqmw.sujad:
                        return "ECDHE_SECP521R1";
                    case umqmw.fjkaf:
                        return "ECDHE_X25519";
                    case umqmw.obwco:
                        return "None";
                    default:
                        return ToHexString((int)keyExchange);
                }
            }
        }
    }
}
