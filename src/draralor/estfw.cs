/*
 * A growable byte buffer that keeps one cursor for both reading and writing, over a dzieq<byte>
 * view. Writes extend the valid length when the cursor passes it, and they grow the backing array
 * in 4096-byte steps. Reads move the cursor forward and throw isyvx when fewer bytes than
 * requested remain before the length. Multi-byte integers are big-endian, except in the methods
 * that read or write host order. Strings, byte blocks and string lists are framed either by a
 * 4-byte big-endian length prefix or by a trailing zero byte. ofgor and zwqvq detach or replace
 * the view, and both reset the cursor and the length.
 */
namespace draralor
{
    using System;
    using System.Text;

    internal class estfw : hywmj, IDisposable
    {
        /// <summary>
        /// Upper limit on length prefixes accepted by jtnuf, odxzn and the string readers: 1048576
        /// bytes, or 1 MiB.
        /// </summary>
        public const int niimj = 1048576;
        private const string NotContiguousMessage = "Buffer is not available. Source view (ArrayView<byte>) is not contiguous memory. Consider using GetBufferView() method.";
        private const string NotAtZeroOffsetMessage = "Buffer is not available. Source view (ArrayView<byte>) does not start on offset 0. Consider using GetBufferView() method.";
        private System.Text.Encoding encoding;
        private dzieq<byte> buffer;
        /// <summary>
        /// Index of the next byte to read or write. The same cursor serves both directions.
        /// </summary>
        private int position;
        /// <summary>
        /// Count of valid bytes. It may be smaller than the view's capacity, which espzj reports.
        /// </summary>
        private int length;
        /// <summary>
        /// Reused by every fixed-width integer read, so those reads allocate no new array per call.
        /// </summary>
        private readonly byte[] scratch = new byte[8];

        public estfw() : this(supcr.yhtgy(new byte[4096]))
        {
            // The view constructor sets length to the full 4096 bytes, so it is cleared here. The
            // new instance is an empty writer with spare capacity.
            this.length = 0;
        }

        public estfw(byte[] buffer) : this(supcr.yhtgy(buffer))
        {
        }

        public estfw(byte[] buffer, int length) : this(supcr.wckdr(buffer, 0, length))
        {
        }

        public estfw(dzieq<byte> arrayView)
        {
            this.encoding = Encoding.UTF8;
            this.position = 0;
            // A buffer-based instance starts with every byte of the view counted as valid data,
            // ready to be read from offset 0.
            this.length = arrayView.pgxxk;
            this.buffer = arrayView;
        }

        public virtual void Dispose()
        {
        }

        public Encoding bcwrz
        {
            get
            {
                return this.encoding;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.encoding = value;
            }
        }

        public byte[] mtbyb()
        {
            byte[] result = new byte[this.length];
            // Copies only the first length bytes, so spare capacity past the length is not
            // returned.
            this.buffer.vwwze(0, this.length).nfxdp((dzieq<byte>) result);
            return result;
        }

        public void pazgn(int count)
        {
            // Drops the first count bytes by moving the rest of the view to its front. For
            // example, length 10, position 6 and count 4 give length 6 and position 2, and the
            // position is clamped at 0.
            int newLength = this.length - count;
            this.buffer.dxmwr(count).nfxdp(this.buffer);
            this.length = newLength;
            this.position -= count;
            if (this.position < 0)
            {
                this.position = 0;
            }
        }

        public void mttkq()
        {
            this.length = 0;
            this.position = 0;
        }

        public int ztfdt
        {
            get
            {
                return this.length;
            }
            set
            {
                // Growing past capacity calls EnsureCapacity with value minus position, which adds
                // the position back, so feflg receives exactly value.
                if (value > this.buffer.pgxxk)
                {
                    this.EnsureCapacity(value - this.position);
                }
                this.length = value;
                // Shrinking the length pulls the cursor back so that it never points past the
                // valid data.
                if (this.position > this.length)
                {
                    this.position = this.length;
                }
            }
        }

        public int wkqoh
        {
            get
            {
                return this.position;
            }
            set
            {
                // Setting the cursor past the end extends the length but not the capacity. The
                // next write's EnsureCapacity grows the array.
                this.position = value;
                if (this.position > this.length)
                {
                    this.length = this.position;
                }
            }
        }

