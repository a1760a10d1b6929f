using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>
    /// Implemented by objects that expose a read-only set of extended VFS properties. The returned
    /// set cannot be changed through this interface.
    /// </summary>
    internal interface IReadOnlyExtendedPropertiesHolder
    {
        /// <summary>
        /// Property keys are case insensitive unless stated otherwise. A key that is not present
        /// reads as null.
        /// </summary>
        IReadOnlyExtendedProperties ExtendedProperties { get; }
    }

    /// <summary>
    /// Represents user-defined set of VFS (Virtual File System) properties. Class is immutable.
    /// </summary>
    internal interface IReadOnlyExtendedProperties
    {
        /// <summary>
        /// Gets specified VFS property.
        /// </summary>
        /// <param name="key">VFS property key (name), case insensitive unless stated otherwirse.</param>
        /// <returns>VFS property value (or <c>null</c>).</returns>
        object this[string key] { get; }

        /// <summary>
        /// Gets existing collection keys.
        /// </summary>
        ICollection<string> Keys { get; }

        /// <summary>
        /// Gets existing collection values.
        /// </summary>
        ICollection<object> Values { get; }

        /// <summary>
        /// Determine if the collection contains specified key.
        /// </summary>
        /// <param name="key">The key to locate in the collection.</param>
        /// <returns><c>true</c> if the collection contains specified key.</returns>
        bool ContainsKey(string key);

        /// <summary>
        /// Returns enumerator.
        /// </summary>
        /// <returns>Enumerator.</returns>
        IEnumerator<KeyValuePair<string, object>> GetEnumerator();
    }
}
