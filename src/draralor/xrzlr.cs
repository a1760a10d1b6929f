/*
 * Builds a delegate that serializes one outgoing record (rmlmk) and hands the serializer's sohru
 * back to the request through aiepd. The serialization intent comes from ugdtp with the channel
 * settings. Verbose logging runs before serialization, and kmevn runs in finally whether doqes
 * returns or throws.
 */
using System;

using Rebex;
using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// The node of flow, which takes the TLS records and serializes them into bytes.
    /// </summary>
    internal static class xrzlr
    {

        public static Func<rmlmk, mmylx<rmlmk>> fgiel(bzksz recordSerializer, dzgdv channelSettings, vujbm log)
        {
            if (recordSerializer == null) throw new ArgumentNullException("recordSerializer");
            if (channelSettings == null) throw new ArgumentNullException("channelSettings");
            if (log == null) throw new ArgumentNullException("log");
            return req =>
            {
                try
                {
                    LogSentPacket(log, req);
                    var fdbIntent = req.ugdtp(channelSettings);
                    var serialized = recordSerializer.doqes(req.grhrx, req.wozjw, fdbIntent, req.rdjnx, req.wrrpj);
                    return rlphg.dcwxw(serialized, res => req.aiepd(res.sohru));
                }finally
                {
                    req.kmevn();
                }
            };
        }

        private static void LogSentPacket(vujbm log, rmlmk req)
        {
            // When verbose logging is off, the payload lookups below are skipped.
            if (!log.mfqle(LogLevel.Verbose))
                return;

            log.jjkmj(LogLevel.Verbose, "TLS", "Sending TLS packet ({0}):".cubxy(req.wozjw.crjol()), req.grhrx);

            switch (req.wozjw)
            {
                case wjbac.feeei:
                    // A payload that is not the expected type yields null from the as cast and is
                    // simply not named in the log.
                    var alert = req.eqmnq.guwmf(null) as khlec;
                    if (alert != null)
                        log.zrwmq(LogLevel.Verbose, "TLS", "Sending {0}.", alert);
                    break;
                case wjbac.kppcl:
                    var handshakeMessage = req.eqmnq.guwmf(null) as wuquk;
                    if (handshakeMessage != null)
                        log.zrwmq(LogLevel.Verbose, "TLS", "Sending {0}.", handshakeMessage.xjckx.ToString());
                    break;
            }
        }

    }
}
