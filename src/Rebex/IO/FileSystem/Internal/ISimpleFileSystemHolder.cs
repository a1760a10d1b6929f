namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>
    /// Implemented by objects that can hand out their underlying simple file system.
    /// </summary>
    internal interface ISimpleFileSystemHolder
    {
        /// <summary>
        /// Return <see cref="SimpleFileSystem" /> instance.
        /// </summary>
        ISimpleFileSystem SimpleFileSystem { get; }
    }
}
