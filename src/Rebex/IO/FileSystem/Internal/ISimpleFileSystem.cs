namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>A simple file system handed out by an <see cref="ISimpleFileSystemHolder"/>.</summary>
    internal interface ISimpleFileSystem
    {
    }
}