        public int espzj
        {
            get
            {
                return this.buffer.pgxxk;
            }
        }

        public byte[] mdhuv()
        {
            // The raw array is handed out only when it maps one-to-one onto the view. Otherwise
            // callers must work through the view itself.
            if (!this.buffer.eyars)
            {
                throw new isyvx(NotContiguousMessage);
            }
            if (this.buffer.ymzvh != 0)
            {
                throw new isyvx(NotAtZeroOffsetMessage);
            }
            return this.buffer.uwori;
        }

        public byte this[int index]
        {
            get
            {
                // Indexes relative to the cursor, so this[0] is the next unread byte. Reading
                // through the indexer does not move the cursor.
                return this.buffer[this.position + index];
            }
        }

        public void ibfhi(int count)
        {
            // Only moves the cursor. It fails with no change when the skip would pass the length.
            int newPosition = this.position + count;
            if (newPosition > this.length)
            {
                throw new isyvx("Not enough data available.");
            }
            this.position = newPosition;
        }

        public void jtnuf()
        {
            // Skips a block framed by a 4-byte big-endian length. Negative lengths and lengths
            // above niimj are rejected before any skip.
            int count = this.rcfbt();
            if ((count < 0) || (count > niimj))
            {
                throw new isyvx("Invalid length.");
            }
            this.ibfhi(count);
        }

        public byte kpspf()
        {
            if (this.position >= this.length)
            {
                throw new isyvx("Not enough data available.");
            }
            byte value = this.buffer[this.position];
            this.position++;
            return value;
        }

        public void yhqac(byte[] target, int offset, int count)
        {
            if (count == 0)
            {
                return;
            }
            int newPosition = this.position + count;
            if (newPosition > this.length)
            {
                throw new isyvx("Not enough data available.");
            }
            // Copies count bytes from the cursor into target starting at offset, after checking
            // that the bytes are available.
            this.buffer.vwwze(this.position, count).nfxdp(supcr.wckdr(target, offset, count));
            this.position = newPosition;
        }

        public byte[] apvlw(int count)
        {
            byte[] result = new byte[count];
            this.yhqac(result, 0, count);
            return result;
        }

        public dzieq<byte> kztuj(int count)
        {
            if (count == 0)
            {
                // A zero count returns pklaw without checking the cursor or moving it.
                return dzieq<byte>.pklaw;
            }
            int newPosition = this.position + count;
            if (newPosition > this.length)
            {
                throw new isyvx("Not enough data available.");
            }
            // Returns the view that vwwze gives for the next count bytes, rather than copying into
            // a new array.
            dzieq<byte> view = this.buffer.vwwze(this.position, count);
            this.position = newPosition;
            return view;
        }

        public byte[] eogba()
        {
            // Reads every byte from the cursor up to the length. It returns an empty array when
            // none remain.
            return this.apvlw(this.length - this.position);
        }

        public void fvjje(int count, Func<Exception> errorFactory)
        {
            for (int i = 0; i < count; i++)
            {
                if (this.kpspf() != 0)
                {
                    // The caller's factory supplies the exception for a nonzero byte. A null
                    // result falls back to a generic isyvx. Bytes checked before the failing one
                    // stay consumed.
                    Exception exception = errorFactory();
                    if (exception == null)
                    {
                        exception = new isyvx("Zero data expected.");
                    }
                    throw exception;
                }
            }
        }

        public void feflg(int capacity)
        {
            if (this.buffer.pgxxk >= capacity)
            {
                return;
            }
            // Rounds the capacity up to a multiple of 4096. For example, 5000 becomes 8192 and
            // 4096 stays 4096. The whole old view, not just the length, is passed into the new
            // array.
            byte[] newBuffer = new byte[(capacity + 0x0FFF) & -4096];
            this.buffer.nfxdp((dzieq<byte>) newBuffer);
            this.buffer = (dzieq<byte>) newBuffer;
        }

        private void EnsureCapacity(int count)
        {
            // The count is relative to the cursor, so writing near the end grows the array only by
            // what the write needs beyond the current capacity.
            this.feflg(this.position + count);
        }

