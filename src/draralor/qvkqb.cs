/*
 * Keeps a growable, seekable byte stream in memory as a list of equal-sized byte arrays, so the
 * content never needs one contiguous buffer. A byte index maps to a chunk by integer division and
 * to an offset inside that chunk by remainder. Read, Write, the indexer and SetLength all use that
 * mapping and share the length and position fields. Capacity grows a whole chunk at a time, while
 * length counts only the bytes written or set. The whole-content helpers rewind position to zero
 * before walking the chunks, and the key-based save and restore carry the chunks, chunk size and
 * length but not position.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace draralor
{
    internal class qvkqb : azqtu, rlkso<byte>, wxuxk<byte>, igjwc
    {
        /// <summary>
        /// Every chunk size must be a multiple of this value.
        /// </summary>
        public const int fklvl = 1024;
        /// <summary>
        /// Equals the chunk size the parameterless constructor passes.
        /// </summary>
        public const int vgebn = 65536;
        private const int SingleChunk = 1;
        private readonly List<byte[]> chunks;
        private readonly int chunkSize;
        /// <summary>
        /// Logical length in bytes, kept separately from the allocated capacity wjxoj, which can be
        /// larger.
        /// </summary>
        private long length;
        /// <summary>
        /// Can point past length; a later Write fills the gap by calling SetLength first.
        /// </summary>
        private long position;
        public qvkqb() : this(65536)
        {
        }
        public qvkqb(int chunkSize)
        {
            // Example: 65536 passes all three tests, but 3072 fails because it is a multiple of
            // 1024 and 3072 & 3071 = 1024, so it is not a power of two.
            if (chunkSize <= 0 || chunkSize % fklvl != 0 || !IsPowerOfTwo(chunkSize))
            {
                throw new ArgumentException("chunkSize");
            }
            this.chunkSize = chunkSize;
            chunks = new List<byte[]>();
            position = 0L;
            length = 0L;
        }
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Allocated bytes, always a whole number of chunks, and not the logical Length.
        /// </summary>
        public long wjxoj
        {
            get
            {
                return chunks.Count * chunkSize;
            }
        }
        public override long Position
        {
            get
            {
                return position;
            }
            set
            {
                // Only negative values are rejected, so a position beyond Length is accepted here
                // and handled by Write.
                if (value < 0L)
                {
                    throw zjdis.cpbwk("value", value, "Argument is out of range of valid values.");
                }
                position = value;
            }
        }
        public override long Length
        {
            get
            {
                return length;
            }
        }
        public override void Flush()
        {
        }
        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    Position += offset;
                    break;
                case SeekOrigin.End:
                    Position = Length + offset;
                    break;
            }
            if (Position < 0L)
            {
                throw zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
            }
            return Position;
        }
        public override void SetLength(long value)
        {
            if (value < 0L)
            {
                throw zjdis.cpbwk("value", value, "Argument is out of range of valid values.");
            }
            if (value == 0L)
            {
                ClearChunks();
            }
            // Example with chunkSize 1024, no chunks and value 1500: num = 1500, p = 1500 / 1024 +
            // 1 = 2, so capacity becomes 2048.
            if (value > wjxoj)
            {
                long num = value - wjxoj;
                long p = num / chunkSize + 1L;
                AddChunks(p);
            }
            // Example with 3 chunks of 1024 and value 1500: num = 1572, so one chunk is dropped.
            // The byte at index 1500 sits in chunk 1 at offset 476, and offsets 476 to 1023 are
            // zeroed so stale data cannot reappear if the length grows again.
            if (value < wjxoj)
            {
                long num = wjxoj - value;
                long p = num / chunkSize;
                RemoveChunks(p);
                byte[] tail = GetChunk(value);
                if (tail != null)
                {
                    int start = GetChunkOffset(value);
                    Array.Clear(tail, start, tail.Length - start);
                }
            }
            length = value;
            // Keeps position on the last valid byte after a shrink, or at 0 when the stream is
            // empty.
            if (Position > Length - 1L)
            {
                Position = ((Length != 0L) ? (Length - 1L) : 0L);
            }
        }
        /// <summary>
        /// Bounds-checked read of a single byte; example with chunkSize 65536: index 70000 reads
        /// chunk 1 at offset 4464.
        /// </summary>
        public virtual byte wcfgd(long index)
        {
            if (index >= Length || index < 0L)
            {
                throw zjdis.cpbwk("index", index, "Argument is out of range of valid values.");
            }
            byte[] array = GetChunk(index);
            int num = GetChunkOffset(index);
            return array[num];
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0)
            {
                throw new ArgumentException("offset");
            }
            if (count < 0)
            {
                throw new ArgumentException("count");
            }
            if (!IsValidRange(buffer, offset, count))
            {
                throw new ArgumentException("buffer");
            }
            int num = count;
            int num2 = offset;
            int num3 = 0;
            // Returns 0 at or past the end, which callers read as end of stream.
            if (!HasChunks() || position >= length)
            {
                return num3;
            }
            byte[] array = GetCurrentChunk();
            int num4 = GetCurrentOffset();
            long num5 = Length - Position;
            // Each pass copies the smallest of the space left in the chunk, the bytes left before
            // Length and the bytes still requested. Example with chunkSize 1024, position 1000,
            // Length 1500 and count 600: the first pass copies 24 bytes, the second copies 476,
            // and 500 is returned.
            while (array != null && num > 0 && num5 > 0L)
            {
                int num6 = array.Length - num4;
                // The remaining-length cap applies only when it fits in an int; a larger remainder
                // is already bigger than any chunk's free space.
                num6 = ((num5 > 2147483647L) ? num6 : Math.Min(num6, Convert.ToInt32(num5)));
                int num7 = Math.Min(num, num6);
                Array.Copy(array, num4, buffer, num2, num7);
                num3 += num7;
                num -= num7;
                num2 += num7;
                position += num7;
                num5 -= num7;
                // Every chunk after the first is read from its start.
                num4 = 0;
                array = GetCurrentChunk();
            }
            return num3;
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0)
            {
                throw new ArgumentException("offset");
            }
            if (count < 0)
            {
                throw new ArgumentException("count");
            }
            // Writing past the end first extends the stream, which allocates chunks up to the new
            // position and zero-fills the gap.
            if (Position > Length)
            {
                SetLength(Position + 1L);
            }
            int num = offset;
            int num2 = count;
            int num3 = GetCurrentOffset();
            while (num2 > 0)
            {
                // Appends a chunk when position sits exactly at the end of the allocated capacity.
                byte[] array = GetOrAddCurrentChunk();
                int num4 = array.Length - num3;
                int num5 = Math.Min(num2, num4);
                Array.Copy(buffer, num, array, num3, num5);
                num2 -= num5;
                num += num5;
                // Length only grows here, so overwriting bytes inside the stream leaves it
                // unchanged.
                long num6 = position + num5;
                if (length < num6)
                {
                    length = num6;
                }
                position = num6;
                num3 = 0;
            }
        }
        public void wxrfq(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            mbeeh(delegate (byte[] chunk, int count)
            {
                stream.Write(chunk, 0, count);
            });
        }
        /// <summary>
        /// Hands the caller each internal chunk array together with how many of its bytes are in
        /// use, and leaves position at 0.
        /// </summary>
        public virtual void mbeeh(Action<byte[], int> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            ResetPosition();
            long num = Length;
            long num2 = chunkSize;
            using (List<byte[]>.Enumerator enumerator = chunks.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    byte[] arg = enumerator.Current;
                    // Example with Length 1500 and chunkSize 1024: the counts are 1024 and then
                    // 476; any further allocated chunk gets a count of 0.
                    int num3 = Convert.ToInt32(Math.Min(num, num2));
                    action(arg, num3);
                    num -= num3;
                }
            }
        }
        /// <summary>
        /// Same walk as mbeeh, with each chunk wrapped as an ArraySegment over its used bytes.
        /// </summary>
        public void ykjra(Action<ArraySegment<byte>> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            mbeeh(delegate (byte[] chunk, int count)
            {
                action(new ArraySegment<byte>(chunk, 0, count));
            });
        }
        /// <summary>
        /// Copies the whole content into one new array through Read, starting from position 0, so
        /// position ends at Length.
        /// </summary>
        public virtual byte[] xwfys()
        {
            if (!HasChunks())
            {
                return new byte[0];
            }
            ResetPosition();
            long a = Length;
            byte[] array = new byte[a];
            int num = 0;
            while (a > 0L)
            {
                int count = (a > 2147483647L) ? int.MaxValue : Convert.ToInt32(a);
                int num2 = Read(array, num, count);
                num += num2;
                a -= num2;
            }
            return array;
        }
        /// <summary>
        /// Both methods build a wdcmu over this stream for the range p0 to p1; they differ only in
        /// the wdcmu.bbr value they pass.
        /// </summary>
        public wdcmu evsnw(long p0, long p1)
        {
            return new wdcmu(this, p0, p1, wdcmu.bbr.eptnb);
        }
        public wdcmu ipjdt(long p0, long p1)
        {
            return new wdcmu(this, p0, p1, wdcmu.bbr.oeodd);
        }
        private void ResetPosition()
        {
            position = 0L;
        }
        /// <summary>
        /// Removes chunks from the end of the list, so earlier data keeps its indices.
        /// </summary>
        private void RemoveChunks(long count)
        {
            for (int num = 0; num < count; num++)
            {
                chunks.RemoveAt(chunks.Count - 1);
            }
        }
        private void ClearChunks()
        {
            chunks.Clear();
        }
        /// <summary>
        /// New arrays start zero-filled, so grown regions read as zeros.
        /// </summary>
        private void AddChunks(long count)
        {
            for (int num = 0; num < count; num++)
            {
                chunks.Add(new byte[chunkSize]);
            }
        }
        /// <summary>
        /// Adds at most one chunk, which is enough because Write extends the stream before it gets
        /// here when position is past the end.
        /// </summary>
        private byte[] GetOrAddCurrentChunk()
        {
            byte[] array = GetCurrentChunk();
            if (array != null)
            {
                return array;
            }
            AddChunks(1L);
            return chunks[chunks.Count - 1];
        }
        private bool IsPowerOfTwo(int value)
        {
            return (value & (value - 1)) == 0;
        }
        private int GetCurrentOffset()
        {
            return GetChunkOffset(position);
        }
        private int GetChunkOffset(long index)
        {
            return Convert.ToInt32(index % chunkSize);
        }
        private byte[] GetCurrentChunk()
        {
            return GetChunk(position);
        }
        /// <summary>
        /// Returns null rather than throwing when the index lies beyond the allocated chunks; Read
        /// and SetLength use that null as their stop signal.
        /// </summary>
        private byte[] GetChunk(long index)
        {
            if (!HasChunks())
            {
                return null;
            }
            long num = index / chunkSize;
            if (num >= chunks.Count)
            {
                return null;
            }
            return chunks[Convert.ToInt32(num)];
        }
        private bool HasChunks()
        {
            return chunks.Count > 0;
        }
        private bool IsValidRange(byte[] buffer, int offset, int count)
        {
            return buffer.Length >= offset + count;
        }
        int rlkso<byte>.pgxxk
        {
            get
            {
                // Narrowing cast, so the count is only meaningful for streams shorter than
                // int.MaxValue bytes.
                return (int)Length;
            }
        }
        byte rlkso<byte>.this[int index]
        {
            get
            {
                return wcfgd(index);
            }
        }
        /// <summary>
        /// Stores the chunk list, chunk size and length under names derived from key; position is
        /// not stored.
        /// </summary>
        public void tzerc(sstcd info, string key)
        {
            info.tjugw(key + ".chunks", chunks);
            info.tjugw(key + ".chunkSize", chunkSize);
            info.tjugw(key + ".length", length);
        }
        public static qvkqb qxvsq(sstcd info, string key)
        {
            return new qvkqb(info, key);
        }
        /// <summary>
        /// Restores the three stored values; position keeps its default of 0.
        /// </summary>
        private qvkqb(sstcd info, string key)
        {
            chunks = (List<byte[]>)info.ehpre(key + ".chunks", typeof(List<byte[]>));
            chunkSize = (int)info.ehpre(key + ".chunkSize", typeof(int));
            length = (long)info.ehpre(key + ".length", typeof(long));
        }
    }
}
