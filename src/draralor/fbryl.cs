/*
 * Deserializes a handshake message of any type by finding the reader registered for the header's
 * oaakm in a shared concurrent dictionary and delegating to its hicur. Unlike the fixed-type
 * readers such as bafdw or tsicc, it returns the base sbnsj.
 */
namespace draralor
{
    using System;
    using System.Collections.Concurrent;
    using Rebex.Net;

    internal class fbryl : kskkv<sbnsj>
    {
        private readonly ConcurrentDictionary<wiesh, zkged> packetDeserializers;
        public fbryl(ConcurrentDictionary<wiesh, zkged> deserializers, ybzgn extensionMessagesRules, osncj bigEndiandReaderPool) : base(extensionMessagesRules, bigEndiandReaderPool)
        {
            // Rejecting a null dictionary here means txdbo's lookup always has a dictionary to
            // search.
            if (deserializers == null)
            {
                throw new ArgumentNullException("deserializers");
            }
            
            packetDeserializers = deserializers;
        }

        protected override sbnsj txdbo(hywmj reader, eadmj header)
        {
            zkged deserializer;
            // A message type with no registered reader is rejected.
            if (!packetDeserializers.TryGetValue(header.oaakm, out deserializer))
            {
                // The imftc carries a khlec made from tdwbk.Fatal and jlldc.UnexpectedMessage.
                throw new imftc("Unexpected handshake message.", new khlec(tdwbk.Fatal, jlldc.UnexpectedMessage));
            }
            return deserializer.hicur(reader, header);
        }
    }
}