        private void UpdateLength()
        {
            // Writes overwrite in place when the cursor is inside the data. The length only grows
            // once a write goes past it.
            if (this.position > this.length)
            {
                this.length = this.position;
            }
        }

        public void inwhm(byte value)
        {
            this.EnsureCapacity(1);
            this.buffer[this.position++] = value;
            this.UpdateLength();
        }

        public void jmhcs(bool value)
        {
            this.EnsureCapacity(1);
            this.buffer[this.position++] = value ? ((byte) 1) : ((byte) 0);
            this.UpdateLength();
        }

        public void wmfah(ushort value)
        {
            this.EnsureCapacity(2);
            // High byte first. For example, 0x1234 is written as 12 34.
            this.buffer[this.position++] = (byte) ((value >> 8) & 0xFF);
            this.buffer[this.position++] = (byte) (value & 0xFF);
            this.UpdateLength();
        }

        public void qjjgl(uint value)
        {
            this.EnsureCapacity(4);
            this.buffer[this.position++] = (byte) ((value >> 0x18) & 0xFF);
            this.buffer[this.position++] = (byte) ((value >> 0x10) & 0xFF);
            this.buffer[this.position++] = (byte) ((value >> 8) & 0xFF);
            this.buffer[this.position++] = (byte) (value & 0xFF);
            this.UpdateLength();
        }

        public void amesl(uint value)
        {
            // On big-endian hosts the big-endian writer already gives host order. Either way the
            // bytes match lywwb and nmnkn on the same host.
            if (!BitConverter.IsLittleEndian)
            {
                this.qjjgl(value);
                return;
            }
            this.EnsureCapacity(4);
            this.buffer[this.position++] = (byte) (value & 0xFF);
            this.buffer[this.position++] = (byte) ((value >> 8) & 0xFF);
            this.buffer[this.position++] = (byte) ((value >> 0x10) & 0xFF);
            this.buffer[this.position++] = (byte) ((value >> 0x18) & 0xFF);
            this.UpdateLength();
        }

        public void pqrzb(ulong value)
        {
            this.EnsureCapacity(8);
            // Eight bytes from most to least significant. The signed wrapper ouxdp passes -1
            // through as eight 0xFF bytes.
            this.buffer[this.position++] = (byte) ((value >> 0x38) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) ((value >> 0x30) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) ((value >> 40) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) ((value >> 0x20) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) ((value >> 0x18) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) ((value >> 0x10) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) ((value >> 8) & ((ulong) 0xFFL));
            this.buffer[this.position++] = (byte) (value & ((ulong) 0xFFL));
            this.UpdateLength();
        }

        public void bisix(byte[] source, int offset, int count)
        {
            vcxwq.tsqes(source, offset, count);
            this.EnsureCapacity(count);
            // Copies through the view slice at the cursor once capacity is ensured. The cursor
            // then moves past the copied bytes.
            supcr.wckdr(source, offset, count).nfxdp(this.buffer.vwwze(this.position, count));
            this.position += count;
            this.UpdateLength();
        }

        public void rybwu(string value)
        {
            // Writes the encoded bytes with no length prefix and adds one zero byte as the
            // terminator that chtow stops at.
            this.rhmls(this.encoding.GetBytes(value));
            this.inwhm(0);
        }

        public void txdtk(int count)
        {
            this.EnsureCapacity(count);
            for (int i = 0; i < count; i++)
            {
                // Zero-filling only moves forward, so a count of 0 writes nothing.
                this.buffer[this.position++] = 0;
            }
            this.UpdateLength();
        }

        public void lslie(byte value, int byteCount)
        {
            // Unlike txdtk, a zero or negative count is rejected here instead of doing nothing.
            if (byteCount <= 0)
            {
                throw new ArgumentOutOfRangeException("byteCount");
            }
            this.EnsureCapacity(byteCount);
            for (int i = 0; i < byteCount; i++)
            {
                this.buffer[this.position++] = value;
            }
            this.UpdateLength();
        }

        public void kyejl(short value)
        {
            // The cast keeps the two's-complement bits. For example, -2 becomes 0xFFFE and is
            // written as FF FE.
            this.wmfah((ushort) value);
        }

