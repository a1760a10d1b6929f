namespace Rebex.IO
{
	/// <summary>
	/// What a batch operation does about a problem with an item.
	/// </summary>
	public enum ProblemReaction
	{
		Fail,
		Skip,
		Retry,
		Overwrite,
		Resume,
		Rename,
	}
}
