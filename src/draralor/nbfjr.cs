using System.Collections.Generic;
using System.Linq;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// What the user's TlsParameters add to a TLS 1.3 ClientHello beyond the engine's own
	/// extensions: the application protocols offered (ALPN, RFC 7301).
	/// </summary>
	internal static class nbfjr
	{
		/// <summary>Adds an ALPN extension (type 16) when protocols are set and none is in the list yet.</summary>
		public static void rvwkb(TlsParameters parameters, List<vdxbb> extensions)
		{
			string[] protocols = parameters.GetApplicationLayerProtocols();
			if (protocols == null || protocols.Length == 0)
			{
				return;
			}
			if (extensions.Any(extension => extension.fhyzd == hvxvq.kdmfx))
			{
				return;
			}
			extensions.Add(new pdkac(new dzieq<string>(protocols), wiesh.ClientHello));
		}

		/// <summary>
		/// The ClientHello to send. TlsParameters has no hook to rewrite it, so it is the one
		/// built.
		/// </summary>
		public static usjzs gkcco(usjzs hello, TlsParameters parameters)
		{
			return hello;
		}
	}
}
