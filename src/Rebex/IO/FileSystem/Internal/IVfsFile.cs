namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>A file node of the virtual file system.</summary>
    internal interface IVfsFile : IVfsNode
    {
    }
}
