/*
 * Holds the result of a deserialization pass: either typed messages with their headers, or headers
 * alone, plus the raw bytes left over. The first constructor builds the header list from each
 * message's wqnfw, so the two lists line up. The second constructor keeps only the headers and
 * sets the message list to deqwe<T0>.pmvke. Both constructors replace a null list with pmvke, so
 * neither list property is ever null.
 */
namespace draralor
{
    using System.Collections.Concurrent;
    using Rebex.Net;

    internal class bgkwx<T0> where T0 : sbnsj
    {
        public deqwe<eadmj> awwmy
        {
            get;
            private set;
        }

        public deqwe<T0> wywdd
        {
            get;
            private set;
        }

        public dzieq<byte> wwgis
        {
            get;
            private set;
        }

        public bgkwx(deqwe<T0> deserializedObject, dzieq<byte> remainingRawData)
        {
            deqwe<T0> resolvedObject = deserializedObject;
            if ((object)deserializedObject == null)
            {
                resolvedObject = deqwe<T0>.pmvke;
            }

            deserializedObject = resolvedObject;
            wywdd = deserializedObject;
            // The header list is built by ymxeh from each message's wqnfw, which keeps awwmy in
            // step with wywdd.
            awwmy = dnatw.ymxeh<T0, eadmj>(deserializedObject, packet => packet.wqnfw);
            // remainingRawData is stored as given, with no null substitution, unlike the lists.
            wwgis = remainingRawData;
        }

        public bgkwx(deqwe<eadmj> deserializedHeader, dzieq<byte> remainingRawData)
        {
            deqwe<eadmj> resolvedHeader = deserializedHeader;
            if ((object)deserializedHeader == null)
            {
                resolvedHeader = deqwe<eadmj>.pmvke;
            }

            deserializedHeader = resolvedHeader;
            awwmy = deserializedHeader;
            wywdd = deqwe<T0>.pmvke;
            wwgis = remainingRawData;
        }
    }
}
