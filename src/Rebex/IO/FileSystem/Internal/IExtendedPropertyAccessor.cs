using System;
using Rebex.IO.FileSystem;

namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>
    /// Reads and writes extended VFS properties on an object given as a plain object.
    /// GetPropertyValue returns null when the property is absent, and setting a value to null is
    /// allowed.
    /// </summary>
    internal interface IExtendedPropertyAccessor
    {
        /// <summary>
        /// Returns specified VFS property.
        /// </summary>
        /// <typeparam name="T">Type to cast returned value to.</typeparam>
        /// <param name="obj">VFS node to get property from.</param>
        /// <param name="key">VFS property key.</param>
        /// <returns>VFS property value (or <c>null</c>).</returns>
        T GetPropertyValue<T>(object obj, string key);

        /// <summary>
        /// Sets VFS property to specified <paramref name="value"/>.
        /// </summary>
        /// <typeparam name="T">Type of the value to set property to.</typeparam>
        /// <param name="obj">VFS node to set property for.</param>
        /// <param name="key">VFS property key.</param>
        /// <param name="value">VFS property value (may be <c>null</c>).</param>
        void SetPropertyValue<T>(object obj, string key, T value);
    }
}
