namespace Rebex.IO.FileSystem
{
    /// <summary>Base of the objects of the virtual file system.</summary>
    internal abstract class VfsObjectBase
    {
    }
}
