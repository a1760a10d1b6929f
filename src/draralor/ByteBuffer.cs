/*
 * Turns an in-memory stream into a byte queue. Data is appended at the end, read by index or
 * copied out by range, and consumed from the front by Discard, which moves the remaining bytes
 * down to offset zero.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;


namespace draralor
{
    internal class ByteBuffer : System.IO.MemoryStream
	{
        public ByteBuffer()
        {
        }

        public ByteBuffer(int capacity) : base(capacity)
        {
        }
        public byte this[int n]
        {
            get
            {
                return this.GetBuffer()[n];
            }
        }
        /// <summary>
        /// Removes the first length bytes by copying the rest to the start and shortening the
        /// stream. For example, with Length 10, Discard(3) moves bytes 3–9 to 0–6 and leaves Length
        /// 7.
        /// </summary>
        public void Discard(int length)
        {
            if (length < 0) throw new ArgumentException();
            if (length > this.Length) throw new ArgumentException();
            int count = (int)(this.Length - length);

            if (count == 0)
            {
                this.SetLength(0);
                return;
            }

            var buffer = this.GetBuffer();
            System.Array.Copy(buffer, length, buffer, 0, count);

            this.SetLength(count);
        }
        /// <summary>
        /// Returns a new array, so later Discard or writes do not change it.
        /// </summary>
        public byte[] ReadRange(int offset, int count)
        {
            if (offset + count > Length)
            {
                throw new ArgumentException();
            }
            var buffer = GetBuffer();
            var res = new byte[count];
            System.Array.Copy(buffer, offset, res, 0, count);
            return res;
        }
        public void Clear()
        {
            SetLength(0);
        }
    }
}
