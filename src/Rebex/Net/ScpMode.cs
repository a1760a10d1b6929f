namespace Rebex.Net
{
	/// <summary>
	/// The direction of an SCP run on the server: "scp -t" receives (Upload), "scp -f" sends (Download).
	/// </summary>
	internal enum ScpMode
	{
		Upload,
		Download,
	}
}
