using System;

namespace draralor
{
	/// <summary>
	/// The Finished message (RFC 5246 7.4.9): the verify data over the handshake messages.
	/// </summary>
	internal class hzbxl : bouqe
	{
		private readonly byte[] verifyData;

		public hzbxl(byte[] buffer, int offset, int length) : base(yfivb.djwse)
		{
			verifyData = new byte[length - 4];
			Array.Copy(buffer, offset + 4, verifyData, 0, verifyData.Length);
		}

		public hzbxl(byte[] verifyData) : base(yfivb.djwse)
		{
			this.verifyData = verifyData;
		}

		public byte[] VerifyData { get { return verifyData; } }

		public override int lctal
		{
			get { return 4 + verifyData.Length; }
		}

		public override void ktamf(byte[] buffer, int offset)
		{
			base.ktamf(buffer, offset);
			verifyData.CopyTo(buffer, offset + 4);
		}
	}
}
