namespace Rebex.Net
{
	/// <summary>
	/// The type of an <see cref="FtpItem"/>.
	/// </summary>
	public enum FtpItemType
	{
		File,
		Directory,
		Symlink,
	}
}
