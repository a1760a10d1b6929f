/*
 * Reads a cjvmb body in a fixed order and builds the message from it together with the header. The
 * fields are two gperx values, a kpspf-length-prefixed identifier, a wiroe-length-prefixed service
 * id, and then the extensions.
 */
namespace draralor
{
    using Rebex.Net;

    internal class bafdw : kskkv<cjvmb>
    {
        public bafdw(ybzgn extensionMessagesRules, osncj bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        protected override cjvmb txdbo(hywmj reader, eadmj header)
        {
            // The read order must stay in step with vmzqw, which writes the same fields in the
            // same order with a one-byte and then a two-byte length prefix.
            var firstValue = reader.gperx();
            var secondValue = reader.gperx();
            var identifierLength = reader.kpspf();
            var identifier = reader.kztuj(identifierLength);
            var serviceIdLength = reader.wiroe();
            var serviceId = reader.kztuj(serviceIdLength);
            var extensions = yhwbp(reader, header);
            return new cjvmb(header, firstValue, secondValue, identifier, serviceId, extensions);
        }
    }
}
