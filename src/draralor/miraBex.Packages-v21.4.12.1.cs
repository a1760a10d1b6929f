/*
 * Classifies a TLS error object (hcgfj) by the exception held in its yjdpv member and the alert
 * held in rllrq, and turns it into an exception or an alert. Each query passes a test and a
 * fallback to odmne, the fallback covering the case of no held value. Every method except
 * IsCloseNotifyAlert throws ArgumentNullException for a null error. TlsSwitches holds nine static
 * flags fixed by its static constructor, and ToStringOrNull gives a printable text for any object.
 */
using System.Linq;
namespace draralor
{
    internal static class TlsErrorExtensions
    {
        public static bool IsAlertException(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            return error.yjdpv.odmne(ex => ex is rmffe, () => false);
        }
        public static bool IsClosedException(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            return error.yjdpv.odmne(ex => ex is fngsc, () => false);
        }
        public static System.Exception ToException(this hcgfj error, akhtb cancellationToken)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            // With no held exception, the fallback builds one through vzywm.wvurj, using phrpf as
            // the message or, when phrpf is null or empty, the text lcnbz.taiay derives from
            // rllrq.
            return error.yjdpv.odmne<System.Exception>(exception => {
                // The exception is returned as is unless it is an OperationCanceledException
                // raised while the token has cancellation requested and is not fngsc; such a
                // cancellation is converted below instead.
                if ((!(exception is System.OperationCanceledException) || !cancellationToken.xakul.IsCancellationRequested) || exception is fngsc)
                    return exception;
                // A cancellation that exyfo.zzaxd accepts is wrapped by iidoq; any other is
                // wrapped with phrpf and rllrq.
                if (exyfo.zzaxd(exception))
                    return vzywm.iidoq(exception);
                return vzywm.wvurj(error.phrpf, exception, error.rllrq);
            }, () => vzywm.wvurj(string.IsNullOrEmpty(error.phrpf) ? lcnbz.taiay(error.rllrq) : error.phrpf, null, error.rllrq));
        }
        public static bool IsCanceled(this hcgfj error, akhtb cancellationToken)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            // True only when cancellation was not requested on the token, so a canceled operation
            // nobody asked to cancel counts here.
            return error.yjdpv.odmne(ex => ex is System.OperationCanceledException && !cancellationToken.xakul.IsCancellationRequested, () => false);
        }
        public static bool IsOperationCanceled(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            // xtkrj is checked first, and rfcmq is called only when it is true.
            return error.yjdpv.xtkrj && error.yjdpv.rfcmq() is System.OperationCanceledException;
        }
        public static bool IsCloseNotifyAlert(this hcgfj error)
        {
            return error.rllrq.odmne(alert => alert.xlloi == jlldc.lnjbc, () => false);
        }
        public static khlec GetAlert(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            // Without a stored alert a Fatal khlec is built, its description taken from
            // tzhvg.kerdx on the exception, or jlldc.rhpvf when there is none.
            return error.rllrq.odmne(alert => alert, () => new khlec(tdwbk.Fatal, error.yjdpv.odmne(ex => tzhvg.kerdx(ex), () => jlldc.rhpvf)));
        }
        public static bool ShouldReportAlert(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            // When mkzrw is set nothing is reported; otherwise an alert is reported unless the
            // exception is an OperationCanceledException, and also when no exception is held.
            if (!error.mkzrw)
                return error.yjdpv.odmne(ex => !(ex is System.OperationCanceledException), () => true);
            return false;
        }
        public static bool IsUserCanceledAlert(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            return error.rllrq.odmne(alert => alert.xlloi == jlldc.qnklx, () => false);
        }
        public static bool IsTransportError(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            return error.yjdpv.xtkrj && exyfo.zzaxd(error.yjdpv.rfcmq());
        }
    }
    internal static class TlsSwitches
    {
        /// <summary>
        /// The defaults are true except for Option3, Option7 and Option8; the fields are public and
        /// can be changed afterward.
        /// </summary>
        static TlsSwitches()
        {
            Option1 = true;
            Option2 = true;
            Option3 = false;
            Option4 = true;
            Option5 = true;
            Option6 = true;
            Option7 = false;
            Option8 = false;
            Option9 = true;
        }
        public static bool Option1;
        public static bool Option2;
        public static bool Option3;
        public static bool Option4;
        public static bool Option5;
        public static bool Option6;
        public static bool Option7;
        public static bool Option8;
        public static bool Option9;
    }
    internal static class ObjectExtensions
    {
        /// <summary>
        /// A null value yields the literal text "&lt;Null&gt;" rather than throwing.
        /// </summary>
        public static string ToStringOrNull(this object value)
        {
            if (value != null)
                return value.ToString();
            else
                return "<Null>";
        }
    }
}
