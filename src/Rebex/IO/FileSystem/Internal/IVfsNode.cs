using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>A node of the virtual file system.</summary>
    internal interface IVfsNode
    {
        /// <summary>Gets the directory holding this node.</summary>
        IVfsNode Parent { get; }

        /// <summary>Gets the directory nodes contained in this node.</summary>
        IEnumerable<IVfsNode> GetDirectories();
    }
}
