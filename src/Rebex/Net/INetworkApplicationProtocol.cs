namespace Rebex.Net
{
	/// <summary>
	/// A session of an application protocol over the network.
	/// </summary>
	public interface INetworkApplicationProtocol
	{
	}
}
