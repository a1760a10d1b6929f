namespace Rebex
{
	/// <summary>
	/// The precision with which batch transfers compare file timestamps.
	/// </summary>
	public enum TimeComparisonGranularity
	{
		Seconds,
	}
}
