using System;

namespace Rebex.Net
{
	/// <summary>
	/// The base of the settings of sessions that can use TLS/SSL. Its TLS members belong to the
	/// TLS part and are added there.
	/// </summary>
	[Serializable]
	public class SslSettings
	{
	}
}
