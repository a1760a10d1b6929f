namespace Rebex.IO
{
	/// <summary>
	/// Kind of a file system item.
	/// </summary>
	public enum ItemType
	{
		File,
		Directory,
	}
}
