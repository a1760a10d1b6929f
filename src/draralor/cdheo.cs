/*
 * Abstract per-direction packet state that exposes a sequence number, receive-side reading methods
 * and the send-side packet builder asvwi.
 */
using System;

namespace draralor
{
    internal abstract class cdheo
    {
        public virtual void nqvcx()
        {
        }

        /// <summary>
        /// Does nothing by default; states that own a compressor or decompressor override it to
        /// switch that on.
        /// </summary>
        public virtual void cmrdf()
        {
        }

        public abstract int yuyrh { get; }

        public abstract int yqeje(byte[] buffer, int offset, int count);

        public abstract int qsfvu(byte[] buffer, int offset, int count);

        public abstract int ailmj(ArraySegment<byte> packet, out byte[] payload);

        public abstract int asvwi(byte[] payload, int length, byte[] packet);

        public abstract int xtjxg { get; }
    }
}
