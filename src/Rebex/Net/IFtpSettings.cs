namespace Rebex.Net
{
	/// <summary>
	/// The settings of a file transfer session, as <see cref="IFtp"/> exposes them.
	/// </summary>
	public interface IFtpSettings
	{
	}
}
