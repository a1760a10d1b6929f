using System;
using System.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// AES in counter mode (the SSH aes*-ctr ciphers, RFC 4344 §4): the 16-byte counter block is
    /// encrypted with AES-ECB and XORed with the data; encryption and decryption are the same.
    /// </summary>
    internal sealed class AesCtrTransform : ICryptoTransform
    {
        private readonly Aes aes;
        private readonly byte[] counter;
        private readonly byte[] keyStream = new byte[16];
        private int used = 16;

        public AesCtrTransform(byte[] key, byte[] iv)
        {
            aes = Aes.Create();
            aes.Key = key;
            counter = (byte[])iv.Clone();
        }

        public int InputBlockSize { get { return 16; } }

        public int OutputBlockSize { get { return 16; } }

        public bool CanTransformMultipleBlocks { get { return true; } }

        public bool CanReuseTransform { get { return false; } }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            for (int i = 0; i < inputCount; i++)
            {
                if (used == 16)
                {
                    aes.EncryptEcb(counter, keyStream, PaddingMode.None);
                    for (int j = 15; j >= 0 && ++counter[j] == 0; j--)
                    {
                    }
                    used = 0;
                }
                outputBuffer[outputOffset + i] = (byte)(inputBuffer[inputOffset + i] ^ keyStream[used++]);
            }
            return inputCount;
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            byte[] output = new byte[inputCount];
            TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
            return output;
        }

        public void Dispose()
        {
            aes.Dispose();
        }
    }
}
