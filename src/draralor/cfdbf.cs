namespace draralor
{
	using System;

	/// <summary>
	/// A TLS 1.3 record encryptor (RFC 8446 5.2): the nonce of each record is the IV XORed with
	/// its sequence number, the record header is the additional data and the tag follows the
	/// encrypted record.
	/// </summary>
	internal sealed class cfdbf : swyqk, umhlx
	{
		private readonly ioimn transform;
		private byte[] iv;
		private byte[] additionalData = new byte[0];
		private ulong sequenceNumber;

		public cfdbf(ioimn transform)
		{
			if (transform == null)
			{
				throw new ArgumentNullException("transform");
			}
			this.transform = transform;
		}

		public rkfqv State
		{
			get { return new rkfqv(16); }
		}

		public void meyzs(tcied parameters)
		{
			iv = ((dzieq<byte>)parameters).dxivr();
		}

		public void xzdod(weyou settings)
		{
			iv = ((dzieq<byte>)settings).dxivr();
		}

		public void Attach(irmfi owner)
		{
			additionalData = ((dzieq<byte>)owner).dxivr();
		}

		/// <summary>
		/// Encrypts the input into the output, which must have room for the tag; returns the
		/// length written.
		/// </summary>
		public int Process(dzieq<byte> input, dzieq<byte> output)
		{
			byte[] plain = input.dxivr();
			byte[] buffer = new byte[plain.Length + 16];
			transform.xudlt(additionalData);
			transform.zbxls(mzkcm.zoztz((dzieq<byte>)iv, dzieq<byte>.pklaw, sequenceNumber++).dxivr());
			int length = transform.hyoqa(plain, 0, plain.Length, buffer, 0);
			length += transform.braut(buffer, length);
			((dzieq<byte>)buffer).vwwze(0, length).nfxdp(output);
			return length;
		}

		public estfw Complete()
		{
			return null;
		}

		public void Dispose()
		{
			transform.Dispose();
		}
	}
}
