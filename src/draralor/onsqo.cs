/*
 * Checks each decoded TLS record against the handshake's progress and supplies predicates that
 * classify results as pending or final. The griph delegate passes failures through unchanged and
 * runs successes through three checks chained with rlphg.jannr: application data,
 * ChangeCipherSpec, and interleaving with the previous record. That previous record is the
 * delegate's state, and each call replaces it with the current record. ntxip and wmtdh fold a
 * result with pugoo, where a failure is never pending and always final and a record's jtlyg
 * decides otherwise.
 */
using System;
using System.Threading.Tasks;

using Rebex.Net;

namespace draralor
{
    internal static class onsqo
    {

        public const string ipqdz = "ChangeCipherSpec record is not allowed.";
        public const string fzcii = "Handshake messages must not be interleaved with other record types.";
        public const string bviwu = "Application data record is not allowed.Reason: Handshake is not completed or/and application data are not protected.";

        /// <summary>
        /// Cached delegates for the first two checks take handshakeTaskFunc and the third takes the
        /// previous record, matching the extra argument jannr passes.
        /// </summary>
        private static readonly Func<hutcq, Func<Task>, mmylx<hutcq>> AppDataAllowedCheck = AppDataAllowed;
        private static readonly Func<hutcq, Func<Task>, mmylx<hutcq>> ChangeCipherSpecAllowedCheck = ChangeCipherSpecAllowed;
        private static readonly Func<hutcq, hutcq, mmylx<hutcq>> InterleavingCheck = NotInterleavedWithHandshake;

        public static Func<mmylx<hutcq>, hutcq, eyypu, idwis<hutcq, mmylx<hutcq>>> griph(Func<Task> handshakeTaskFunc)
        {
            if (handshakeTaskFunc == null) throw new ArgumentNullException("handshakeTaskFunc");
            return (res, state, tag) =>
            {
                if (res.nzijp)
                    return ltdpr.ixvpb(state, res);
                var newRes =
                    rlphg.jannr(rlphg.jannr(AppDataAllowedCheck(res.otyfh, handshakeTaskFunc), ChangeCipherSpecAllowedCheck, handshakeTaskFunc),
                        InterleavingCheck, state);
                // The current record becomes the new state even when a check fails, so the next
                // record is compared against it.
                return ltdpr.ixvpb(res.otyfh, newRes);
            };
        }

        private static mmylx<hutcq> ChangeCipherSpecAllowed(hutcq req, Func<Task> handshakeTaskFunc)
        {
            var handshakeTask = handshakeTaskFunc();
            // hhkkt.Value is read only for qmlmg records and must have a value there. Example:
            // hhkkt false with the handshake task still running lets the record through.
            if (req.dtqqu == wjbac.qmlmg && (req.hhkkt.Value || handshakeTask.IsCompleted))
                return hcgfj.rghvx("RecordValidatorNode/changeCipherSpecDataAllowed - " + ipqdz);
            return req;
        }

        public static Func<mmylx<hutcq>, Task<mmylx<hutcq>>> uzkdb()
        {
            return ToCompletedTask;
        }

        public static bool ntxip(mmylx<hutcq> res, eyypu tag)
        {
            return res.pugoo(IsFailurePending, IsRecordPending);
        }

        public static bool wmtdh(mmylx<hutcq> res, eyypu tag)
        {
            return res.pugoo(IsFailureFinal, IsRecordComplete);
        }

        private static mmylx<hutcq> NotInterleavedWithHandshake(hutcq req, hutcq bqhri)
        {
            // A null previous record, as on the first call, always passes; otherwise only a kppcl
            // record may follow one whose nswps is set.
            if (bqhri != null && bqhri.nswps && req.dtqqu != wjbac.kppcl)
                return hcgfj.rghvx("RecordValidatorNode/isNotHandshakeRecordInterleavedWithOtherProtocolRecord - " + fzcii);
            return req;
        }

        private static mmylx<hutcq> AppDataAllowed(hutcq req, Func<Task> handshakeTaskFunc)
        {
            var handshakeTask = handshakeTaskFunc();
            // ucqsb passes only when the handshake task has completed and hhkkt is true; hhkkt is
            // not read while the task is still running.
            if (req.dtqqu == wjbac.ucqsb && (handshakeTask.IsCompleted == false || req.hhkkt.Value == false))
                return hcgfj.rghvx("RecordValidatorNode/propagationOfTheAppDataAllowed  - " + bviwu);
            return req;
        }
        private static Task<mmylx<hutcq>> ToCompletedTask(mmylx<hutcq> res)
        {
            return izmys.tyxkz(res);
        }

        private static bool IsFailurePending(hcgfj error)
        {
            return false;
        }

        /// <summary>
        /// A record whose jtlyg is neither qhiti, jqyzh nor bpqja counts as neither pending nor
        /// complete.
        /// </summary>
        private static bool IsRecordPending(hutcq record)
        {
            return record.jtlyg == drsad.qhiti || record.jtlyg == drsad.jqyzh;
        }

        private static bool IsFailureFinal(hcgfj error)
        {
            return true;
        }

        private static bool IsRecordComplete(hutcq record)
        {
            return record.jtlyg == drsad.bpqja;
        }
    }
}
