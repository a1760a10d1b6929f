using System;
using System.Threading.Tasks;
using Rebex;

namespace draralor
{
	/// <summary>
	/// The node that drops the change_cipher_spec records a TLS 1.3 peer sends for middlebox
	/// compatibility (RFC 8446 5): a record of the single byte 1 is skipped and the record reader
	/// goes on with the bytes after it, which it keeps itself (hbbii); any other content is an
	/// unexpected_message.
	/// </summary>
	internal static class jamjc
	{
		public static Func<mmylx<hutcq>, Task<mmylx<dzieq<byte>>>> vzngr(vujbm log)
		{
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			return input =>
			{
				if (input.nzijp)
				{
					return Task.FromResult(new mmylx<dzieq<byte>>(input.iausw));
				}
				hutcq record = input.otyfh;
				dzieq<byte> content = record.fyazq;
				if (content.pgxxk != 1 || content[0] != 1 || record.hhkkt == true)
				{
					return Task.FromResult(new mmylx<dzieq<byte>>(hcgfj.FromAlert("Invalid change_cipher_spec record.", jlldc.UnexpectedMessage)));
				}
				log.dzmko(LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was received.");
				return Task.FromResult(new mmylx<dzieq<byte>>(dzieq<byte>.pklaw));
			};
		}

		/// <summary>Takes the whole change_cipher_spec records.</summary>
		public static bool yqqow(mmylx<hutcq> input, eyypu context)
		{
			return input.qmtpb && input.otyfh.jtlyg == drsad.bpqja && input.otyfh.dtqqu == wjbac.qmlmg;
		}
	}
}
