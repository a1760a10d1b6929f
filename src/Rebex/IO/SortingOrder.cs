namespace Rebex.IO
{
	/// <summary>
	/// The direction in which a <see cref="FileSystemItemComparer"/> sorts.
	/// </summary>
	public enum SortingOrder
	{
		Ascending,
		Descending,
	}
}
