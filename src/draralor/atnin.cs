/*
 * Keeps the SynchronizationContext that was current when zfmob made the struct, and uses it to
 * report an exception; ibmro starts a state machine by calling its fxflf.
 */
using draralor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Threading;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    [HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
    internal struct atnin
    {
        /// <summary>
        /// Null when no context was current at creation, and in a default-constructed struct.
        /// </summary>
        private SynchronizationContext? synchronizationContext;

        public static atnin zfmob() =>
            new()
            {
                synchronizationContext = SynchronizationContext.Current
            };

        public void wzcso(Exception exception)
        {
            var state = new ExceptionState();
            state.exception = exception;

            if (this.synchronizationContext is not null)
            {
                // The exception then reaches eksur.bshsp on the context rather than the caller of
                // wzcso, which returns normally; with no context it is thrown here instead.
                this.synchronizationContext.Post(new SendOrPostCallback(state.Throw), null);

                return;
            }

            throw state.exception;
        }

        public void ibmro<TStateMachine>(ref TStateMachine stateMachine)
        where TStateMachine : kgcdj =>
            stateMachine.fxflf();

        private sealed class ExceptionState
        {
            public Exception exception;

            public ExceptionState() {}

            public void Throw(object? state)
            {
                eksur.bshsp(this.exception);
            }
        }
    }
}
