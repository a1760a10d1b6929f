using System.Diagnostics.CodeAnalysis;

namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>
    /// Node-typed variant of the property accessor. It returns the node it was given, so several
    /// property sets can be chained.
    /// </summary>
    internal interface IVfsNodeExtendedPropertyAccessor : IExtendedPropertyAccessor
    {
        /// <summary>
        /// Sets extended property for given file system node.
        /// </summary>
        /// <param name="node">Node to set property for.</param>
        /// <param name="key">Property key.</param>
        /// <param name="value">Property value to set (<c>null</c> removes given key).</param>
        /// <returns>Given node.</returns>
        IVfsNode SetPropertyValue<T>(IVfsNode node, string key, T value);
    }
}
