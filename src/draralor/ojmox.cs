namespace draralor
{
	internal abstract class ojmox
	{
		bool flag;

		public bool Flag
		{
			get { return flag; }
			set	{ flag = value; }
		}

		public virtual void nqvsx(idvtn writer)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// This converts/serializes the instance into its binary representation.
		/// </summary>
		/// <returns>Returns the binary representation of the instance.</returns>
		public byte[] ToBytes(System.Text.Encoding encoding)
		{
			// Subclasses must override WriteTo, since the base throws.
			idvtn hol = new idvtn(encoding);
			nqvsx(hol);
			return hol.ToArray();
		}

		public static void eeufy(idvtn writer, byte value)
		{
			writer.WriteByte(value);
		}

		public static void aisfn(idvtn writer, bool value)
		{
			writer.WriteByte(value ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Big-endian, most significant byte first.
		/// </summary>
		public static void surhb(idvtn writer, uint value)
		{
			writer.WriteByte((byte)((value & 0xFF000000) >> 24));
			writer.WriteByte((byte)((value & 0x00FF0000) >> 16));
			writer.WriteByte((byte)((value & 0x0000FF00) >> 8));
			writer.WriteByte((byte)(value & 0x000000FF));
		}

		public static void wdpgc(idvtn writer, int value)
		{
			surhb(writer, (uint)value);
		}

		public static void WriteInt64(idvtn writer, long value)
		{
			ulong ul = (ulong)value;
			surhb(writer, (uint)((ul & 0xFFFFFFFF00000000) >> 32));
			surhb(writer, (uint)(ul & 0x00000000FFFFFFFF));
		}
		
		/// <summary>
		/// An empty value or one with the top bit set gets an extra zero byte, so it reads back as
		/// non-negative. For example, {0x80} is written as 00 00 00 02 00 80.
		/// </summary>
		public static void WriteMPInt(idvtn writer, byte[] data)
		{
			int length = data.Length;

			if (length == 0 || data[0]>= 0x80)
			{
				surhb(writer, (uint)(length + 1));
				writer.WriteByte(0);
			}
			else
			{
				surhb(writer, (uint)length);
			}

			if (data != null)
			{
				writer.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// When raw is true, no length prefix is written.
		/// </summary>
		public static void vpbhw(idvtn writer, byte[] data, bool raw)
		{
			if (!raw)
			{
				surhb(writer, (uint)data.Length);
			}

			writer.Write(data, 0, data.Length);
		}

		public static void zihbc(idvtn writer, byte[] data, int offset, int count, bool raw)
		{
			if (offset < 0)
			{
				throw zjdis.cpbwk("offset", offset, licmh.cubxy("Negative offset ({0}).", new object[] { offset }));
			}

			if (count < 0)
			{
				throw zjdis.cpbwk("count", count, licmh.cubxy("Negative byte count ({0}).", new object[] { count }));
			}

			if (!raw)
			{
				surhb(writer, (uint)count);
			}

			writer.Write(data, offset, count);
		}

		public static void kydah(idvtn writer, string[] names)
		{
			eqhyn(writer, string.Join(",", names));
		}

		public static void eqhyn(idvtn writer, string value)
		{
			byte[] buffer = writer.hgqjm.GetBytes(value);
			vpbhw(writer, buffer, false);
		}

		/// <summary>
		/// Only uint, string, byte[] (as a string), bool, byte and int elements are accepted; anything
		/// else, including null, throws. A null array writes nothing.
		/// </summary>
		public static void syorb(idvtn writer, object[] values)
		{
			if (values == null)
			{
				return;
			}

			int i;

			for (i = 0; i < values.Length; i++)
			{
				object o = values[i];

				if (o is uint)
				{
					surhb(writer, (uint)o);
					continue;
				}

				var s = o as string;
				if (s != null)
				{
					eqhyn(writer, s);
					continue;
				}

				var b = o as byte[];
				if (b != null)
				{
					vpbhw(writer, b, false);
					continue;
				}

				if (o is bool)
				{
					aisfn(writer, (bool)o);
					continue;
				}

				if (o is byte)
				{
					eeufy(writer, (byte)o);
					continue;
				}

				if (o is int)
				{
					wdpgc(writer, (int)o);
					continue;
				}

				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// For example, {0x00, 0x0A} gives "A", and all zero bytes give "0".
		/// </summary>
		public static string ToShortHex(byte[] hash)
		{
			// converts one hash value to a short form by removing leading
			// zeros.
			string s = System.BitConverter.ToString(hash).Replace("-", "").TrimStart('0');
			if (s.Length != 0)
			{
				return s;
			}
			else
			{
				return "0";
			}
		}
	}
}
