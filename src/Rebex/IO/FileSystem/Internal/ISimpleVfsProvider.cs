namespace Rebex.IO.FileSystem.Internal
{
    /// <summary>A file system provider over a tree of virtual nodes.</summary>
    internal interface ISimpleVfsProvider
    {
    }
}
