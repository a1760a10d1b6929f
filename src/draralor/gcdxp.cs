/*
 * Turns the RSA public key inside a PublicKeyInfo into a little-endian key blob made of a fixed
 * header, the bit length, a 4-byte exponent and the modulus.
 */
using System;
using System.Runtime.InteropServices;

using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
    internal class gcdxp : uufft
    {
        public byte[] xyoir(PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
            {
                throw new ArgumentNullException("publicKeyInfo");
            }

            var rsaParameters = publicKeyInfo.GetRSAParameters();

            return BuildPublicKeyBlob(ref rsaParameters);
        }

        private byte[] BuildPublicKeyBlob(ref System.Security.Cryptography.RSAParameters parameters)
        {
            qkruf.jefjs(ref parameters);

            int cb = Marshal.SizeOf(typeof(zhupu.bgk)) + parameters.Modulus.Length;
            byte[] array = new byte[cb];
            var writer = new estfw(array);

            do
            {
                // BLOB_HEADER
                writer.inwhm(6); // bType
                writer.inwhm(2); // bVersion
                writer.kyejl(0); // reserved

                writer.tuhbq(0xA400); // aiKeyAlg

                writer.tuhbq(0x31415352); // BCRYPT_RSAPUBLIC_MAGIC

                // The bit length is the modulus byte count times 8; for example, a 256-byte
                // modulus gives 2048.
                int num = ((parameters.Modulus.Length) * 8);
                writer.tuhbq(num); // BITLEN

                byte[] exponent = new byte[4];
                // The exponent is right-aligned into 4 bytes and then reversed, so 01 00 01
                // becomes 00 01 00 01 and then 01 00 01 00. An exponent longer than 4 bytes makes
                // the start index negative, and Array.Copy throws.
                Array.Copy(parameters.Exponent, 0, exponent, exponent.Length - parameters.Exponent.Length, parameters.Exponent.Length);
                Array.Reverse(exponent, 0, exponent.Length);
                writer.rhmls(exponent); // cbPubExp

                byte[] modulus = kifgr.hfywh(parameters.Modulus, 0, parameters.Modulus.Length);
                // Reversed so the modulus, like the exponent, is written least significant byte
                // first.
                Array.Reverse(modulus, 0, modulus.Length);
                writer.rhmls(modulus);
            }
            while (false);

            return writer.mtbyb();
        }
    }
}
