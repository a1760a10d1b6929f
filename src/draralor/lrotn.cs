/*
 * Holds shared constants for a TLS 1.3 handshake: error messages, key-schedule label texts, two
 * downgrade markers and the SHA-256 of "HelloRetryRequest". The static constructor builds every
 * byte array and every ogvxn label once, before the class is first used. The read-only properties
 * hand out those shared instances.
 */
namespace draralor {
    using System.Text;
    using Rebex;
    using Rebex.Net;
    using Rebex.Security.Cryptography;
    using Rebex.Utils;

    internal static class lrotn {
        public const string xvmyn = "Invalid (uninitialized) extension.";
        public const string dkpek = "Handshake messages MUST NOT span key changes.";
        public const int mdivd = 32;
        public const int dvwzf = 32;

        public const byte nsnly = 0, emyit = 0, uvnav = 1;

        public const string motqv = "HelloRetryRequest";
        // computed pseudo-hash
        public static readonly byte[] rapim;

        // labels
        public const string ogojy = "tls13 ";
        /// <summary>
        /// Short label texts. Each is joined to the "tls13 " prefix in the static constructor to
        /// form the full label.
        /// </summary>
        public const string iztlb = "c e traffic", yvwyi = "c hs traffic", eiazi = "s hs traffic", rmglp = "c ap traffic", qpizr = "s ap traffic", pbgdr = "traffic upd", geemq = "derived";
        public const string ftnhu = "key", zypsr = "iv", enuhe = "finished";
        public const string czdti = "res binder", srtul = "res master", xpthb = "resumption";

        /// <summary>
        /// Eight-byte markers: the ASCII letters DOWNGRD followed by a final byte of 1 for aeoid
        /// and 0 for xyzqq.
        /// </summary>
        public static readonly byte[] aeoid, xyzqq;
        /// <summary>
        /// Backing fields for the full labels. They are assigned only in the static constructor and
        /// exposed through the properties below.
        /// </summary>
        [ReadOnlyField]
        private static ogvxn clientEarlyTrafficLabel, clientHandshakeTrafficLabel, serverHandshakeTrafficLabel, clientAppTrafficLabel, serverAppTrafficLabel, trafficUpdateLabel, derivedLabel, keyLabel, ivLabel, finishedLabel, resumptionBinderLabel, resumptionMasterLabel, resumptionLabel;
        public static ogvxn gmdai => clientEarlyTrafficLabel;
        public static ogvxn hruhf => clientHandshakeTrafficLabel;
        public static ogvxn jciia => serverHandshakeTrafficLabel;
        public static ogvxn fydsv => clientAppTrafficLabel;
        public static ogvxn dueol => serverAppTrafficLabel;
        public static ogvxn enzye => trafficUpdateLabel;
        public static ogvxn jmgwk => derivedLabel;
        public static ogvxn mbnnn => keyLabel;
        public static ogvxn lrrvs => ivLabel;
        public static ogvxn iasdz => finishedLabel;
        public static ogvxn zwttk => resumptionBinderLabel;
        public static ogvxn liooe => resumptionMasterLabel;
        public static ogvxn trvdv => resumptionLabel;

        static lrotn() {
            aeoid = new byte[] { (byte)('D'), (byte)('O'), (byte)('W'), (byte)('N'), (byte)('G'), (byte)('R'), (byte)('D'), (byte)(1) };
            xyzqq = new byte[] { (byte)('D'), (byte)('O'), (byte)('W'), (byte)('N'), (byte)('G'), (byte)('R'), (byte)('D'), (byte)(0) };
            // SHA-256 over the ASCII bytes of motqv gives a fixed 32-byte digest that all callers
            // share through rapim.
            rapim = HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA256, Encoding.ASCII.GetBytes(motqv));
            // The prefix is written here as a literal rather than through ogojy. Both hold the
            // same text, so changing one without the other would make the labels disagree with
            // ogojy.
            clientEarlyTrafficLabel = new ogvxn("tls13 " + iztlb);
            clientHandshakeTrafficLabel = new ogvxn("tls13 " + yvwyi);
            serverHandshakeTrafficLabel = new ogvxn("tls13 " + eiazi);
            clientAppTrafficLabel = new ogvxn("tls13 " + rmglp);
            serverAppTrafficLabel = new ogvxn("tls13 " + qpizr);
            trafficUpdateLabel = new ogvxn("tls13 " + pbgdr);
            derivedLabel = new ogvxn("tls13 " + geemq);
            keyLabel = new ogvxn("tls13 " + ftnhu);
            ivLabel = new ogvxn("tls13 " + zypsr);
            finishedLabel = new ogvxn("tls13 " + enuhe);
            resumptionBinderLabel = new ogvxn("tls13 " + czdti);
            resumptionMasterLabel = new ogvxn("tls13 " + srtul);
            resumptionLabel = new ogvxn("tls13 " + xpthb);
        }
    }
}
