namespace Rebex.Net
{
	/// <summary>
	/// The property <see cref="FtpItemComparer"/> compares.
	/// </summary>
	public enum FtpItemComparerType
	{
		Name,
		Size,
		Date,
		FileType,
	}
}
