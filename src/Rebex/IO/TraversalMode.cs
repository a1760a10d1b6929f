namespace Rebex.IO
{
	/// <summary>
	/// How a path or mask selects items: Recursive takes matching items with all their content, NonRecursive only the matching items, MatchFilesShallow the matching files of the directory, MatchFilesDeep the matching files of the directory and all its subdirectories.
	/// </summary>
	public enum TraversalMode
	{
		Recursive,
		NonRecursive,
		MatchFilesShallow,
		MatchFilesDeep,
	}
}
