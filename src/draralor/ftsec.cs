/*
 * Derives key material from a secret agreed between a private key handle and another party's key
 * handle, using the BCrypt secret-agreement and key-derivation calls. DeriveKeyMaterial picks one
 * of four derivation names. Each branch agrees a fresh secret, collects its optional inputs into a
 * list of jinkr buffers and passes them to DeriveKey. DeriveKey first asks for the output size and
 * then fills a buffer of that size. Both key handles are kept for the object's lifetime, while
 * each agreed secret is disposed when its derivation returns.
 */
using System.Security.Cryptography;
using System.Security;
using System.Collections.Generic;

using Rebex.Security.Cryptography;

namespace draralor
{
    [SecuritySafeCritical]
    internal class ftsec : KeyMaterialDeriver
    {
        /// <summary>
        /// The TLS_PRF seed must be exactly 64 bytes (two 32-byte halves); DeriveTlsPrf rejects 63
        /// or 65 bytes alike.
        /// </summary>
        private const int TlsPrfSeedLength = 2 * 32;
        private readonly jnrsv.bga otherKeyHandle;
        private readonly jnrsv.bga privateKeyHandle;
        /// <summary>
        /// Each AgreeSecret call overwrites this with the newest agreed secret, which the calling
        /// derive method then disposes through its using block.
        /// </summary>
        private jnrsv.bgb sharedSecretHandle;

        public ftsec(jnrsv.bga privateKeyHandle, jnrsv.bga otherKeyHandle)
        {
            this.privateKeyHandle = privateKeyHandle;
            this.otherKeyHandle = otherKeyHandle;
        }

        [SecuritySafeCritical]
        private void ReleaseOtherKey()
        {
            this.otherKeyHandle.Dispose();
        }

        /// <summary>
        /// Disposes the other-party key handle only when disposing is true; the private key handle
        /// is not disposed here, and base cleanup runs in both cases.
        /// </summary>
        internal override void xltsb(bool disposing)
        {
            if (disposing)
            {
                ReleaseOtherKey();
            }

            base.xltsb(disposing);
        }

        public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
        {
            // Matching is exact and case-sensitive, so a name such as "hash" throws before any
            // secret is agreed.
            switch (parameters.KeyDerivationFunction)
            {
                case "HASH":
                    return DeriveHash(parameters);

                case "HMAC":
                    return DeriveHmac(parameters);

                case "TLS_PRF":
                    return DeriveTlsPrf(parameters);

                case "TRUNCATE":
                    return DeriveTruncate();

                default:
                    throw new CryptographicException("Unsupported key derivation function.");
            }
        }

        private byte[] DeriveTruncate()
        {
            using (var secretHandle = AgreeSecret())
            {
                // Passes no buffer list, so DeriveKey sends the fixed qfwjv.uchpj descriptor
                // instead of a built one.
                return DeriveKey(null, secretHandle, "TRUNCATE");
            }
        }

        private byte[] DeriveHmac(KeyDerivationParameters parameters)
        {
            using (var secretHandle = AgreeSecret())
            {
                var hmacParams = new List<jinkr>();

                // The loop body runs once. It adds buffers in a fixed order (hash algorithm,
                // secret prepend, secret append, then HMAC key), and each is added only when set.
                do
                {
                    AddHashAlgorithm(parameters, hmacParams);
                    AddSecretPrepend(parameters, hmacParams);
                    AddSecretAppend(parameters, hmacParams);

                    if (parameters.HmacKey != null && parameters.HmacKey.Length != 0)
                    {
                        var hmacKey = new jinkr(jnrsv.bfe.rewlr, parameters.HmacKey);
                        hmacParams.Add(hmacKey);
                    }
                }
                while (false);

                return DeriveKey(hmacParams, secretHandle, "HMAC");
            }
        }

