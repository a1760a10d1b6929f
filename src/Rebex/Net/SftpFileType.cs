namespace Rebex.Net
{
	/// <summary>
	/// The file type byte of an SFTP version 4 attribute block (SSH_FILEXFER_TYPE_*).
	/// </summary>
	internal enum SftpFileType : byte
	{
		Regular = 1,
		Directory = 2,
		Symlink = 3,
		Special = 4,
		Unknown = 5,
	}
}
