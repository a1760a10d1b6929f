using System;

namespace draralor
{
	/// <summary>
	/// Serializes ALPN extensions for either side: the client offers a list and the server answers
	/// with one chosen protocol.
	/// </summary>
	internal static class AlpnExtensionWriter
	{
		/// <summary>
		/// Writes the ALPN extension with the offered protocols.
		/// </summary>
		/// <param name="packetStream"></param>
		/// <param name="protocols"></param>
		static public void WriteClientAlpn(estfw packetStream, dzieq<string> protocols)
		{
			if (packetStream == null)
			{
				throw new ArgumentNullException("packetStream");
			}

			vdxbb alpnExtension = new pdkac(protocols, wiesh.Client);
			// The extension is written directly into the caller's packet stream.
			alpnExtension.sqqwd(packetStream);
		}

		/// <summary>
		/// Writes the ALPN extension with the selected protocol.
		/// </summary>
		/// <param name="packetStream"></param>
		/// <param name="applicationLayerProtocol"></param>
		static public void WriteServerAlpn(estfw packetStream, string applicationLayerProtocol)
		{
			if (packetStream == null)
			{
				throw new ArgumentNullException("packetStream");
			}

			// The server form carries a single selected protocol, not a list.
			vdxbb alpnExtension = new pdkac(applicationLayerProtocol, wiesh.Server);
			alpnExtension.sqqwd(packetStream);
		}
	}
}
