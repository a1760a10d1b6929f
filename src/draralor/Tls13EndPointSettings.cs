/*
 * Bundles an endpoint's settings: its role, a timeouts object, the allowed protocol versions and a
 * services object. All are checked once in the full constructor and afterwards read through
 * properties with private setters. The two shorter constructors fill in defaults (jjpoe.bspdc, a
 * one-entry version list holding fwocq.ynsxv, and mskqc.ccwfx) and chain to the full constructor,
 * so every instance passes the same checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    internal class dzgdv
    {
        private jjpoe _timeouts;

        private IEnumerable<fwocq> _allowedTlsVersions;

        private mskqc _scopedServices;

        private exokn _endPointRole;


        // constructor

        public dzgdv(exokn endPointRole)
            :
            this(endPointRole, jjpoe.bspdc, new[] { fwocq.ynsxv }, mskqc.ccwfx)
        {
        }

        public dzgdv(exokn role, jjpoe timeoutInfo)
            :
            this(role, timeoutInfo, new[] { fwocq.ynsxv }, mskqc.ccwfx)
        {
        }

        public dzgdv(exokn endPointRole, jjpoe timeouts, IEnumerable<fwocq> allowedTlsVersions, mskqc scopedServices)
        {
            if (timeouts == null)
                throw new ArgumentNullException("timeouts");
            if (scopedServices == null)
                throw new ArgumentNullException("scopedServices");
            if (endPointRole == exokn.dauwx)
                throw new ArgumentException("endPointRole");
            // The list may hold other versions too, but it must contain fwocq.ynsxv at least once.
            if (!allowedTlsVersions.Any(version => version == fwocq.ynsxv))
                throw new ArgumentException("allowedVersions");

            bbzaz = endPointRole;
            kryml = timeouts;
            // The enumerable reference is stored as given, so rytnl reads through to whatever
            // sequence the caller passed in.
            rytnl = allowedTlsVersions;
            gputa = scopedServices;
        }
        public jjpoe kryml
        {
            get { return _timeouts; }

            private set { _timeouts = value; }
        }
        public IEnumerable<fwocq> rytnl
        {
            get { return _allowedTlsVersions; }

            private set { _allowedTlsVersions = value; }
        }
        public mskqc gputa
        {
            get { return _scopedServices; }

            private set { _scopedServices = value; }
        }
        public exokn bbzaz
        {
            get { return _endPointRole; }

            private set { _endPointRole = value; }
        }
    }
}
