/*
 * Reads a laqfu hello in a fixed order that mirrors vijud: the mode, a 32-byte public key, a
 * kpspf-length identifier, a wiroe value, a kpspf value, and then the extensions. When
 * hello.dtema().xtkrj is false, each extension type is tested with mmvhg.movtc for this header.
 * The first type that is not allowed throws qnxyk with rvmtu formatted around that type.
 */
namespace draralor
{
    using Rebex.Net;

    internal class tsicc : kskkv<laqfu>
    {
        public tsicc(ybzgn extensionMessagesRules, osncj bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        protected override laqfu txdbo(hywmj reader, eadmj header)
        {
            fwocq mode;
            var modeValue = reader.wiroe();
            mode = (fwocq)modeValue;
            // The public key has no length prefix; its size is fixed at 32 and must match what
            // vijud writes for efrsv.
            var publicKey = reader.apvlw(32);
            var identifierLength = reader.kpspf();
            var identifier = reader.kztuj(identifierLength);
            var wordOption = reader.wiroe();
            var byteOption = reader.kpspf();
            var extensions = yhwbp(reader, header);
            var hello = new laqfu(header, mode, (dzieq<byte>)publicKey, identifier, byteOption, wordOption, extensions);
            // When xtkrj is set, the extension check is skipped and the hello is returned as read.
            if (hello.dtema().xtkrj)
            {
                return hello;
            }

            var helloExtensions = hello.pypko;
            using (var enumerator = helloExtensions.dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    var extensionType = current.fhyzd;
                    // movtc receives the header, so the set of allowed extensions depends on this
                    // message's type.
                    if (!mmvhg.movtc(header, extensionType))
                    {
                        throw new qnxyk(licmh.cubxy(rvmtu, new object[] { extensionType }));
                    }
                }
            }

            return hello;
        }
    }
}
