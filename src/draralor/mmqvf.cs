using System;
using System.Formats.Asn1;
using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Reads BER/DER data into <see cref="yxqtu"/> elements, on System.Formats.Asn1.
	/// A child with a context-specific tag [n] is passed as <see cref="qliey.vruzx"/> with index 0x10000 + n;
	/// other children are numbered in order from 0. An element marked <see cref="ridun"/> gets its whole encoding.
	/// </summary>
	internal static class mmqvf
	{
		public const int ContextSpecificIndex = 0x10000;

		public static void sbzcg(qliey expected, qliey tag, bool constructed)
		{
			if ((int)expected != -1 && tag != expected)
				throw new CryptographicException("Unexpected ASN.1 tag.");
			if ((expected == qliey.xhsvy || expected == qliey.qqncg) && !constructed)
				throw new CryptographicException("Unexpected ASN.1 tag.");
		}

		public static void dqtyf(yxqtu element, byte[] data)
		{
			iixot(element, data, 0, data.Length);
		}

		public static void iixot(yxqtu element, byte[] data, int offset, int count)
		{
			try
			{
				var reader = new AsnReader(new ReadOnlyMemory<byte>(data, offset, count), AsnEncodingRules.BER);
				DecodeElement(element, data, offset, reader.ReadEncodedValue());
			}
			catch (AsnContentException ex)
			{
				throw new CryptographicException("Invalid ASN.1 data.", ex);
			}
		}

		private static qliey ToTag(Asn1Tag tag)
		{
			return tag.TagClass == TagClass.ContextSpecific ? qliey.vruzx : (qliey)tag.TagValue;
		}

		/// <summary>
		/// Decodes one element; <paramref name="start"/> is the offset of <paramref name="encoded"/> in <paramref name="data"/>.
		/// </summary>
		private static void DecodeElement(yxqtu element, byte[] data, int start, ReadOnlyMemory<byte> encoded)
		{
			Asn1Tag tag = Asn1Tag.Decode(encoded.Span, out _);
			AsnDecoder.ReadEncodedValue(encoded.Span, AsnEncodingRules.BER, out int contentOffset, out int contentLength, out _);
			element.qprjn(ToTag(tag), tag.IsConstructed, contentLength);

			if (element is ridun)
			{
				element.dgiwg(data, start, encoded.Length);
			}
			else if (tag.IsConstructed)
			{
				var reader = new AsnReader(encoded.Slice(contentOffset, contentLength), AsnEncodingRules.BER);
				int childStart = start + contentOffset;
				int index = 0;
				while (reader.HasData)
				{
					ReadOnlyMemory<byte> child = reader.ReadEncodedValue();
					Asn1Tag childTag = Asn1Tag.Decode(child.Span, out _);
					int childIndex = childTag.TagClass == TagClass.ContextSpecific ? ContextSpecificIndex + childTag.TagValue : index++;
					yxqtu childElement = element.rxaer(ToTag(childTag), childTag.IsConstructed, childIndex);
					if (childElement != null)
						DecodeElement(childElement, data, childStart, child);
					childStart += child.Length;
				}
			}
			else
			{
				element.dgiwg(data, start + contentOffset, contentLength);
			}

			element.bzrvn();
		}
	}
}
