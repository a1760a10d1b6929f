using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using draralor;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// ASN.1 OBJECT IDENTIFIER.
	/// </summary>
	public class ObjectIdentifier : yxqtu
	{
		private const qliey Tag = (qliey)6;

		private string _value;

		internal ObjectIdentifier()
		{
		}

		private ObjectIdentifier(string value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets the dotted form, such as 1.2.840.113549.1.1.1.
		/// </summary>
		public string Value
		{
			get { return _value; }
		}

		public static ObjectIdentifier Parse(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			// validates the dotted form
			new AsnWriter(AsnEncodingRules.DER).WriteObjectIdentifier(value);
			return new ObjectIdentifier(value);
		}

		internal static ObjectIdentifier Parse(byte[] encoded)
		{
			return new ObjectIdentifier(AsnDecoder.ReadObjectIdentifier(encoded, AsnEncodingRules.DER, out _));
		}

		public static explicit operator ObjectIdentifier(string value)
		{
			return Parse(value);
		}

		public override string ToString()
		{
			return _value;
		}

		public override bool Equals(object obj)
		{
			var other = obj as ObjectIdentifier;
			return other != null && other._value == _value;
		}

		public override int GetHashCode()
		{
			return _value == null ? 0 : _value.GetHashCode();
		}

		void yxqtu.qprjn(qliey tag, bool constructed, int length)
		{
			draralor.mmqvf.sbzcg(Tag, tag, constructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
		{
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
			var encoded = new byte[count + 2];
			encoded[0] = (byte)Tag;
			encoded[1] = (byte)count;
			Buffer.BlockCopy(buffer, offset, encoded, 2, count);
			try
			{
				_value = AsnDecoder.ReadObjectIdentifier(encoded, AsnEncodingRules.BER, out _);
			}
			catch (AsnContentException ex)
			{
				throw new CryptographicException("Invalid object identifier.", ex);
			}
		}

		void yxqtu.bzrvn()
		{
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			var asn = new AsnWriter(AsnEncodingRules.DER);
			asn.WriteObjectIdentifier(_value);
			writer.hmbps(asn.Encode());
		}
	}
}
