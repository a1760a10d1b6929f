/*
 * Holds either an issuer-and-serial-number (ujpzc) or a subject key identifier (aqmmx), along with
 * the yxqtu element that wraps it; zlvxo returns that element and ixnaq converts the held form
 * into a SubjectIdentifier.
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
    internal class eakat
    {
        private ujpzc issuerAndSerialNumber;

        private aqmmx subjectKeyIdentifier;

        private yxqtu element;

        public eakat(ujpzc issuerAndSerialNumber)
        {
            this.issuerAndSerialNumber = issuerAndSerialNumber;
            // The position constructor builds the same rjvwe wrappers, 0 with qliey.xhsvy here and
            // 2 with qliey.vyujs for the key identifier, so a form gets one element however it is
            // made.
            this.element = new rjvwe(this.issuerAndSerialNumber, 0, qliey.xhsvy);
        }

        public eakat(aqmmx subjectKeyIdentifier)
        {
            this.subjectKeyIdentifier = subjectKeyIdentifier;
            this.element = new rjvwe(this.subjectKeyIdentifier, 2, qliey.vyujs);
        }

        public SubjectIdentifier ixnaq()
        {
            if (this.issuerAndSerialNumber is not null)
            {
                return new SubjectIdentifier(this.issuerAndSerialNumber);
            }

            if (this.subjectKeyIdentifier is not null)
            {
                return new SubjectIdentifier(this.subjectKeyIdentifier);
            }

            // Only reached when neither form was set, as after the position constructor's default
            // branch.
            return null;
        }

        public eakat(int position)
        {
            switch (position)
            {
                case 65536:
                    this.issuerAndSerialNumber = new ujpzc();
                    this.element = new rjvwe(this.issuerAndSerialNumber, 0, qliey.xhsvy);
                    break;

                case 65538:
                    this.subjectKeyIdentifier = new aqmmx();
                    this.element = new rjvwe(this.subjectKeyIdentifier, 2, qliey.vyujs);
                    break;

                case 65537:
                default:
                    // Any other position, 65537 included, leaves both identifier fields null, so
                    // ixnaq returns null for such an instance.
                    this.element = tqlpx.mudmm;
                    break;
            }
        }

        public yxqtu zlvxo()
        {
            return this.element;
        }
    }
}
