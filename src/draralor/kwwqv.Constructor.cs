using System;

namespace draralor
{
    internal partial class kwwqv
    {
        /// <summary>
        /// A descriptor that is usable whenever the BCrypt algorithms are (<see cref="ocloa"/>).
        /// </summary>
        public kwwqv(maaeu complexName, cssyz keyInfo, Func<kwwqv, hchpu> algFactory)
            : this(complexName, keyInfo, algFactory, () => true)
        {
        }
    }
}
