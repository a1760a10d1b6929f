namespace Rebex.IO
{
	/// <summary>
	/// What a batch transfer does with a target file that exists; the numbers are those of the FTP and SFTP variants, which are cast to it.
	/// </summary>
	public enum ActionOnExistingFiles
	{
		ThrowException = 0,
		SkipAll = 1,
		OverwriteAll = 2,
		OverwriteOlder = 3,
		OverwriteDifferentSize = 4,
		ResumeIfPossible = 5,
	}
}
