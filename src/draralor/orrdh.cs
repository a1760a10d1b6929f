/*
 * Deserializes a webej message whose body is one value read by kpspf and cast to nuitc. byfny
 * writes it back as one byte. The enum cast does no range check, so values outside nuitc's named
 * members pass through as they are.
 */
namespace draralor
{
    using System.Collections.Concurrent;
    using Rebex.Net;

    internal class orrdh : kskkv<webej>
    {
        public orrdh(ybzgn extensionMessagesRules, osncj bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        protected override webej txdbo(hywmj reader, eadmj header)
        {
            var upgradeKind = (nuitc)reader.kpspf();
            return new webej(header, upgradeKind);
        }
    }
}
