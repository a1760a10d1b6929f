using System;

namespace draralor
{
	/// <summary>
	/// The ClientKeyExchange message (RFC 5246 7.4.7): the encrypted pre-master secret or the DH
	/// public value with a 2-byte length, or the ECDH point with a 1-byte length (RFC 8422 5.7).
	/// SSL 3.0 sends the encrypted secret without a length.
	/// </summary>
	internal class jotyx : bouqe
	{
		private readonly byte[] data;
		private readonly int lengthSize;

		public jotyx(byte[] buffer, int offset, int length) : base(yfivb.qfedr)
		{
			data = new byte[length - 4];
			Array.Copy(buffer, offset + 4, data, 0, data.Length);
		}

		public jotyx(byte[] exchangeData, int lengthSize) : base(yfivb.qfedr)
		{
			this.data = exchangeData;
			this.lengthSize = lengthSize;
		}

		/// <summary>The body as received.</summary>
		public byte[] Data { get { return data; } }

		public override int lctal
		{
			get { return 4 + lengthSize + data.Length; }
		}

		public override void ktamf(byte[] buffer, int offset)
		{
			base.ktamf(buffer, offset);
			if (lengthSize == 2)
				buffer[offset + 4] = (byte)(data.Length >> 8);
			if (lengthSize > 0)
				buffer[offset + 3 + lengthSize] = (byte)data.Length;
			data.CopyTo(buffer, offset + 4 + lengthSize);
		}
	}
}
