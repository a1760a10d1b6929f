namespace Rebex.Net
{
	/// <summary>
	/// The data representation: TYPE A or TYPE I.
	/// </summary>
	public enum FtpTransferType
	{
		Ascii,
		Binary,
	}
}
