/*
 * Deserializes a dlknq message by reading exactly header.lvspg bytes as its payload, so the
 * header's length field alone sets the size of the body. xwxqj writes the payload back through
 * nuitk.
 */
namespace draralor
{
    using Rebex.Net;

    internal class plzri : kskkv<dlknq>
    {
        public plzri(ybzgn extensionMessagesRules, osncj bigEndiandReaderPool) : base(extensionMessagesRules, bigEndiandReaderPool)
        {
        }
        
        protected override dlknq txdbo(hywmj reader, eadmj header)
        {
            var payload = reader.apvlw((int)header.lvspg);
            return new dlknq(header, (dzieq<byte>)payload);
        }
    }
}
