/*
 * Key type that produces and checks signatures in the same way as kwqjb. For the tqgby.zocqg kind
 * it accepts every hash except MD5SHA1, whatever the key size.
 */
namespace draralor
{
    using System.Security;

    using Rebex;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    [SecuritySafeCritical]
    internal class udbem : hchpu, yjdbv, uphvw
    {
        public udbem(kwwqv algorithmDescriptor) : base(algorithmDescriptor)
        {
        }

        public override bool zewda(cyshb parameters)
        {
            // Unlike the other zewda overrides, this one calls rsaxt before inspecting the
            // parameters, so exceptions from rsaxt surface even for kinds that would return false.
            rsaxt();

            if (parameters.owuht == tqgby.zocqg)
            {
                return parameters.zsldd != Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1;
            }

            return false;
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
