namespace Rebex.Net
{
	/// <summary>
	/// The type of a link that Sftp.CreateLink creates.
	/// </summary>
	public enum LinkType
	{
		/// <summary>A hard link (to a file).</summary>
		Hard,

		/// <summary>A symbolic link (to a file or directory).</summary>
		Symbolic,
	}
}
