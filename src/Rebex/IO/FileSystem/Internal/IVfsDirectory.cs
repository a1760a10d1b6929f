using System.Collections.Generic;
using System.IO;

namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>Node representing a list of other nodes.</summary>
    internal interface IVfsDirectory : IVfsNode, IEnumerable<IVfsNode>
    {
        /// <summary>Gets collection of nodes contained in this node.</summary>
        /// <returns>Node collection.</returns>
        /// <remarks>
        /// Because the provider is not properly locked during
        /// custom code execution, modifications of returned collection
        /// might be dangerous, so
        /// <b>primary collection of nodes should be treated as read-only</b>.
        /// </remarks>
        new IEnumerable<IVfsDirectory> GetDirectories();

        /// <summary>Gets collection of nodes contained in this node.</summary>
        /// <returns>Node collection.</returns>
        /// <remarks>
        /// Because the provider is not properly locked during
        /// custom code execution, modifications of returned collection
        /// might be dangerous, so
        /// <b>primary collection of nodes should be treated as read-only</b>.
        /// </remarks>
        IEnumerable<IVfsFile> GetFiles();

        /// <summary>Create new virtual node and put it here.</summary>
        /// <param name="newNode">Node to add.</param>
        /// <returns>Added virtual node.</returns>
        /// <exception cref="Exceptions.FileSystemDirectoryReadOnlyException">File system directory is read-only.</exception>
        /// <exception cref="Exceptions.FileSystemAlreadyExistsException">File system node with given path already exists.</exception>
        /// <remarks>
        /// If <paramref name="newNode"/>'s <see cref="IVfsNode.Parent"/> references different
        /// file system directory than this instance, it's parent is set to this instance.
        /// Otherwise exception is thrown.
        /// </remarks>
        IVfsNode Add(IVfsNode newNode);


        /// <summary>
        /// Creates file system provider that references (currently) this primary node object.
        /// Each call of this method creates different instance of file system provider.
        /// </summary>
        /// <returns>Newly created file system referencing this node object.</returns>
        ISimpleVfsProvider CreateFileSystem();
    }
}
