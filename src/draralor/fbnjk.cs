/*
 * Serializes a handshake message by looking up a serializer in the shared dictionary under the
 * message's header type (wqnfw.oaakm) and passing the message to it. A null message throws
 * ArgumentNullException, and one with wqhss set throws ArgumentException before any lookup.
 */
namespace draralor
{
    using System;
    using System.Collections.Concurrent;
    using Rebex.Net;

    internal class fbnjk : lyixp
    {
        private readonly ConcurrentDictionary<wiesh, lyixp> packetSerializers;

        public fbnjk(ConcurrentDictionary<wiesh, lyixp> serializers)
        {
            // The dictionary is kept by reference, so entries added to it later are visible to
            // wssff.
            packetSerializers = serializers;
        }

        public dzieq<byte> wssff(sbnsj message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("messsage");
            }

            if (message.wqhss)
            {
                throw new ArgumentException("message");
            }

            var header = message.wqnfw;
            lyixp serializer;
            packetSerializers.TryGetValue(header.oaakm, out serializer);
            return serializer.wssff(message);
        }
    }
}
