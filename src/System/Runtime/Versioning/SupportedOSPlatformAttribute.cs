using System;

namespace System.Runtime.Versioning
{
    /// <summary>
    /// Carries no data; the platform string is not kept.
    /// </summary>
    internal class SupportedOSPlatformAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SupportedOSPlatformAttribute"/> class.
        /// </summary>
        public SupportedOSPlatformAttribute(string platform)
        {
        }
    }
}
