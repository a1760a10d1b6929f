namespace Rebex.Net
{
	/// <summary>
	/// The state of an FTP session.
	/// </summary>
	public enum FtpState
	{
		Disconnected,
		Connecting,
		Ready,
		Sending,
		Reading,
		Processing,
		Disposed,
	}
}
