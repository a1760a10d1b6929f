using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// How an izqwi completes its TaskCompletionSource (directly, or through a helper).
    /// </summary>
    internal interface edvfw<T0>
    {
        bool xuhrs(T0 value, TaskCompletionSource<T0> task);

        void gqqun(T0 value, TaskCompletionSource<T0> task);

        bool ximau(IEnumerable<Exception> exceptions, TaskCompletionSource<T0> task);

        bool dxhuz(Exception exception, TaskCompletionSource<T0> task);

        void nsoxz(IEnumerable<Exception> exceptions, TaskCompletionSource<T0> task);

        void lofqg(Exception exception, TaskCompletionSource<T0> task);

        bool irzip(TaskCompletionSource<T0> task);

        void awdnu(TaskCompletionSource<T0> task);
    }
}
