namespace Rebex.IO
{
	/// <summary>
	/// What <see cref="FileSet.IsMatch"/> asks: whether an item is in the set (MatchFile), or whether a
	/// directory may hold items of the set and so must be traversed (TraverseDirectory).
	/// </summary>
	public enum FileSetMatchMode
	{
		MatchFile,
		TraverseDirectory,
	}
}
