/*
 * Builds a stateful delegate that turns incoming byte chunks into TLS records, carrying leftover
 * bytes between calls in a but object. Each call feeds the previous leftover (lcplz.oelkm) and the
 * new chunk to the deserializer and stores the decoded result back into lcplz for the next call.
 * While protocolState.sffdu is set and no record has decoded yet, a failure accepted by
 * thpkd.czqed is logged, skipped, and decoding retries on any bytes it carried. Successful records
 * go to the protocol state, and those whose jtlyg is bpqja are logged at verbose level.
 */
using System;

using Rebex;
using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// The node of channel, which takes the sequence of bytes and deserializes the TLS records.
    /// </summary>
    internal static class hbbii
    {
        /// <summary>
        /// Both arguments are checked when the node is built, so a null throws before any data
        /// arrives.
        /// </summary>
        public static Func<dzieq<byte>, but, eyypu, idwis<but, mmylx<hutcq>>> kvgnp(pfstz deserializer, vujbm log)
        {
            if (deserializer == null) throw new ArgumentNullException("deserializer");
            if (log == null) throw new ArgumentNullException("log");
            return delegate(dzieq<byte> req, but state, eyypu tag)
            {
                // A null state marks the first call; the new but starts with iuocc false and niaff
                // as the leftover.
                if (state == null)
                state = new but();
                hutcq packetRestBytes = state.lcplz;
                dzieq<byte> restBytes = qyepl.eknah<byte>(packetRestBytes.oelkm, req);
                mmylx<hutcq> res;
                hutcq resOrTrabsDefault;
                while (true)
                {
                    // With nothing to decode, the leftover is reset to niaff and niaff is returned
                    // as a success, so an empty chunk never produces an error.
                    if (restBytes.hgfpu)
                    {
                        state.lcplz = hutcq.niaff;
                        return ltdpr.ixvpb(state, rlphg.trabs<hutcq>(hutcq.niaff));
                    }

                    // tag.flsyr must hold a reliu, since its members are read on every pass below.
                    reliu protocolState = tag.flsyr as reliu;

                    // The previous record's zkxws is passed only when its jtlyg is jqyzh; any
                    // other status passes the pmvke default.
                    res = deserializer.wzjox(restBytes, packetRestBytes.jtlyg == drsad.jqyzh ? packetRestBytes.zkxws : deqwe<emmst>.pmvke, protocolState.vrbnb, protocolState.urken);
                    if (res.qmtpb)
                    {
                        // iuocc latches true after the first successful decode while sffdu is set,
                        // and nothing here resets it, so the skipping below is then disabled.
                        if (protocolState.sffdu)
                            state.iuocc = true;
                    }

                    bool earlyDataError;
                    if (protocolState.sffdu && !state.iuocc &&
                        res.nzijp && thpkd.czqed(res.iausw))
                        earlyDataError = true;
                    else
                        earlyDataError = false;

                    if (earlyDataError)
                    {
                        log.dzmko(LogLevel.Info, "TLS", "Error while decrypting data (skipping O-RTT data).");
                        var data = dzieq<byte>.pklaw;
                        // When the error carries vwock, it replaces the empty pklaw fallback, and
                        // fzzqk turns the failure into a success so the loop can go on.
                        if (res.iausw.vwock != null)
                            data = (dzieq<byte>) res.iausw.vwock;
                        res = hutcq.fzzqk(data);
                    }
                    LogPacket(res, protocolState, log);

                    resOrTrabsDefault = res.qmtpb ? res.otyfh : hutcq.niaff;

                    // A normal success or failure leaves after one record; only a skipped record
                    // loops.
                    if (earlyDataError == false)
                        break;

                    // The loop ends when the skipped record leaves no bytes; otherwise decoding
                    // restarts on those bytes.
                    if (resOrTrabsDefault.oelkm.hgfpu)
                        break;

                    restBytes = resOrTrabsDefault.oelkm;
                }

                state.lcplz = resOrTrabsDefault;
                return ltdpr.ixvpb(state, res);
            };
        }

        private static void LogPacket(mmylx<hutcq> res, reliu state, vujbm log)
        {
            // Failures are neither passed to the protocol state nor logged.
            if (res.nzijp) return;

            var packet = res.otyfh;
            // Every successful record reaches lzfyl, whatever its jtlyg, before the completeness
            // check decides logging.
            state.lzfyl(packet);
            if (packet.jtlyg == drsad.bpqja)
                LogReceivedPacket(log, packet);
        }

        private static void LogReceivedPacket(vujbm log, hutcq packet)
        {
            if (log.mfqle(LogLevel.Verbose))
                log.jjkmj(LogLevel.Verbose, "TLS", "Received TLS packet ({0}):".cubxy(packet.dtqqu.crjol()), packet.fyazq);
        }
        
        public class but
        {
            public but()
            {
                iuocc = false;
                lcplz = hutcq.niaff;
            }

            public bool iuocc
            {
                get => protectedRecordReceived;
                set => protectedRecordReceived = value;
            }

            public hutcq lcplz
            {
                get => restPacket;
                set => restPacket = value;
            }

            private bool protectedRecordReceived;

            private hutcq restPacket;
        }

    }
}
