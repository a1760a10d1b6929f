/*
 * Reads one of three identifier forms as a yxqtu element: the qprjn call picks from its tag which
 * form to create, and the other yxqtu calls are forwarded to that element in current; nykwa
 * converts the created form into a SubjectIdentifier.
 */
using draralor;
using Rebex;
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    internal class fiufh : yxqtu
    {
        private ujpzc issuerAndSerialNumber;

        private aqmmx subjectKeyIdentifier;

        private lkkpw originatorKey;

        /// <summary>
        /// Null until qprjn runs; the forwarding methods then return null or do nothing, but tofpd
        /// needs it set.
        /// </summary>
        private yxqtu current;

        public fiufh() {}

        /// <summary>
        /// Checks the forms in a fixed order, issuer-and-serial first and originator key last, and
        /// returns null when qprjn never created one.
        /// </summary>
        public SubjectIdentifier nykwa()
        {
            if (this.issuerAndSerialNumber is not null)
            {
                return new SubjectIdentifier(this.issuerAndSerialNumber);
            }

            if (this.subjectKeyIdentifier is not null)
            {
                return new SubjectIdentifier(this.subjectKeyIdentifier);
            }

            if (this.originatorKey is not null)
            {
                return new SubjectIdentifier(this.originatorKey);
            }

            return null;
        }

        void yxqtu.qprjn(qliey type, bool constructed, int tag)
        {
            // Passes (qliey)(-1) as the first argument, unlike the single-form classes, which pass
            // qliey.xhsvy.
            mmqvf.sbzcg((qliey)(-1), type, constructed);

            switch (tag)
            {
                case 0:
                    this.current = this.issuerAndSerialNumber = new ujpzc();
                    break;

                case 65536:
                    this.subjectKeyIdentifier = new aqmmx();

                    // The key identifier and originator key go into rjvwe wrappers numbered 0 and
                    // 1; tag 0 keeps the ujpzc itself.
                    this.current = new rjvwe(this.subjectKeyIdentifier, 0, qliey.vyujs);

                    break;

                case 65537:
                    this.originatorKey = new lkkpw();

                    this.current = new rjvwe(this.originatorKey, 1, qliey.xhsvy);
                    break;

                default:
                    this.current = tqlpx.mudmm;
                    break;
            }

            // The chosen element also gets this same qprjn call, so it sees the header that
            // selected it.
            this.current.qprjn(type, constructed, tag);
        }

        yxqtu yxqtu.rxaer(qliey type, bool constructed, int index)
        {
            if (this.current is not null)
            {
                return this.current.rxaer(type, constructed, index);
            }

            return null;
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
            if (this.current is not null)
            {
                this.current.dgiwg(buffer, offset, count);
            }
        }

        void yxqtu.bzrvn()
        {
            if (this.current is not null)
            {
                this.current.bzrvn();
            }
        }

        void yxqtu.tofpd(gxcsx writer)
        {
            this.current.tofpd(writer);
        }
    }
}
