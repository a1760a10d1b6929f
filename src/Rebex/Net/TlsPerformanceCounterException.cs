using System;

namespace Rebex.Net
{
	/// <summary>
	/// Thrown when a TLS 1.3 record counter (euqhz) would pass its largest value.
	/// </summary>
	[Serializable]
	internal class TlsPerformanceCounterException : TlsException
	{
		public TlsPerformanceCounterException(string message) : base(message)
		{
		}
	}
}
