/*
 * Awaits a non-generic Task: piipi reports completion, xkscg hands the continuation to ncohh.peqyj
 * with the stored context flag, and diwbn passes the task to izmys.wtton.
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
    internal struct xlvtw : lafwr
    {
        /// <summary>The task to await.</summary>
        private readonly Task task;

        /// <summary>
        /// True makes the continuation run on the SynchronizationContext that is current when xkscg
        /// is called, if there is one.
        /// </summary>
        private readonly bool continueOnCapturedContext;

        internal xlvtw(Task task, bool continueOnCapturedContext)
        {
            // The null check keeps task set for all later members, except in a default-constructed
            // struct.
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            this.task = task;
            this.continueOnCapturedContext = continueOnCapturedContext;
        }

        public bool piipi => this.task.IsCompleted;

        public void xkscg(Action continuation) => ncohh.peqyj(this.task, continuation, this.continueOnCapturedContext);

        public void diwbn() => izmys.wtton(this.task);
    }
}
