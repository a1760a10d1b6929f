namespace Rebex.Net
{
	/// <summary>
	/// A session that runs a control channel beside its data channels.
	/// </summary>
	public interface IControlChannelTrigger
	{
	}
}
