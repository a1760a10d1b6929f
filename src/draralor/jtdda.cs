/*
 * Derives a key stream from a password and salt by hashing. Each block hashes the previous block,
 * the password and the salt together, then rehashes the result the configured number of times.
 * GetBytes hands out these blocks and keeps any unused tail in a buffer, so successive calls
 * continue one stream. Changing the salt or the iteration count, or calling Reset, restarts the
 * stream from its first block.
 */
using System;
using System.Text;
using Rebex.Security.Cryptography;

#pragma warning disable 1591
namespace draralor
{
    class jtdda : System.Security.Cryptography.DeriveBytes
    {
        private IHashTransform transform;
        private int hashSize;
        private byte[] password;
        private int iterations;
        private byte[] salt;
        /// <summary>
        /// Holds the last block computed. It is empty before the first block, so the first block
        /// hashes only the password and salt.
        /// </summary>
        private byte[] state;
        /// <summary>
        /// The unread bytes of buffer run from bufferStart up to, but not including, bufferEnd.
        /// </summary>
        private int bufferStart, bufferEnd;
        private byte[] buffer;

        private static byte[] GetPasswordBytes(string p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("password");
            }
            return Encoding.UTF8.GetBytes(p0);
        }

        public jtdda(
            HashingAlgorithmId alg,
            string password,
            byte[] salt,
            int iterations)
            : this(alg, GetPasswordBytes(password), salt, iterations)
        {
        }

        public jtdda(
            HashingAlgorithmId alg,
            byte[] password,
            byte[] salt,
            int iterations)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            this.transform = new Rebex.Security.Cryptography.HashingAlgorithm(alg).CreateTransform();
            this.hashSize = this.transform.HashSize / 8;
            this.password = password;
            // These assignments go through the properties, so a null salt, a salt shorter than 8
            // bytes, or fewer than 1 iteration throws here; each setter also calls Initialize.
            this.muccx = salt;
            this.jwwkz = iterations;
            this.Initialize();
        }

        private byte[] ComputeBlock()
        {
            // Builds state + password + salt. Example with a 20-byte hash: block 1 hashes
            // password+salt, and block 2 hashes block 1's 20 bytes + password + salt.
            byte[] array = new byte[this.state.Length + this.password.Length + this.salt.Length];
            this.state.CopyTo(array, 0);
            this.password.CopyTo(array, this.state.Length);
            this.salt.CopyTo(array, this.state.Length + this.password.Length);
            this.state = array;
            // The first pass hashes the concatenation and each later pass hashes the previous
            // digest, so iterations = 1 means a single hash.
            for (int i = 0; i < this.iterations; i++)
            {
                this.transform.Process(this.state, 0, this.state.Length);
                this.state = this.transform.GetHash();
                this.transform.Reset();
            }
            return this.state;
        }

        private void Initialize()
        {
            if (this.buffer != null)
            {
                Array.Clear(this.buffer, 0, this.buffer.Length);
            }
            this.buffer = new byte[this.hashSize];
            if (this.state != null)
            {
                Array.Clear(this.state, 0, this.state.Length);
            }
            this.state = new byte[0];
            this.bufferStart = 0;
            this.bufferEnd = 0;
        }

        public override void Reset()
        {
            this.Initialize();
        }

        public override byte[] GetBytes(int cb)
        {
            if (cb <= 0)
            {
                throw new ArgumentOutOfRangeException("cb");
            }
            byte[] array = new byte[cb];
            int num = this.bufferEnd - this.bufferStart;
            int num2 = 0;
            if (num > 0)
            {
                // Only a request strictly smaller than the leftover is served from the buffer
                // alone. When cb equals the leftover, the code falls through, takes all of it and
                // resets the buffer.
                if (cb < num)
                {
                    Array.Copy(this.buffer, this.bufferStart, array, 0, cb);
                    this.bufferStart += cb;
                    return array;
                }
                Array.Copy(this.buffer, this.bufferStart, array, 0, num);
                num2 += num;
                this.bufferStart = 0;
                this.bufferEnd = 0;
            }
            while (num2 < cb)
            {
                byte[] array2 = this.ComputeBlock();
                num = cb - num2;
                if (num <= this.hashSize)
                {
                    Array.Copy(array2, 0, array, num2, num);
                    num2 += num;
                    // bufferStart is 0 here, because partial reads always leave it strictly below
                    // bufferEnd. Example with hash size 20 and GetBytes(30): block 1 gives 20
                    // bytes, block 2 gives 10 and leaves 10 buffered. A later GetBytes(4) reads
                    // buffer[0..4] and moves bufferStart to 4.
                    Array.Copy(array2, num, this.buffer, this.bufferStart, this.hashSize - num);
                    this.bufferEnd += this.hashSize - num;
                    return array;
                }
                Array.Copy(array2, 0, array, num2, this.hashSize);
                num2 += this.hashSize;
            }
            return array;
        }

        public int jwwkz
        {
            get
            {
                return this.iterations;
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.iterations = value;
                this.Initialize();
            }
        }

        public byte[] muccx
        {
            get
            {
                // Both the getter and the setter copy the array, so callers cannot change the
                // stored salt in place.
                return (byte[])this.salt.Clone();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value.Length < 8)
                {
                    throw new ArgumentException("Not enough data.", "value");
                }
                this.salt = (byte[])value.Clone();
                this.Initialize();
            }
        }
    }
}
