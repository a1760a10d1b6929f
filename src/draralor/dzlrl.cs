/*
 * Deserializes a pkkpy message whose body holds only extensions, read by the base yhwbp. glrzu
 * writes the same form back.
 */
namespace draralor
{
    using Rebex.Net;

    internal class dzlrl : kskkv<pkkpy>
    {
        public dzlrl(ybzgn extensionMessagesRules, osncj bigEndiandReaderPool) : base(extensionMessagesRules, bigEndiandReaderPool)
        {
        }
        
        protected override pkkpy txdbo(hywmj reader, eadmj header)
        {
            var extensions = yhwbp(reader, header);
            return new pkkpy(header, extensions);
        }
    }
}
