namespace Rebex.Net
{
	/// <summary>
	/// How an Ftp object lets go of its connections when it is disposed.
	/// </summary>
	internal enum ResourceDisposalMode
	{
		AbortOperation,
	}
}
