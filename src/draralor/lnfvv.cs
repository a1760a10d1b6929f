using System.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// An SSH encryption algorithm for one direction; it builds that direction's packet state.
    /// </summary>
    internal class lnfvv
    {
        private readonly string name;
        private readonly bool clientToServer;
        private readonly int keyLength;
        private readonly int ivLength;
        private readonly bool gcm;
        private readonly bool chacha;

        public lnfvv(string name, bool clientToServer)
        {
            this.clientToServer = clientToServer;
            switch (name)
            {
                case "aes128-ctr": keyLength = 16; ivLength = 16; break;
                case "aes192-ctr": keyLength = 24; ivLength = 16; break;
                case "aes256-ctr": keyLength = 32; ivLength = 16; break;
                case "aes128-gcm@openssh.com": keyLength = 16; ivLength = 12; gcm = true; break;
                case "aes256-gcm@openssh.com": keyLength = 32; ivLength = 12; gcm = true; break;
                case "chacha20-poly1305@openssh.com": keyLength = 64; chacha = true; break;
                default: return;
            }
            this.name = name;
        }

        /// <summary>
        /// Gets the algorithm name, or null when the name given is not supported.
        /// </summary>
        public string myoiu { get { return name; } }

        public int KeyLength { get { return keyLength; } }

        public int IvLength { get { return ivLength; } }

        /// <summary>
        /// True for the AEAD ciphers, which need no separate MAC.
        /// </summary>
        public bool IsAead { get { return gcm || chacha; } }

        /// <summary>
        /// Builds the packet state that follows previous, for sending (client to server) or for
        /// receiving.
        /// </summary>
        public cdheo CreateState(cdheo previous, byte[] key, byte[] iv, dvseh mac, byte[] macKey)
        {
            if (chacha)
                return clientToServer ? (cdheo)new nzlrd(previous, key, null) : new SshChaChaReceiveState(previous, key);
            if (gcm)
            {
                if (clientToServer)
                    return new SshAeadSendState(previous, ajcbg.ggrra(key, 16, 16), iv, null);
                return new SshAeadReceiveState(previous, ajcbg.nfdxe(key, 16, 16), iv);
            }
            ICryptoTransform transform = new AesCtrTransform(key, iv);
            Rebex.Security.Cryptography.IHashTransform hash = mac.CreateTransform(macKey);
            if (!clientToServer)
                return new SshCipherReceiveState(previous, hash, transform, mac.EncryptThenMac);
            if (mac.EncryptThenMac)
                return new SshCipherSendState(previous, hash, transform, null);
            return new awvsi(previous, hash, transform, CipherMode.ECB, null);
        }
    }
}
