namespace draralor
{
	using System;

	/// <summary>
	/// Reads TLS records (RFC 8446 5): a record not yet received whole comes back as a fragment
	/// (its bytes kept for the next read); a protected record is opened with the current
	/// decryptor and its padding and inner content type are removed.
	/// </summary>
	internal class gdhgk : pfstz
	{
		private const int HeaderLength = 5;
		private const int MaxCiphertextLength = 16384 + 256;

		private readonly osncj bufferPool;

		public gdhgk(osncj bufferPool)
		{
			if (bufferPool == null)
			{
				throw new ArgumentNullException("bufferPool");
			}
			this.bufferPool = bufferPool;
		}

		public mmylx<hutcq> wzjox(dzieq<byte> data, deqwe<emmst> header, deqwe<glagu> decryptor, idnrr counters)
		{
			if (data.pgxxk < HeaderLength)
			{
				return hutcq.fzzqk(data);
			}
			byte[] bytes = data.dxivr();
			var contentType = (wjbac)bytes[0];
			int length = bytes[3] << 8 | bytes[4];
			if (length > MaxCiphertextLength)
			{
				return hcgfj.RecordOverflow();
			}
			if (bytes.Length < HeaderLength + length)
			{
				return hutcq.fzzqk(data);
			}
			dzieq<byte> raw = data.vwwze(0, HeaderLength + length);
			dzieq<byte> rest = data.dxmwr(HeaderLength + length);
			var recordHeader = new emmst(contentType, (fwocq)(bytes[1] << 8 | bytes[2]), (ushort)length);
			if (contentType != wjbac.ucqsb || !decryptor.xtkrj)
			{
				return new hutcq(drsad.bpqja, raw, data.vwwze(HeaderLength, length), rest, contentType, false, recordHeader);
			}

			glagu opener = decryptor.rfcmq();
			int tagLength = (int)opener.State;
			if (length < tagLength + 1)
			{
				return hcgfj.BadRecordMac();
			}
			byte[] plain = new byte[length - tagLength];
			try
			{
				opener.Attach(recordHeader.ToAdditionalData());
				opener.Process(data.vwwze(HeaderLength, length), plain);
			}
			catch (Exception ex)
			{
				return hcgfj.BadRecordMac(ex);
			}
			if (counters != null)
			{
				counters.pkuxi();
			}

			// The inner content type is the last non-zero byte; zeros after it are padding.
			int end = plain.Length - 1;
			while (end >= 0 && plain[end] == 0)
			{
				end--;
			}
			if (end < 0)
			{
				return hcgfj.UnexpectedMessage();
			}
			var innerType = (wjbac)plain[end];
			return new hutcq(drsad.bpqja, raw, ((dzieq<byte>)plain).vwwze(0, end), rest, innerType, true, recordHeader);
		}
	}
}
