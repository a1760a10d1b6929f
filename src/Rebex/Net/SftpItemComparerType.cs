namespace Rebex.Net
{
	/// <summary>
	/// The property <see cref="SftpItemComparer"/> compares.
	/// </summary>
	public enum SftpItemComparerType
	{
		Name,
		Size,
		DateCreated,
		DateModified,
		DateAccessed,
		FileType,
	}
}
