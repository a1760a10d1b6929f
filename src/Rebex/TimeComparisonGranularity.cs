namespace Rebex
{
	/// <summary>
	/// How precisely a batch transfer compares the times of a source and a target file: Seconds ignores
	/// fractions of a second, which many servers do not keep.
	/// </summary>
	public enum TimeComparisonGranularity
	{
		Seconds,
	}
}
