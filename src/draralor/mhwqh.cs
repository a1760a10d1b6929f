using System;

namespace draralor
{
	internal class mhwqh
	{
		public const string NotEnoughData = "Not enough data.";
		public const string DataTooLong = "Data too long.";
		public const string InvalidData = "Invalid data.";

		readonly System.Text.Encoding textEncoding;
		readonly byte[] data;
		int position;
		int remaining;

		public byte[] wxcka()
		{
			return data;
		}

		public int lbwgm
		{
			get { return position; }
		}

		public int vvvpx
		{
			get { return remaining; }
		}

		/// <summary>
		/// Reads bytes offset..offset+count-1 of buffer without copying it, so GetBuffer returns
		/// the caller's array.
		/// </summary>
		public mhwqh(byte[] buffer, int offset, int count, System.Text.Encoding encoding)
		{
			data = buffer;
			position = offset;
			remaining = count;
			textEncoding = encoding;
		}

		public byte nrumc()
		{
			if (remaining == 0)
			{
				throw new System.InvalidOperationException(NotEnoughData);
			}

			byte b = data[position];
			position++;
			remaining -= 1;
			return b;
		}

		public bool gfqtc()
		{
			byte b = nrumc();
			return b != 0;
		}

		/// <summary>
		/// Reinterprets the bits: 0xFFFFFFFF gives -1.
		/// </summary>
		public int udumx()
		{
			return (int)zoxhg();
		}

		public uint zoxhg()
		{
			if (remaining < 4)
			{
				throw new System.InvalidOperationException(NotEnoughData);
			}

			// Big-endian: 00 00 01 02 gives 258.
			uint ui = data[position] * (uint)0x1000000 + data[position + 1] * (uint)0x10000 + data[position + 2] * (uint)0x100 + data[position + 3];
			position += 4;
			remaining -= 4;
			return ui;
		}

		public long ReadInt64()
		{
			return (long)svcsx();
		}

		public ulong svcsx()
		{
			uint i1 = zoxhg();
			uint i2 = zoxhg();
			// The high word comes first: 00 00 00 01 00 00 00 02 gives 0x100000002.
			return ((ulong)i1 << 32) + i2;
		}

		public byte[] fuify(int length)
		{
			if (remaining < length)
			{
				throw new System.InvalidOperationException(NotEnoughData);
			}

			byte[] b = new byte[length];
			System.Array.Copy(data, position, b, 0, length);
			position += length;
			remaining -= length;
			return b;
		}

		/// <summary>
		/// Length prefixes above 0xFFFF are rejected. With stripLeadingZero, a first byte of 0x80
		/// or more is rejected as negative, and a single leading zero is dropped: 00 00 00 02 00 80
		/// yields {0x80}. A zero length yields an empty array.
		/// </summary>
		public byte[] ReadMPInt(bool stripLeadingZero)
		{
			uint ui = zoxhg();

			if (ui > 0xFFFF)
			{
				throw new System.InvalidOperationException(DataTooLong);
			}

			if (remaining < ui)
			{
				throw new System.InvalidOperationException(NotEnoughData);
			}

			if (ui == 0)
			{
				return new byte[0];
			}

			if (stripLeadingZero)
			{
				if (data[position] >= 0x80)
				{
					throw new System.InvalidOperationException(InvalidData);
				}

				if (data[position] == 0)
				{
					// skip the first octet
					ui--;
					position++;
					remaining--;
				}
			}

			return fuify((int)ui);
		}

		public byte[] qgiif()
		{
			uint ui = zoxhg();

			// Up to 0x10000 (65536) bytes are allowed.
			if (ui > 0x10000)
			{
				throw new System.InvalidOperationException(DataTooLong);
			}

			if (remaining < ui)
			{
				throw new System.InvalidOperationException(NotEnoughData);
			}

			return fuify((int)ui);
		}

		/// <summary>
		/// After decoding, characters below space are removed, except tab, CR and LF.
		/// </summary>
		public string hgkim()
		{
			byte[] buffer = qgiif();
			string s = textEncoding.GetString(buffer, 0, buffer.Length);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			for (int i = 0; i < s.Length; i++)
			{
			 	char c = s[i];

			 	// filter out the control characters
			 	if (c >= ' ' || c == '\t' || c == '\r' || c == '\n')
			 	{
			 		sb.Append(c);
			 	}
			}

			return sb.ToString();
		}

		public string[] hxnig()
		{
			string s = hgkim();

			if (s.Length == 0)
			{
				return new string[0];
			}

			// Trailing commas are dropped, so "a,b," gives {"a","b"}. An inner ",," still yields
			// an empty name.
			return s.TrimEnd(',').Split(',');
		}

		public byte[] ReadRemaining()
		{
			return fuify(remaining);
		}

	}
}