        public void vjewx(int value)
        {
            this.qjjgl((uint) value);
        }

        public void tuhbq(int value)
        {
            this.amesl((uint) value);
        }

        public void ouxdp(long value)
        {
            this.pqrzb((ulong) value);
        }

        public void rhmls(byte[] data)
        {
            this.bisix(data, 0, data.Length);
        }

        public void cjkha(byte[] data, int offset, int count)
        {
            // The big-endian 4-byte count comes before the bytes. odxzn and the string readers
            // expect this framing.
            this.vjewx(count);
            this.bisix(data, offset, count);
        }

        public void wfiuq(byte[] data)
        {
            this.vjewx(data.Length);
            this.bisix(data, 0, data.Length);
        }

        public void ddiwc(string value)
        {
            byte[] bytes = this.encoding.GetBytes(value);
            this.cjkha(bytes, 0, bytes.Length);
        }

        public void iufzb(string[] values)
        {
            if (values == null)
            {
                // A null array is written as length 0. cifhu reads that back as an array holding
                // one empty string, because "".Split gives {""}.
                this.vjewx(0);
                return;
            }
            this.ddiwc(string.Join(",", values));
        }

        public void ypbcv(byte[] data)
        {
            this.qvism(data, 0, data.Length);
        }

        public void qvism(byte[] data, int offset, int count)
        {
            // Leading zero bytes are dropped so the magnitude is written in its shortest form.
            while ((count > 0) && (data[offset] == 0))
            {
                offset++;
                count--;
            }
            // A zero byte is added when the value is empty or its top bit is set, so the first
            // stored byte is below 0x80. For example, 00 80 01 is written as length 3 and then 00
            // 80 01, while a lone 00 becomes length 1 and 00.
            if ((count == 0) || (data[offset] >= 0x80))
            {
                this.vjewx(count + 1);
                this.inwhm(0);
            }
            else
            {
                this.vjewx(count);
            }
            this.bisix(data, offset, count);
        }

        public void cltrj(typsc item)
        {
            // Lets the item write its own fields into this buffer.
            item.nbwlq(this);
        }

        public bool bketb()
        {
            // Any nonzero byte reads as true, not only the 1 that jmhcs writes.
            return (0 != this.kpspf());
        }

        public long pxibw()
        {
            this.yhqac(this.scratch, 0, 8);
            // The bytes are stored big-endian, so they are reversed on little-endian hosts before
            // BitConverter reads them.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(this.scratch, 0, 8);
            }
            return BitConverter.ToInt64(this.scratch, 0);
        }

