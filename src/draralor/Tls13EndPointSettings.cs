using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// Holds the settings for one TLS 1.3 endpoint; every value is checked once in the full
    /// constructor and only readable afterwards.
    /// </summary>
    internal class Tls13EndPointSettings
    {
        private jjpoe _timeouts;

        private IEnumerable<fwocq> _allowedTlsVersions;

        private mskqc _scopedServices;

        private exokn _endPointRole;


        // constructor

        public Tls13EndPointSettings(exokn endPointRole)
            :
            this(endPointRole, jjpoe.bspdc, new[] { fwocq.ynsxv }, mskqc.ccwfx)
        {
        }

        /// <summary>
        /// Uses the same default version list and scoped services as the role-only constructor,
        /// with the caller's timeouts.
        /// </summary>
        public Tls13EndPointSettings(exokn role, jjpoe timeoutInfo)
            :
            this(role, timeoutInfo, new[] { fwocq.ynsxv }, mskqc.ccwfx)
        {
        }

        public Tls13EndPointSettings(exokn endPointRole, jjpoe timeouts, IEnumerable<fwocq> allowedTlsVersions, mskqc scopedServices)
        {
            // Null timeouts or services are rejected here so the properties never hold null.
            if (timeouts == null)
                throw new ArgumentNullException("timeouts");
            if (scopedServices == null)
                throw new ArgumentNullException("scopedServices");
            // The role exokn.dauwx is refused, so every instance carries one of the other roles.
            if (endPointRole == exokn.dauwx)
                throw new ArgumentException("endPointRole");
            // The version list must contain fwocq.ynsxv; an empty list fails this check. A null
            // list throws from Any rather than with a named argument error.
            if (!allowedTlsVersions.Any(version => version == fwocq.ynsxv))
                throw new ArgumentException("allowedVersions");

            EndPointRole = endPointRole;
            Timeouts = timeouts;
            // The sequence is stored as given, so a lazy or mutable source is enumerated again by
            // each reader.
            AllowedTlsVersions = allowedTlsVersions;
            ScopedServices = scopedServices;
        }
        public jjpoe Timeouts
        {
            get { return _timeouts; }

            private set { _timeouts = value; }
        }
        public IEnumerable<fwocq> AllowedTlsVersions
        {
            get { return _allowedTlsVersions; }

            private set { _allowedTlsVersions = value; }
        }
        public mskqc ScopedServices
        {
            get { return _scopedServices; }

            private set { _scopedServices = value; }
        }
        public exokn EndPointRole
        {
            get { return _endPointRole; }

            private set { _endPointRole = value; }
        }
    }
}
