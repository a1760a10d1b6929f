namespace Rebex.Net
{
	/// <summary>
	/// The transfer mode: MODE S, MODE B or MODE Z.
	/// </summary>
	public enum FtpTransferMode
	{
		Stream,
		Block,
		Zlib,
	}
}
