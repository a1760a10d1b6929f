namespace Rebex.Net
{
	/// <summary>
	/// What a legacy batch transfer does with existing files. It is cast to
	/// Rebex.IO.ActionOnExistingFiles; no member is named by the code.
	/// </summary>
	public enum FtpActionOnExistingFiles
	{
	}
}
