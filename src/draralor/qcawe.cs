/*
 * Wraps an lnbnq<T0> awaiter for a Task<T0>: tulbk returns a copy of this struct, and vlhcx, xkscg
 * and kxilg pass straight through to the inner awaiter's itctl, xkscg and zjnkz, the last
 * returning the T0 result.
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
    internal struct qcawe<T0> : lafwr
    {
        private lnbnq<T0> awaiter;

        internal qcawe(Task<T0> task, bool continueOnCapturedContext) =>
            this.awaiter = new lnbnq<T0>(task, continueOnCapturedContext);
        public qcawe<T0> tulbk() => this;
        public bool vlhcx => this.awaiter.itctl;
        public void xkscg(Action continuation) => this.awaiter.xkscg(continuation);
        public T0 kxilg() => this.awaiter.zjnkz();
    }
}
