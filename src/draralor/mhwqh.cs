using System;
using System.Text;
using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Reads the SSH data types (RFC 4251 §5) from a message payload; reading past its end throws
    /// an SshException.
    /// </summary>
    internal class mhwqh
    {
        private readonly byte[] buffer;
        private readonly int end;
        private readonly Encoding encoding;
        private int position;

        public mhwqh(byte[] buffer, int offset, int count, Encoding encoding)
        {
            this.buffer = buffer;
            this.position = offset;
            this.end = offset + count;
            this.encoding = encoding;
        }

        private void Need(int count)
        {
            if (count < 0 || end - position < count)
                throw new SshException(usjdr.ProtocolError, "Unexpected end of packet.");
        }

        public byte nrumc()
        {
            Need(1);
            return buffer[position++];
        }

        public bool gfqtc()
        {
            return nrumc() != 0;
        }

        public uint zoxhg()
        {
            Need(4);
            uint value = kifgr.ReadUInt32BigEndian(buffer, position);
            position += 4;
            return value;
        }

        public int udumx()
        {
            return (int)zoxhg();
        }

        /// <summary>
        /// Reads count bytes that have no length before them.
        /// </summary>
        public byte[] fuify(int count)
        {
            Need(count);
            byte[] data = new byte[count];
            Buffer.BlockCopy(buffer, position, data, 0, count);
            position += count;
            return data;
        }

        public long ReadInt64()
        {
            return (long)svcsx();
        }

        public ulong svcsx()
        {
            ulong high = zoxhg();
            return (high << 32) | zoxhg();
        }

        /// <summary>
        /// The underlying buffer, the read position in it and the bytes left to read.
        /// </summary>
        public byte[] wxcka
        {
            get { return buffer; }
        }

        public int lbwgm
        {
            get { return position; }
        }

        public int vvvpx
        {
            get { return end - position; }
        }

        public byte[] qgiif()
        {
            uint length = zoxhg();
            if (length > int.MaxValue)
                throw new SshException(usjdr.ProtocolError, "Unexpected end of packet.");
            return fuify((int)length);
        }

        public string hgkim()
        {
            return encoding.GetString(qgiif());
        }

        /// <summary>
        /// Reads a name-list; an empty string gives no names.
        /// </summary>
        public string[] hxnig()
        {
            string list = Encoding.ASCII.GetString(qgiif());
            return list.Length == 0 ? new string[0] : list.Split(',');
        }
    }
}
