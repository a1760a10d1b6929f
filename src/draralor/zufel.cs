/*
 * Builds the last step of the send path: an async delegate that writes a request's bytes (zywry)
 * to the send channel with nhnyd and ywlmr, then logs at debug level what was sent. Empty data
 * skips both the write and the logging. The same request object is returned on every path.
 */
using System;
using System.Threading.Tasks;

using Rebex;
using Rebex.Net;

namespace draralor
{
    internal static class zufel
    {

        /// <summary>
        /// Builds a function that sends packets and logs the sent ones.
        /// </summary>
        /// <param name="sendChannel">Send channel.</param>
        /// <param name="logger">Logger.</param>
        public static Func<rmlmk, Task<ygpyk>> adcft(eoyir sendChannel, vujbm logger)
        {
            if (sendChannel == null) throw new ArgumentNullException("sendChannel");
            if (logger == null) throw new ArgumentNullException("logger");

            return async req => {
                var data = req.zywry;
                if (data.hgfpu)
                    return req;
                // Logging follows the await, so a write that throws is never logged as sent.
                await izmys.yhlpq(jffdq.qrpkh(sendChannel, data, req.nhnyd, req.ywlmr), false);
                DebugSentPackage(logger, req);
                return req;
            };
        }

        private static void DebugSentPackage(vujbm log, rmlmk req)
        {
            // When debug logging is off, the payload lookups below are skipped.
            if (!log.mfqle(LogLevel.Debug)) return;

            switch (req.wozjw)
            {
                case wjbac.qmlmg:
                    log.dzmko(LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was sent.");
                    break;


                case wjbac.feeei:
                    // If the payload is not a khlec, a generic alert line is logged instead.
                    var alert = req.eqmnq.guwmf(null) as khlec;
                    if (alert != null)
                    {
                        if (log.mfqle(LogLevel.Debug))
                            log.zrwmq(LogLevel.Debug, "TLS", "Alert:{0} was sent.", alert.elybn());
                        break;
                    }
                    log.dzmko(LogLevel.Debug, "TLS", "Alert:Alert was sent.");
                    break;

                case wjbac.kppcl:
                    var msg = req.eqmnq.guwmf(null) as wuquk;
                    if (msg != null)
                    {
                        if (log.mfqle(LogLevel.Debug))
                            log.zrwmq(LogLevel.Debug, "TLS", "HandshakeMessage:{0} was sent.", msg.kpvnj);
                        break;
                    }
                    // Record types other than qmlmg, feeei and kppcl log nothing.
                    log.dzmko(LogLevel.Debug, "TLS", "HandshakeMessage:HandshakeMessage was sent.");
                    break;
            }
        }

    }
}
