/*
 * Backs a non-generic Task with a TaskCompletionSource: xsvap creates it, vnlor exposes the task,
 * nwoom completes it, hookg fails or cancels it, and puypj starts a state machine through fxflf.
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
    internal struct udvpl
    {
        /// <summary>
        /// Null in a default struct; create instances with xsvap.
        /// </summary>
        private TaskCompletionSource<object?> completionSource;

        public Task vnlor => this.completionSource.Task;

        public static udvpl xsvap() =>
            new()
            {
                completionSource = new()
            };

        public void nwoom()
        {
            this.completionSource.SetResult(default);
        }

        public void hookg(Exception exception)
        {
            // Any OperationCanceledException, including derived types, marks the task canceled and
            // drops the exception object.
            if (exception is OperationCanceledException)
            {
                this.completionSource.SetCanceled();
            }
            else
            {
                this.completionSource.SetException(exception);
            }
        }

        public void puypj<TStateMachine>(ref TStateMachine stateMachine)
        where TStateMachine : kgcdj =>
            stateMachine.fxflf();
    }
}
