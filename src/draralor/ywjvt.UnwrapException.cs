namespace draralor
{
    internal partial class ywjvt
    {
        public static void wtkda(System.Exception exception)
        {
            xcuxk(null, exception);
        }

        public static void xcuxk(string errorMessage, System.Exception exception)
        {
            // Only the first inner exception of an AggregateException is inspected; the others are
            // ignored.
            if (exception is System.AggregateException)
                exception = exception.InnerException;
            if (exception == null || exception is fngsc)
                return;
            // A TaskCanceledException with no inner exception is treated as a plain cancellation
            // and ignored.
            if (exception is System.Threading.Tasks.TaskCanceledException && exception.InnerException == null)
                return;
            // Only imftc and vzywm go on to be unwrapped; every other type ends the method here.
            if (!(exception is imftc) && !(exception is vzywm))
                return;
            // The unwrapped inner exception is assigned to the local only, and the method then
            // returns without throwing.
            exception = exception.InnerException;
        }
    }
}
