/*
 * Generic form of a TaskCompletionSource-backed task: hdlew creates it, baklo exposes the
 * Task<T0>, ctfqv completes it with a result, mvpvt fails or cancels it, and krudo starts a state
 * machine through fxflf.
 */
using draralor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Threading.Tasks;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    [HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
    internal struct xklji<T0>
    {
        /// <summary>
        /// Null in a default struct, so instances come from hdlew.
        /// </summary>
        private TaskCompletionSource<T0> completionSource;

        public Task<T0> baklo => this.completionSource.Task;

        public static xklji<T0> hdlew() =>
            new()
            {
                completionSource = new()
            };

        public void ctfqv(T0 result)
        {
            this.completionSource.SetResult(result);
        }

        public void mvpvt(Exception exception)
        {
            // Cancellation exceptions, derived types included, cancel the task instead of storing
            // the exception.
            if (exception is OperationCanceledException)
            {
                this.completionSource.SetCanceled();
            }
            else
            {
                this.completionSource.SetException(exception);
            }
        }

        public void krudo<TStateMachine>(ref TStateMachine stateMachine)
        where TStateMachine : kgcdj =>
            stateMachine.fxflf();
    }
}
