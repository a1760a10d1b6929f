namespace Rebex.IO.FileSystem
{
    /// <summary>A node of a file system.</summary>
    internal interface INode
    {
    }
}
