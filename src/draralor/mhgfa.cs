/*
 * Holds a public key byte array and a private key byte array together, as given.
 */
namespace draralor
{
    internal struct mhgfa
    {
        public byte[] phjku;
        public byte[] wiclw;
        public mhgfa(byte[] publicKey, byte[] privateKey)
        {
            this.phjku = publicKey;
            this.wiclw = privateKey;
        }
    }
}
