/*
 * Deserializes a ufjml message that has no body. Only the header is kept and nothing is read from
 * the reader, which is the form xaifj writes.
 */
namespace draralor
{
    using Rebex.Net;

    internal class qpzmi : kskkv<ufjml>
    {
        public qpzmi(ybzgn extensionMessagesRules, osncj bigEndiandReaderPool) : base(extensionMessagesRules, bigEndiandReaderPool)
        {
        }
        
        protected override ufjml txdbo(hywmj reader, eadmj header)
        {
            return new ufjml(header);
        }
    }
}
