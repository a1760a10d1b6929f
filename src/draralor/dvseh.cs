using Rebex.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// An SSH MAC algorithm (RFC 4253 §6.4, RFC 6668, and the OpenSSH encrypt-then-MAC variants).
    /// </summary>
    internal class dvseh
    {
        private readonly string name;
        private readonly HashingAlgorithmId hash;
        private readonly bool encryptThenMac;

        private dvseh(string name, HashingAlgorithmId hash, bool encryptThenMac)
        {
            this.name = name;
            this.hash = hash;
            this.encryptThenMac = encryptThenMac;
        }

        /// <summary>
        /// Gets the MAC of the given name, or null for an unknown one.
        /// </summary>
        public static dvseh eorgl(string name)
        {
            switch (name)
            {
                case "hmac-sha1": return new dvseh(name, HashingAlgorithmId.SHA1, false);
                case "hmac-sha2-256": return new dvseh(name, HashingAlgorithmId.SHA256, false);
                case "hmac-sha2-512": return new dvseh(name, HashingAlgorithmId.SHA512, false);
                case "hmac-sha1-etm@openssh.com": return new dvseh(name, HashingAlgorithmId.SHA1, true);
                case "hmac-sha2-256-etm@openssh.com": return new dvseh(name, HashingAlgorithmId.SHA256, true);
                case "hmac-sha2-512-etm@openssh.com": return new dvseh(name, HashingAlgorithmId.SHA512, true);
                default: return null;
            }
        }

        public string Name { get { return name; } }

        public bool EncryptThenMac { get { return encryptThenMac; } }

        /// <summary>
        /// The key length, which equals the hash length.
        /// </summary>
        public int KeyLength { get { return HashingAlgorithm.GetHashSize(hash).Value; } }

        public IHashTransform CreateTransform(byte[] key)
        {
            var algorithm = new HashingAlgorithm(hash);
            algorithm.KeyMode = HashingAlgorithmKeyMode.HMAC;
            algorithm.SetKey(key);
            return algorithm.CreateTransform();
        }
    }
}
