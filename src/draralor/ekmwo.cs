using System;

namespace draralor
{
	/// <summary>
	/// The downgrade nodes of the TLS 1.3 graph. The send node (unkon) keeps the ClientHello as
	/// sent; the receive node (ivvcn) turns a message that negotiates an older version (a
	/// ServerHello choosing TLS 1.2, or a ClientHello offering no TLS 1.3, sbnsj.dtema) into a
	/// fngsc error, so the socket hands the connection to its TLS 1.2 core with the bytes to replay.
	/// </summary>
	internal static class ekmwo
	{
		public static Func<mmylx<sbnsj>, zhqce, eyypu, idwis<zhqce, mmylx<sbnsj>>> ivvcn(cwvas settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			return (input, state, context) =>
			{
				if (input.nzijp)
				{
					return ltdpr.ixvpb<mmylx<sbnsj>, zhqce>(state, input);
				}
				sbnsj message = input.otyfh;
				deqwe<fwocq> version = message.dtema();
				if (!version.xtkrj)
				{
					return ltdpr.ixvpb<mmylx<sbnsj>, zhqce>(state, input);
				}
				dzieq<byte> received = message.naguw;
				// A client replays its own ClientHello; on a server the message is the ClientHello.
				dzieq<byte> clientHello = settings.ndwlr.hgfpu ? received : settings.ndwlr;
				fngsc downgrade = new fngsc(settings.ochul, version.rfcmq(), clientHello, received);
				// No alert: the older core answers the peer.
				return ltdpr.ixvpb<mmylx<sbnsj>, zhqce>(state, new mmylx<sbnsj>(new hcgfj(deqwe<khlec>.pmvke, downgrade, false)));
			};
		}

		public static Func<mmylx<mptrx>, zhqce, eyypu, idwis<zhqce, mmylx<mptrx>>> unkon(cwvas settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			return (input, state, context) =>
			{
				if (input.qmtpb)
				{
					dzieq<wuquk> items = input.otyfh.xerdv;
					for (int index = 0; index < items.pgxxk; index++)
					{
						sbnsj message = items[index].xjckx;
						if (message.wqnfw.oaakm == wiesh.ClientHello)
						{
							settings.ndwlr = message.naguw;
						}
					}
				}
				return ltdpr.ixvpb<mmylx<mptrx>, zhqce>(state, input);
			};
		}
	}
}
