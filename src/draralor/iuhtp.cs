/*
 * Converts RSA keys between PrivateKeyInfo or PublicKeyInfo objects and a flat binary blob. The
 * blob is a header of integer fields followed by the raw key arrays. Writing goes through
 * CreateKeyBlob, which validates the RSAParameters and lays out the fields with estfw. Reading
 * goes through ReadKeyBlob, which checks the leading marker against the requested kind and slices
 * the arrays out using the header lengths. yoeuz holds one shared instance, and the class keeps no
 * per-call state.
 */
namespace draralor
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    internal class iuhtp : dywdu, jymzq, uufft
    {
        #region Constants

        private const string InvalidRsaParameters = "Invalid rsa parameters.";
        private const string ExpectedPrivateKeyBlob = "Expected (full) BCRYPT_RSAKEY_BLOB with private key.";
        private const string ExpectedPublicKeyBlob = "Expected BCRYPT_RSAKEY_BLOB with public key.";

        #endregion

        public PrivateKeyInfo ufnqg(byte[] keyBlob)
        {
            var parameters = ReadKeyBlob(keyBlob, true);

            return new PrivateKeyInfo(parameters);
        }

        public byte[] ntpzf(PrivateKeyInfo privateKeyInfo)
        {
            if (privateKeyInfo == null)
            {
                throw new ArgumentNullException(nameof(privateKeyInfo));   
            }

            var parameters = privateKeyInfo.GetRSAParameters();
            return CreateKeyBlob(ref parameters, true);
        }

        public PublicKeyInfo ufhbc(byte[] keyBlob)
        {
            var parameters = ReadKeyBlob(keyBlob, isPrivate: false);

            return new PublicKeyInfo(parameters);
        }

        public byte[] xyoir(PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
            {
                throw new ArgumentNullException(nameof(publicKeyInfo));
            }

            var parameters = publicKeyInfo.GetRSAParameters();
            return CreateKeyBlob(ref parameters, false);
        }

        private byte[] CreateKeyBlob(ref RSAParameters parameters, bool isPrivate)
        {
            ValidatePublicParameters(ref parameters);

            if (isPrivate)
            {
                ValidatePrivateParameters(ref parameters);
            }

            // The header size comes from the layout of the jnrsv.bfv struct. A public key with a
            // 3-byte exponent and a 256-byte modulus needs that header plus 259 bytes, and a
            // private key adds the lengths of P and Q.
            var size = Marshal.SizeOf(typeof(jnrsv.bfv)) + parameters.Exponent.Length + parameters.Modulus.Length;
            if (isPrivate)
            {
                size += parameters.P.Length + parameters.Q.Length;
            }

            var keyBlob = new byte[size];
            var writer = new estfw(keyBlob);

            // The first header value marks the blob as private or public.
            var magic = isPrivate ? 843141970 : 826364754;
            writer.tuhbq(magic);

            // The bit length is the modulus byte count times eight, so a 256-byte modulus is
            // recorded as 2048 even when its leading byte is zero.
            var bitLength = parameters.Modulus.Length * 8;
            writer.tuhbq(bitLength);

            writer.tuhbq(parameters.Exponent.Length);
            writer.tuhbq(parameters.Modulus.Length);

            // Public blobs still carry both prime length fields, written as zero, so the header
            // has the same shape for both kinds.
            writer.tuhbq(isPrivate ? parameters.P.Length : 0);
            writer.tuhbq(isPrivate ? parameters.Q.Length : 0);

            writer.rhmls(parameters.Exponent);
            writer.rhmls(parameters.Modulus);

            // Only Exponent, Modulus, P and Q are written, so DP, DQ, InverseQ and D are not part
            // of blobs produced here.
            if (!isPrivate)
            {
                return keyBlob;
            }

            writer.rhmls(parameters.P);
            writer.rhmls(parameters.Q);

            return keyBlob;
        }
        
        private static void ValidatePublicParameters(ref RSAParameters parameters)
        {
            // Only null is rejected, so zero-length arrays pass and produce zero length fields.
            if (parameters.Exponent == null || parameters.Modulus == null)
            {
                throw new CryptographicException(InvalidRsaParameters);
            }
        }

        private static void ValidatePrivateParameters(ref RSAParameters parameters)
        {
            if (parameters.P == null || parameters.Q == null)
            {
                throw new CryptographicException(InvalidRsaParameters);
            }
        }

        private RSAParameters ReadKeyBlob(byte[] keyBlob, bool isPrivate)
        {
            if (keyBlob == null)
            {
                throw new ArgumentNullException(nameof(keyBlob));
            }

            var parameters = default(RSAParameters);

            var reader = new estfw(keyBlob);
            ValidateMagic(reader, isPrivate);

            // Reads the bit-length field and discards it, so array sizes come only from the four
            // length fields that follow.
            reader.lywwb();
            var exponentLength = reader.lywwb();
            var modulusLength = reader.lywwb();
            var prime1Length = reader.lywwb();
            var prime2Length = reader.lywwb();

            parameters.Exponent = reader.apvlw(exponentLength);
            parameters.Modulus = reader.apvlw(modulusLength);

            if (!isPrivate)
            {
                return parameters;
            }

            // Private blobs are read as P, Q, DP, DQ, InverseQ and D in that order. DP and
            // InverseQ are sized by the first prime length, DQ by the second and D by the modulus
            // length, so a private blob must hold those four arrays after Q.
            parameters.P = reader.apvlw(prime1Length);
            parameters.Q = reader.apvlw(prime2Length);

            parameters.DP = reader.apvlw(prime1Length);
            parameters.DQ = reader.apvlw(prime2Length);

            parameters.InverseQ = reader.apvlw(prime1Length);
            parameters.D = reader.apvlw(modulusLength);

            return parameters;
        }

        private void ValidateMagic(estfw reader, bool isPrivate)
        {
            var magic = reader.lywwb();

            // Only the marker for the requested kind is accepted, so a blob of the other kind
            // fails here rather than being parsed with the wrong layout.
            if (isPrivate && magic != 859919186)
            {
                throw new CryptographicException(ExpectedPrivateKeyBlob);
            }

            if (!isPrivate && magic != 826364754)
            {
                throw new CryptographicException(ExpectedPublicKeyBlob);
            }
        }
    }
}
