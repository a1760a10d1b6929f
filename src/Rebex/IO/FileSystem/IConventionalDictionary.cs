namespace Rebex.IO.FileSystem
{
    /// <summary>A bag of named values kept by the virtual file system.</summary>
    internal interface IConventionalDictionary
    {
    }
}
