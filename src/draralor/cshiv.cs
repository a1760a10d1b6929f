using System;

namespace draralor
{
    /// <summary>
    /// Base of the ChaCha20 stream cipher (RFC 8439): the constant words, the argument checks and
    /// the factory; djlsm computes the blocks.
    /// </summary>
    internal abstract class cshiv : IDisposable
    {
        /// <summary>
        /// "expand 32-byte k" as four little-endian words.
        /// </summary>
        protected const uint jofwm = 0x61707865;
        protected const uint ylwlh = 0x3320646e;
        protected const uint peofh = 0x79622d32;
        protected const uint tvkmb = 0x6b206574;

        /// <summary>
        /// The block length in bytes.
        /// </summary>
        protected const int xuiwf = 64;

        /// <summary>
        /// Creates a ChaCha20 keystream for a 32-byte key, a 12-byte nonce and the first block
        /// counter.
        /// </summary>
        public static cshiv sdsei(byte[] key, byte[] nonce, int counter, dshes variant)
        {
            return new djlsm(key, nonce, counter);
        }

        /// <summary>
        /// XORs count bytes of input with the keystream into output; returns count.
        /// </summary>
        public abstract int jzrge(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);

        /// <summary>
        /// Moves the keystream to a new nonce and counter.
        /// </summary>
        protected abstract void idgch(byte[] nonce, int counter);

        /// <summary>
        /// Computes the next block.
        /// </summary>
        protected abstract void xtaat(dzieq<byte> destination);

        protected virtual void layrz(bool disposing)
        {
        }

        protected static void iazhw(byte[] key, byte[] nonce)
        {
            if (key == null || key.Length != 32)
                throw new ArgumentException("The key must be 32 bytes long.", "key");
            if (nonce == null || nonce.Length != 12)
                throw new ArgumentException("The nonce must be 12 bytes long.", "nonce");
        }

        protected static void ivjuv(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            if (inputOffset < 0 || count < 0 || inputOffset + count > input.Length)
                throw new ArgumentOutOfRangeException("inputOffset");
            if (outputOffset < 0 || outputOffset + count > output.Length)
                throw new ArgumentOutOfRangeException("outputOffset");
        }

        public void Dispose()
        {
            layrz(true);
        }
    }
}
