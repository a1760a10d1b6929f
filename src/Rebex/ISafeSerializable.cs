using System.Runtime.Serialization;

namespace Rebex
{
    /// <summary>
    /// Types that save and restore their own state through a SafeSerializer, and that are notified
    /// once the whole object graph has been deserialized.
    /// </summary>
    internal interface ISafeSerializable : IDeserializationCallback
    {
        void Serialize(SafeSerializer info);
        void Deserialize(SafeSerializer info);
    }
}
