using System;
using System.Text;

namespace draralor
{
    /// <summary>
    /// Base of the SSH messages: a message writes its payload (type byte first) with nqvsx, using
    /// the SSH data-type writers below (RFC 4251 §5).
    /// </summary>
    internal abstract class ojmox
    {
        public virtual void nqvsx(idvtn bufferWriter)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes a byte.
        /// </summary>
        internal static void eeufy(idvtn writer, byte value)
        {
            writer.WriteByte(value);
        }

        /// <summary>
        /// Writes a uint32 in network byte order.
        /// </summary>
        internal static void surhb(idvtn writer, uint value)
        {
            writer.WriteByte((byte)(value >> 24));
            writer.WriteByte((byte)(value >> 16));
            writer.WriteByte((byte)(value >> 8));
            writer.WriteByte((byte)value);
        }

        internal static void wdpgc(idvtn writer, int value)
        {
            surhb(writer, (uint)value);
        }

        /// <summary>
        /// Writes a string in the writer's encoding, length first.
        /// </summary>
        internal static void eqhyn(idvtn writer, string value)
        {
            vpbhw(writer, writer.hgqjm.GetBytes(value ?? ""), false);
        }

        /// <summary>
        /// Writes bytes as a string (length first) or, when raw, as they are.
        /// </summary>
        internal static void vpbhw(idvtn writer, byte[] data, bool raw)
        {
            zihbc(writer, data, 0, data.Length, raw);
        }

        internal static void zihbc(idvtn writer, byte[] data, int offset, int count, bool raw)
        {
            if (!raw)
                surhb(writer, (uint)count);
            writer.Write(data, offset, count);
        }

        /// <summary>
        /// Writes a name-list: the names joined by commas, as a string.
        /// </summary>
        internal static void kydah(idvtn writer, string[] names)
        {
            vpbhw(writer, Encoding.ASCII.GetBytes(string.Join(",", names)), false);
        }

        internal static void aisfn(idvtn writer, bool value)
        {
            writer.WriteByte(value ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Writes each value by its type: string, byte[] (as a string), bool, byte, int or uint.
        /// </summary>
        internal static void syorb(idvtn writer, object[] values)
        {
            if (values == null)
                return;
            foreach (object value in values)
            {
                if (value is string) eqhyn(writer, (string)value);
                else if (value is byte[]) vpbhw(writer, (byte[])value, false);
                else if (value is bool) aisfn(writer, (bool)value);
                else if (value is byte) eeufy(writer, (byte)value);
                else if (value is int) wdpgc(writer, (int)value);
                else if (value is uint) surhb(writer, (uint)value);
                else throw new NotSupportedException();
            }
        }
    }
}
