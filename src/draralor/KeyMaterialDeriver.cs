/*
 * Derives session keys from a shared secret, an exchange hash and a session id. A SecretHasher
 * hashes bytes placed around its secret: either a length-prefixed secret fed to a hash transform,
 * or an agreement object's secret with a byte prefix in front. CreateKeyGenerator binds a hasher
 * to an exchange hash and a session id. DeriveKey then calls Hash repeatedly, chaining earlier
 * digests, until the requested length is filled. Release disposes what the hasher holds, so it
 * comes after the last derivation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal abstract class SecretHasher
    {
        /// <summary>
        /// Returns the digest of prefix, then the hasher's secret, then suffix; a null prefix or
        /// suffix is left out.
        /// </summary>
        public abstract byte[] Hash(byte[] prefix, byte[] suffix);

        public abstract void Release();

        public SessionKeyGenerator CreateKeyGenerator(byte[] exchangeHash, byte[] sessionId)
        {
            return new SessionKeyGenerator(this, exchangeHash, sessionId);
        }
    }

    internal class SessionKeyGenerator
    {
        private readonly SecretHasher hasher;
        private readonly byte[] exchangeHash;
        private readonly byte[] sessionId;

        public SessionKeyGenerator(SecretHasher deriver, byte[] H, byte[] session_id)
        {
            hasher = deriver;
            exchangeHash = H;
            sessionId = session_id;
        }

        /// <summary>
        /// Different letters give different keys from the same inputs. When one digest is shorter
        /// than keyLength, the next is taken over H followed by every earlier digest. For example,
        /// keyLength 40 with 32-byte digests copies all 32 bytes of K1, then 8 bytes of HASH(secret
        /// || H || K1).
        /// </summary>
        public byte[] DeriveKey(char letter, int keyLength)
        {
            if (keyLength == 0)
                return new byte[0];

            var ms = new MemoryStream();

            // Key = HASH (K || H || letter || session_id)
            ms.Write(exchangeHash, 0, exchangeHash.Length);
            ms.WriteByte((byte)letter);
            ms.Write(sessionId, 0, sessionId.Length);

            var key = hasher.Hash(null, ms.ToArray());

            // Key is too short, feed more data to it until it's long enough.
            ms.SetLength(exchangeHash.Length); // 'hide' old data in buffer, but don't allocate new buffer
            var result = new byte[keyLength]; // allocate memory for final result beforehand to avoid temporary allocations
            for (int i = 0; ;)
            {
                // The last block is cut to the bytes still missing.
                int length = Math.Min(key.Length, keyLength - i);
                Array.Copy(key, 0, result, i, length);
                i += length;
                if (i == keyLength)
                    break;

                // The buffer keeps growing, so a third block would hash H || K1 || K2.
                ms.Write(key, 0, key.Length);
                key = hasher.Hash(null, ms.ToArray());
            }

            return result;
        }
    }

    internal class HashSecretHasher : SecretHasher
    {
        private readonly IHashTransform hash;
        private readonly byte[] secret;
        private readonly byte[] secretLength;

        public HashSecretHasher(HashingAlgorithmId algId, byte[] secret)
        {
            this.hash = new HashingAlgorithm(algId).CreateTransform();
            this.secret = secret;
            // The secret is hashed after its length as four big-endian bytes. BitConverter yields
            // native order, so the bytes are reversed on little-endian machines.
            this.secretLength = BitConverter.GetBytes(secret.Length);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(secretLength, 0, secretLength.Length);
        }

        public override byte[] Hash(byte[] prefix, byte[] suffix)
        {
            if (prefix != null)
                this.hash.Process(prefix, 0, prefix.Length);

            this.hash.Process(this.secretLength, 0, this.secretLength.Length);
            this.hash.Process(this.secret, 0, this.secret.Length);
            if (suffix != null)
                this.hash.Process(suffix, 0, suffix.Length);

            byte[] result = this.hash.GetHash();
            // Reset lets the same transform serve the next call to Hash.
            this.hash.Reset();
            return result;
        }

        public override void Release()
        {
            this.hash.Dispose();
        }
    }

    internal class AgreementSecretHasher : SecretHasher
    {
        private readonly KeyMaterialDeriver deriver;
        private readonly AsymmetricKeyAlgorithm algorithm;
        private readonly HashingAlgorithmId hashAlgorithm;
        private byte[] secretPrefix;

        public AgreementSecretHasher(KeyMaterialDeriver deriver, AsymmetricKeyAlgorithm algorithm, HashingAlgorithmId hashAlg)
        {
            this.deriver = deriver;
            this.algorithm = algorithm;
            this.hashAlgorithm = hashAlg;
            this.secretPrefix = new byte[0];
        }

        /// <summary>
        /// Builds the bytes placed before the agreed secret. These are four bytes with only the
        /// last one set, to the low byte of the adjusted value, plus padding zero bytes. A positive
        /// padding is subtracted, so value 33 with padding 1 gives 0,0,0,32. A negative padding is
        /// added and appended as zeros, so value 33 with padding -1 gives 0,0,0,34,0.
        /// </summary>
        public void SetSecretPrefix(int value, int padding)
        {
            if (padding < 0)
            {
                padding = -padding;
                value += padding;
            }
            else
            {
                value -= padding;
                padding = 0;
            }

            this.secretPrefix = new byte[4 + padding];

            this.secretPrefix[3] = (byte)value;
        }

        public override byte[] Hash(byte[] prefix, byte[] suffix)
        {
            // Without a prefix the stored secretPrefix is used as is; otherwise the prefix goes in
            // front of it.
            byte[] secret = this.secretPrefix;
            if (prefix != null)
            {
                secret = new byte[prefix.Length + this.secretPrefix.Length];
                Array.Copy(prefix, secret, prefix.Length);
                this.secretPrefix.CopyTo(secret, prefix.Length);
            }

            var kdf = new KeyDerivationParameters();
            kdf.KeyDerivationFunction = "HASH";
            kdf.HashAlgorithm = this.hashAlgorithm;
            kdf.SecretPrepend = secret;
            kdf.SecretAppend = suffix;

            return this.deriver.DeriveKeyMaterial(kdf);
        }

        public override void Release()
        {
            // Disposes both objects given to the constructor.
            this.deriver.Dispose();
            this.algorithm.Dispose();
        }
    }
}
