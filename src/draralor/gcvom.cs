/*
 * Wraps an xlvtw awaiter for a non-generic Task: cfwer returns a copy of this struct, and wjfxm,
 * xkscg and qemiw pass straight through to xlvtw's piipi, xkscg and diwbn.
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
    internal struct gcvom : lafwr
    {
        private xlvtw awaiter;

        internal gcvom(Task task, bool continueOnCapturedContext) =>
            this.awaiter = new xlvtw(task, continueOnCapturedContext);
        public gcvom cfwer() => this;
        public bool wjfxm => this.awaiter.piipi;
        public void xkscg(Action continuation) => this.awaiter.xkscg(continuation);
        public void qemiw() => this.awaiter.diwbn();
    }
}
