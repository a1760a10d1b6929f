namespace draralor
{
	using System;

	/// <summary>
	/// A TLS 1.3 record decryptor (RFC 8446 5.2), the counterpart of cfdbf: the input is the
	/// encrypted record followed by its tag.
	/// </summary>
	internal sealed class dnenn : aauhy, vfwap
	{
		private const int TagSize = 16;
		private readonly blxyy transform;
		private byte[] iv;
		private byte[] additionalData = new byte[0];
		private ulong sequenceNumber;

		public dnenn(blxyy transform)
		{
			if (transform == null)
			{
				throw new ArgumentNullException("transform");
			}
			this.transform = transform;
		}

		public rkfqv State
		{
			get { return new rkfqv(TagSize); }
		}

		public void vunjg(tcied parameters)
		{
			iv = ((dzieq<byte>)parameters).dxivr();
		}

		public void ilxyj(weyou settings)
		{
			iv = ((dzieq<byte>)settings).dxivr();
		}

		public void Attach(irmfi owner)
		{
			additionalData = ((dzieq<byte>)owner).dxivr();
		}

		/// <summary>
		/// Decrypts the input (record and tag) into the output; returns the length written.
		/// Throws when the tag does not match.
		/// </summary>
		public int Process(dzieq<byte> input, dzieq<byte> output)
		{
			byte[] data = input.dxivr();
			if (data.Length < TagSize)
			{
				throw new ArgumentException("The record is shorter than its tag.", "input");
			}
			int length = data.Length - TagSize;
			transform.gkykt(data, length, TagSize);
			transform.xudlt(additionalData);
			transform.zbxls(mzkcm.zoztz((dzieq<byte>)iv, dzieq<byte>.pklaw, sequenceNumber++).dxivr());
			byte[] plain = new byte[length];
			transform.hyoqa(data, 0, length, plain, 0);
			((dzieq<byte>)plain).nfxdp(output);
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
