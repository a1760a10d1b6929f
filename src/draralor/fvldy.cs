using System.Threading;

namespace draralor
{
    /// <summary>
    /// A thread-safe flag: only one caller succeeds in setting it, and one in clearing it.
    /// </summary>
    internal sealed class fvldy
    {
        private int state;

        /// <summary>Whether the flag is set.</summary>
        public bool akfzm
        {
            get { return Volatile.Read(ref state) == 1; }
        }

        /// <summary>Whether the flag is clear.</summary>
        public bool mfuns
        {
            get { return Volatile.Read(ref state) == 0; }
        }

        /// <summary>Sets the flag; true when this call set it.</summary>
        public bool gesqn()
        {
            return Interlocked.CompareExchange(ref state, 1, 0) == 0;
        }

        /// <summary>Clears the flag; true when this call cleared it.</summary>
        public bool ofmzz()
        {
            return Interlocked.CompareExchange(ref state, 0, 1) == 1;
        }
    }
}
