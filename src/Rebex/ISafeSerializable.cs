using System.Runtime.Serialization;
using draralor;

namespace Rebex
{
    /// <summary>
    /// Types that save and restore their own state through a SafeSerializer, and that are notified
    /// once the whole object graph has been deserialized.
    /// </summary>
    internal interface ISafeSerializable : IDeserializationCallback
    {
        void Serialize(sstcd info);
        void Deserialize(sstcd info);

        /// <summary>The serializer that holds this object's values.</summary>
        sstcd unubm { get; }
    }
}
