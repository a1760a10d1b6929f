using System;
using System.Formats.Asn1;
using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// ASN.1 Time: UTCTime for the years 1950 to 2049, GeneralizedTime otherwise (RFC 5280 4.1.2.5).
	/// </summary>
	internal class zeyew : iwnlf
	{
		private qliey tag;

		public zeyew()
		{
		}

		public zeyew(DateTime time) : this(Encode(time.ToUniversalTime()))
		{
		}

		/// <param name="encoded">A DER UTCTime or GeneralizedTime (short enough for a one-byte length).</param>
		private zeyew(byte[] encoded) : base((qliey)encoded[0], encoded.AsSpan(2).ToArray())
		{
			tag = (qliey)encoded[0];
		}

		private static byte[] Encode(DateTime time)
		{
			var writer = new AsnWriter(AsnEncodingRules.DER);
			if (time.Year >= 1950 && time.Year < 2050)
				writer.WriteUtcTime(time);
			else
				writer.WriteGeneralizedTime(time, omitFractionalSeconds: true);
			return writer.Encode();
		}

		/// <summary>
		/// Gets the time in UTC.
		/// </summary>
		public DateTime xgphn()
		{
			byte[] content = pjqyl;
			var encoded = new byte[content.Length + 2];
			encoded[0] = (byte)tag;
			encoded[1] = (byte)content.Length;
			content.CopyTo(encoded, 2);
			try
			{
				DateTimeOffset time = tag == qliey.ahghh
					? AsnDecoder.ReadUtcTime(encoded, AsnEncodingRules.BER, out _)
					: AsnDecoder.ReadGeneralizedTime(encoded, AsnEncodingRules.BER, out _);
				return time.UtcDateTime;
			}
			catch (AsnContentException ex)
			{
				throw new CryptographicException("Invalid time.", ex);
			}
		}

		public override void qprjn(qliey tag, bool constructed, int length)
		{
			if (tag != qliey.ahghh && tag != qliey.zibhn || constructed)
				throw new CryptographicException("Unexpected ASN.1 tag.");
			this.tag = tag;
			base.qprjn(tag, constructed, length);
		}
	}
}
