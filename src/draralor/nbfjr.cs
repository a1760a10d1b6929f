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
		/// The ClientHello to send: when TLS 1.2 or older is enabled too, it also offers what the
		/// TLS 1.2 ClientHello does (suites, extensions), so a server of an older version can
		/// answer it and TlsSocket falls back to the task-based core.
		/// </summary>
		public static usjzs gkcco(usjzs hello, TlsParameters parameters)
		{
			if (!ulfpn.thhet(parameters, TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10))
			{
				return hello;
			}
			return hello.MergeTls12ClientHello(parameters);
		}
	}
}
