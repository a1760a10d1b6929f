/*
 * Awaits a Task<T0>: itctl reports completion, xkscg schedules a continuation through ncohh.peqyj
 * with the stored context flag, and zjnkz obtains the result via izmys.rsvfq.
 */
using draralor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Threading.Tasks;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    [HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
    internal struct lnbnq<T0> : lafwr
    {
        /// <summary>The task being awaited.</summary>
        private readonly Task<T0> task;

        private readonly bool continueOnCapturedContext;

        internal lnbnq(Task<T0> task, bool continueOnCapturedContext)
        {
            // A null task is rejected here, so the members below use it without checks; a
            // default-constructed struct still holds a null task.
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            this.task = task;
            this.continueOnCapturedContext = continueOnCapturedContext;
        }

        public bool itctl => this.task.IsCompleted;

        public void xkscg(Action continuation) => ncohh.peqyj(this.task, continuation, this.continueOnCapturedContext);

        public T0 zjnkz() => izmys.rsvfq<T0>(this.task);
    }
}
