/*
 * Builds a per-record nonce from an IV and a 64-bit sequence number, writing into the caller's
 * buffer or, when that is empty, a new one of the IV's length. The sequence number fills the last
 * eight bytes big-endian. The leading bytes go to qyepl.njwqo, and arptr.msmsy then combines the
 * IV with the buffer, writing back into it before it is returned.
 */
using System;

namespace draralor
{
    internal static class mzkcm
    {
        public static dzieq<byte> zoztz(dzieq<byte> currentIv, dzieq<byte> nonceBuffer, ulong sequenceNumber)
        {
            // The IV needs at least eight bytes so that the sequence number fits.
            if (currentIv.hgfpu || currentIv.pgxxk < 8)
            {
                throw new ArgumentException("currentIv");
            }
            if (nonceBuffer.hgfpu)
            {
                nonceBuffer = (dzieq<byte>)new byte[currentIv.pgxxk];
            }
            dzieq<byte> sequenceBytes = nonceBuffer.dxmwr(nonceBuffer.pgxxk - 8);
            // Example: with a 12-byte buffer, the sequence bytes are indices 4 to 11 and
            // paddingLength is 4. Sequence number 1 puts 0x01 at index 11 and zeros at 4 to 10.
            int paddingLength = nonceBuffer.pgxxk - sequenceBytes.pgxxk;
            WriteUInt64BigEndian(sequenceNumber, sequenceBytes);
            qyepl.njwqo(nonceBuffer.vwwze(0, paddingLength));
            arptr.msmsy(currentIv, nonceBuffer, nonceBuffer);
            return nonceBuffer;
        }

        private static void WriteUInt64BigEndian(ulong value, dzieq<byte> target)
        {
            target[0] = (byte)(value >> 56);
            target[1] = (byte)(value >> 48);
            target[2] = (byte)(value >> 40);
            target[3] = (byte)(value >> 32);
            target[4] = (byte)(value >> 24);
            target[5] = (byte)(value >> 16);
            target[6] = (byte)(value >> 8);
            target[7] = (byte)value;
        }

        private static dzieq<byte> PadLeft(dzieq<byte> template, dzieq<byte> value)
        {
            if (template.pgxxk == value.pgxxk)
            {
                return value;
            }
            int paddingLength = template.pgxxk - value.pgxxk;
            byte[] array = new byte[template.pgxxk];
            dzieq<byte> valuePart = supcr.yvchb(array, paddingLength);
            value.nfxdp(valuePart);
            dzieq<byte> paddingPart = supcr.wckdr(array, 0, paddingLength);
            for (int i = 0; i < paddingPart.pgxxk; i++)
            {
                paddingPart[i] = 0;
            }
            return (dzieq<byte>)array;
        }
    }
}
