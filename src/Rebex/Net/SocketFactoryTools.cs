using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Readable name of exyfo.ssekw: the socket factory of a proxy (or a direct one), with the log writer set.
	/// </summary>
	internal static class SocketFactoryTools
	{
		public static ISocketFactory GetFactory(ISocketFactory factory, ILogWriter logWriter)
		{
			return exyfo.ssekw(factory, logWriter);
		}
	}
}
