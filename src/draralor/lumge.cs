using System;
using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// ASN.1 BIT STRING: the count of unused bits in the last byte, then the bytes.
	/// </summary>
	internal class lumge : iwnlf
	{
		public lumge() : base(qliey.rraip, null)
		{
		}

		/// <summary>
		/// A BIT STRING whose bit count is a multiple of eight.
		/// </summary>
		public lumge(byte[] value) : this(value, 0)
		{
		}

		public lumge(byte[] value, int unusedBits) : base(qliey.rraip, Prepend(value, unusedBits))
		{
		}

		private static byte[] Prepend(byte[] value, int unusedBits)
		{
			var content = new byte[value.Length + 1];
			content[0] = (byte)unusedBits;
			value.CopyTo(content, 1);
			return content;
		}

		/// <summary>
		/// Gets the bytes, without the count of unused bits.
		/// </summary>
		public byte[] Value
		{
			get { return pjqyl.AsSpan(1).ToArray(); }
		}

		public byte[] czjkt
		{
			get { return Value; }
		}

		/// <summary>
		/// Gets the bits as flags: bit n of the string (counted from the first byte's high bit) is 1 &lt;&lt; n.
		/// </summary>
		public int uabkp()
		{
			int flags = 0;
			for (int i = 1; i < pjqyl.Length && i <= 4; i++)
			{
				for (int bit = 0; bit < 8; bit++)
				{
					if ((pjqyl[i] & (0x80 >> bit)) != 0)
						flags |= 1 << ((i - 1) * 8 + bit);
				}
			}
			return flags;
		}

		public override void qprjn(qliey tag, bool isConstructed, int length)
		{
			draralor.mmqvf.sbzcg(qliey.rraip, tag, isConstructed);
			base.qprjn(tag, isConstructed, length);
		}

		public override void bzrvn()
		{
			if (pjqyl == null || pjqyl.Length == 0 || pjqyl[0] > 7)
				throw new CryptographicException("Invalid bit string.");
		}
	}
}
