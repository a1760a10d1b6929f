using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Adds nothing to odqzx; only its name and namespace differ.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class AsyncStateMachineAttribute : draralor.odqzx
    {
        /// <summary>Initializes the attribute.</summary>
        /// <param name="stateMachineType">A <see cref="T:System.Type" /> that represents the state machine type used to implement the body of the asynchronous method.</param>
        public AsyncStateMachineAttribute(Type stateMachineType) : base(stateMachineType)
        {
        }
    }
}