        public ulong acwxt()
        {
            this.yhqac(this.scratch, 0, 8);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(this.scratch, 0, 8);
            }
            return BitConverter.ToUInt64(this.scratch, 0);
        }

        public int rcfbt()
        {
            this.yhqac(this.scratch, 0, 4);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(this.scratch, 0, 4);
            }
            return BitConverter.ToInt32(this.scratch, 0);
        }

        public int lywwb()
        {
            this.yhqac(this.scratch, 0, 4);
            // No reversal here, so the value is read in host byte order, matching tuhbq and amesl.
            return BitConverter.ToInt32(this.scratch, 0);
        }

        public uint gperx()
        {
            this.yhqac(this.scratch, 0, 4);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(this.scratch, 0, 4);
            }
            return BitConverter.ToUInt32(this.scratch, 0);
        }

        public uint nmnkn()
        {
            this.yhqac(this.scratch, 0, 4);
            return BitConverter.ToUInt32(this.scratch, 0);
        }

        public short ihlyd()
        {
            this.yhqac(this.scratch, 0, 2);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(this.scratch, 0, 2);
            }
            return BitConverter.ToInt16(this.scratch, 0);
        }

        public ushort wiroe()
        {
            this.yhqac(this.scratch, 0, 2);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(this.scratch, 0, 2);
            }
            return BitConverter.ToUInt16(this.scratch, 0);
        }

        public byte[] odxzn()
        {
            // The prefix is bounds-checked against niimj before the array is allocated, so a
            // corrupt length cannot cause an oversized allocation.
            int count = this.rcfbt();
            if ((count < 0) || (count > niimj))
            {
                throw new isyvx("Invalid length.");
            }
            byte[] result = new byte[count];
            this.yhqac(result, 0, count);
            return result;
        }

        public string chtow()
        {
            int start;
            byte[] bytes = this.GetRawBuffer(out start);
            // end counts every byte consumed, including the terminator. For "ab" then 0, end is
            // start plus 3 and the decoded length is 2.
            int end = start;
            byte current;
            do
            {
                if (this.position >= this.length)
                {
                    throw new isyvx("Not enough data available.");
                }
                current = this.buffer[this.position];
                this.position++;
                end++;
            }
            while (current != 0);
            return this.encoding.GetString(bytes, start, (end - start) - 1);
        }

        public string hdwar()
        {
            return this.ReadLengthPrefixedString(true);
        }

        private string ReadLengthPrefixedString(bool useEncodingTools)
        {
            int count = this.rcfbt();
            if ((count < 0) || (count > niimj))
            {
                throw new isyvx("Invalid length");
            }
            // Availability is checked before decoding. The cursor moves only after decoding
            // succeeds.
            int newPosition = this.position + count;
            if (newPosition > this.length)
            {
                throw new isyvx("Not enough data available.");
            }
            if (count == 0)
            {
                return "";
            }
            int offset;
            byte[] bytes = this.GetRawBuffer(out offset);
            // The flag selects between the lvpwg helper on EncodingTools and a plain GetString
            // call.
            string result = useEncodingTools ? Rebex.EncodingTools.lvpwg(this.encoding, bytes, offset, count) : this.encoding.GetString(bytes, offset, count);
            this.position = newPosition;
            return result;
        }

        /// <summary>
        /// When the view cannot expose its backing array directly, a copy is taken and the offset
        /// is the position. That copy starts at the view's start, so position indexes it
        /// directly.
        /// </summary>
        private byte[] GetRawBuffer(out int offset)
        {
            bool copy = this.buffer.tlnye;
            byte[] bytes = copy ? this.buffer.tqjbi() : this.buffer.uwori;
            // A direct backing array needs the view's start added. For example, position 5 in a
            // view starting at 100 maps to index 105.
            offset = copy ? this.position : (this.position + this.buffer.ymzvh);
            return bytes;
        }

        public string hmkya()
        {
            return this.ReadLengthPrefixedString(false);
        }

        public dzieq<byte> rlhtf()
        {
            return this.buffer;
        }

        public dzieq<byte> ofgor()
        {
            dzieq<byte> previous = this.buffer;
            // Detaches the current view and leaves an empty one with cursor and length at zero.
            // Ownership of the old view passes to the caller.
            this.buffer = dzieq<byte>.pklaw;
            this.mttkq();
            return previous;
        }

        public dzieq<byte> zwqvq(dzieq<byte> view)
        {
            dzieq<byte> previous = this.buffer;
            // The new view is treated as data to read: the cursor starts at 0 and all of the view
            // is valid.
            this.position = 0;
            this.length = view.pgxxk;
            this.buffer = view;
            return previous;
        }

        public string[] cifhu()
        {
            char[] separator = new char[] { ',' };
            // Reverses iufzb by splitting the length-prefixed string on commas.
            return this.hdwar().Split(separator);
        }

        public byte[] mfmvs()
        {
            int count = this.rcfbt();
            // This reader caps its length prefix at 0x1000 bytes, not at niimj.
            if ((count < 0) || (count > 0x1000))
            {
                throw new isyvx("Invalid length.");
            }
            byte first;
            // Leading zero bytes are consumed and discarded. If every byte is zero, an empty array
            // is returned.
            do
            {
                if (count == 0)
                {
                    return new byte[0];
                }
                first = this.kpspf();
                count--;
            }
            while (first == 0);
            // The first nonzero byte is already read, so the array holds it plus the remaining
            // count bytes. For example, length 3 with 00 80 01 returns {0x80, 0x01}.
            byte[] result = new byte[count + 1];
            result[0] = first;
            this.yhqac(result, 1, count);
            return result;
        }
    }
}
