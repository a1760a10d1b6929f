namespace Rebex.IO
{
	/// <summary>
	/// The property a <see cref="FileSystemItemComparer"/> compares.
	/// </summary>
	public enum FileSystemItemComparerType
	{
		Name,
		Length,
		LastWriteTime,
		CreationTime,
		LastAccessTime,
		FileType,
	}
}
