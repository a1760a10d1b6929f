namespace Rebex.IO
{
	/// <summary>
	/// When an Overwrite reaction overwrites the target file: always (None), or only when it is older, of a
	/// different size, or of a different checksum than the source.
	/// </summary>
	public enum OverwriteCondition
	{
		None,
		Older,
		DifferentSize,
		DifferentChecksum,
	}
}
