namespace Rebex.Net
{
	/// <summary>
	/// Unix permission bits of an <see cref="FtpItem"/>, as in mode 0755.
	/// </summary>
	[System.Flags]
	public enum FtpItemPermissions
	{
		None = 0,
		OthersExecute = 0x1,
		OthersWrite = 0x2,
		OthersRead = 0x4,
		GroupExecute = 0x8,
		GroupWrite = 0x10,
		GroupRead = 0x20,
		OwnerExecute = 0x40,
		OwnerWrite = 0x80,
		OwnerRead = 0x100,
	}
}