        private byte[] DeriveTlsPrf(KeyDerivationParameters parameters)
        {
            // Label and seed are both validated before the key handles are used, so bad input
            // throws without agreeing a secret.
            if (parameters.vbglk == null || parameters.vbglk.Length == 0)
            {
                throw new CryptographicException("Label required.");
            }

            if (parameters.pfbrq == null || parameters.pfbrq.Length != TlsPrfSeedLength)
            {
                throw new CryptographicException("Invalid seed.");
            }

            using (var secretHandle = AgreeSecret())
            {
                var tlsPrfParams = new List<jinkr>();

                // LPWSTR pwszLabel
                var label = new jinkr(jnrsv.bfe.uuveo, parameters.vbglk);

                // PUCHAR pbSeed
                var seed = new jinkr(jnrsv.bfe.qmcfl, parameters.pfbrq);

                // Label and seed are always sent; the extra value and the hash algorithm follow
                // only when nonzero.
                tlsPrfParams.AddRange(new jinkr[] { label, seed });

                if (parameters.pjfgi != 0)
                {
                    var extra = new jinkr(jnrsv.bfe.jrnxj, parameters.pjfgi);
                    tlsPrfParams.Add(extra);
                }

                AddHashAlgorithm(parameters, tlsPrfParams);

                return DeriveKey(tlsPrfParams, secretHandle, "TLS_PRF");
            }
        }

        private static byte[] DeriveKey(List<jinkr> bufferParams, jnrsv.bgb secretHandle, string kdf)
        {
            uint num;

            // A null list leaves box null, which the using statement accepts, and the qfwjv.uchpj
            // descriptor is used in its place.
            using (var box = (bufferParams != null ? new qfwjv(bufferParams) : (default(qfwjv))))
            {
                var bufferDesc = (box != null) ? box.uneot() : qfwjv.uchpj;
                // The first call passes no output array and zero length, so num receives the
                // needed size. The second call fills an array of exactly that size, and both run
                // inside the using so box stays alive while bufferDesc is in use.
                uint num2 = jnrsv.BCryptDeriveKey(secretHandle, kdf, ref bufferDesc, null, 0u, out num, 0u);
                CheckStatus(num2);
                var array = new byte[num];
                num2 = jnrsv.BCryptDeriveKey(secretHandle, kdf, ref bufferDesc, array, num, out num, 0u);
                CheckStatus(num2);

                return array;
            }
        }

        private byte[] DeriveHash(KeyDerivationParameters parameters)
        {
            using (var secretHandle = AgreeSecret())
            {
                var hashParams = new List<jinkr>();

                // Same order as the HMAC branch but without the HMAC key; the body runs once.
                do
                {
                    AddHashAlgorithm(parameters, hashParams);
                    AddSecretPrepend(parameters, hashParams);
                    AddSecretAppend(parameters, hashParams);
                }
                while (false);

                return DeriveKey(hashParams, secretHandle, "HASH");
            }
        }

        private static void AddSecretAppend(KeyDerivationParameters parameters, List<jinkr> list)
        {
            // Null and empty arrays are both skipped, so an empty append sends no buffer.
            if (parameters.SecretAppend != null && parameters.SecretAppend.Length != 0)
            {
                var secretAppend = new jinkr(jnrsv.bfe.dswmj, parameters.SecretAppend);
                list.Add(secretAppend);
            }
        }

        private static void AddSecretPrepend(KeyDerivationParameters parameters, List<jinkr> list)
        {
            if (parameters.SecretPrepend != null && parameters.SecretPrepend.Length != 0)
            {
                var secretPrepend = new jinkr(jnrsv.bfe.wkptm, parameters.SecretPrepend);
                list.Add(secretPrepend);
            }
        }

        private static void AddHashAlgorithm(KeyDerivationParameters parameters, List<jinkr> list)
        {
            // Zero adds nothing; any other value is sent as its ToString text.
            if (parameters.HashAlgorithm != 0)
            {
                var hashAlgorithm = new jinkr(jnrsv.bfe.juuov, parameters.HashAlgorithm.ToString());
                list.Add(hashAlgorithm);
            }
        }

        private static void CheckStatus(uint status)
        {
            jnrsv.usxkn(status);
        }

        private jnrsv.bgb AgreeSecret()
        {
            // Every call runs a new agreement, and its status goes through CheckStatus before the
            // handle is returned.
            uint num = jnrsv.BCryptSecretAgreement(privateKeyHandle, otherKeyHandle, out sharedSecretHandle, 0u);
            CheckStatus(num);

            return sharedSecretHandle;
        }
    }
}
