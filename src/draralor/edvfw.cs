using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Every member takes the completion source explicitly, so one handler can serve many sources.
    /// The Try variants return false instead of throwing when the source has already completed.
    /// </summary>
    internal interface edvfw<T>
    {
        bool xuhrs(T result, TaskCompletionSource<T> source);
        void gqqun(T result, TaskCompletionSource<T> source);
        bool ximau(IEnumerable<Exception> exceptions, TaskCompletionSource<T> source);
        bool dxhuz(Exception exception, TaskCompletionSource<T> source);
        void nsoxz(IEnumerable<Exception> exceptions, TaskCompletionSource<T> source);
        void lofqg(Exception exception, TaskCompletionSource<T> source);
        bool irzip(TaskCompletionSource<T> source);
        void awdnu(TaskCompletionSource<T> source);
    }
}
