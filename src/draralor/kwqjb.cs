/*
 * Abstract base for keys that produce and check signatures. qjdxc hands the data to eqcec, and
 * msllk hands the data and a signature to okibh, each after calling rsaxt. Subclasses such as
 * edsnf decide in zewda which parameters they accept.
 */
namespace draralor
{
    using System.Security;
    using System.Security.Cryptography;

    using Rebex;
    using Rebex.Security.Certificates;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    [SecuritySafeCritical]
    internal abstract class kwqjb : hchpu, yjdbv, uphvw
    {
        protected kwqjb(kwwqv algorithmDescriptor) : base(algorithmDescriptor)
        {
        }

        public virtual byte[] qjdxc(byte[] data, cyshb parameters)
        {
            rsaxt();

            return eqcec(data, parameters);
        }

        public virtual bool msllk(byte[] data, byte[] signature, cyshb parameters)
        {
            rsaxt();

            return okibh(data, signature, parameters);
        }
    }
}
