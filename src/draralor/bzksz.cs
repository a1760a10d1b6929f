namespace draralor
{
	using System;
	using System.IO;

	/// <summary>
	/// Writes data as TLS records (RFC 8446 5): fragments of at most 2^14 bytes, each protected
	/// with the current encryptor when there is one (the content type then goes inside, and the
	/// outer type is application data).
	/// </summary>
	internal class bzksz : IDisposable
	{
		public const int MaxFragmentLength = 16384;

		private readonly oofrq random;

		public bzksz(oofrq random)
		{
			if (random == null)
			{
				throw new ArgumentNullException("random");
			}
			this.random = random;
		}

		public mmylx<nklao> doqes(dzieq<byte> data, wjbac contentType, fwocq version, deqwe<fzxeg> encryptor, czyhz counters)
		{
			if (contentType != wjbac.qmlmg && contentType != wjbac.feeei && contentType != wjbac.kppcl && contentType != wjbac.ucqsb && contentType != wjbac.cslcp)
			{
				throw new ArgumentException("contentType");
			}

			// Only application data may be empty.
			if (data.hgfpu && contentType != wjbac.ucqsb)
			{
				throw new ArgumentException("rawData");
			}

			if (version == default(fwocq))
			{
				throw new ArgumentException("protocolVersionForRecords");
			}

			if (counters == null)
			{
				throw new ArgumentNullException("writeRecordCounter");
			}

			try
			{
				return WriteRecords(data, contentType, version, encryptor, counters);
			}
			catch (Exception ex)
			{
				return hcgfj.nizwm(ex);
			}
		}

		private static nklao WriteRecords(dzieq<byte> data, wjbac contentType, fwocq version, deqwe<fzxeg> encryptor, czyhz counters)
		{
			var output = new MemoryStream();
			byte[] bytes = data.dxivr();
			if (bytes.Length == 0)
			{
				// Nothing to send (a send that only switches keys): no record, not even an empty one.
				return new nklao(new byte[0], 0);
			}
			int offset = 0;
			ulong records = 0;
			do
			{
				int length = Math.Min(MaxFragmentLength, bytes.Length - offset);
				byte[] fragment = new byte[length];
				Array.Copy(bytes, offset, fragment, 0, length);
				offset += length;
				records++;
				if (contentType == wjbac.cslcp)
				{
					// The compatibility change_cipher_spec always goes in clear (RFC 8446 5, D.4).
					WriteRecord(output, wjbac.qmlmg, version, fragment, fragment.Length);
				}
				else if (encryptor.xtkrj)
				{
					WriteProtected(output, fragment, contentType, encryptor.rfcmq());
				}
				else
				{
					WriteRecord(output, contentType, version, fragment, fragment.Length);
				}

				// The write counter is advanced only after a record is written, plain records included.
				counters.fwmqr();
			}
			while (offset < bytes.Length);
			return new nklao(output.ToArray(), records);
		}

		private static void WriteProtected(MemoryStream output, byte[] fragment, wjbac contentType, fzxeg encryptor)
		{
			byte[] inner = new byte[fragment.Length + 1];
			Array.Copy(fragment, inner, fragment.Length);
			inner[fragment.Length] = (byte)contentType;
			int length = inner.Length + (int)encryptor.State;
			byte[] header = Header(wjbac.ucqsb, fwocq.dhuti, length);
			byte[] sealedRecord = new byte[length];
			encryptor.Attach(new irmfi(header));
			int written = encryptor.Process(inner, sealedRecord);
			output.Write(header, 0, header.Length);
			output.Write(sealedRecord, 0, written);
		}

		private static void WriteRecord(MemoryStream output, wjbac contentType, fwocq version, byte[] fragment, int length)
		{
			byte[] header = Header(contentType, version, length);
			output.Write(header, 0, header.Length);
			output.Write(fragment, 0, length);
		}

		private static byte[] Header(wjbac contentType, fwocq version, int length)
		{
			return new byte[] { (byte)contentType, (byte)((int)version >> 8), (byte)version, (byte)(length >> 8), (byte)length };
		}

		public void Dispose()
		{
			random.Dispose();
		}
	}
}
