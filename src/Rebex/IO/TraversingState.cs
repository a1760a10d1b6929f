namespace Rebex.IO
{
	/// <summary>
	/// The step of a directory traversal.
	/// </summary>
	public enum TraversingState
	{
		HierarchyRetrieving = 1,
		DirectoryRetrieving,
		DirectoryRetrieved,
		HierarchyRetrieved,
	}
}
