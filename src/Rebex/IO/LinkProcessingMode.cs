namespace Rebex.IO
{
	/// <summary>
	/// What a batch operation does with symbolic links.
	/// </summary>
	public enum LinkProcessingMode
	{
		FollowLinks,
		SkipLinks,
		ThrowExceptionOnLinks,
	}
}
