using System;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    /// <summary>
    /// Records the state machine type for a method. Inherited is false, so overrides do not carry
    /// it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal class odqzx : Attribute
    {
        private Type stateMachineType;

        public Type kcxsj
        {
            get => this.stateMachineType;
            // The setter is private, so the value is fixed by the constructor.
            private set => this.stateMachineType = value;
        }

        /// <summary>Initializes the attribute.</summary>
        /// <param name="stateMachineType">A <see cref="T:System.Type" /> that represents the state machine type used to implement the body of the asynchronous method.</param>
        public odqzx(Type stateMachineType)
        {
            this.kcxsj = stateMachineType;
        }
    }
}
