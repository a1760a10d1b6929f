using System.Collections.Generic;
using System.Net;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// A collection of general names.
	/// </summary>
	internal class xumdn : CryptographicCollection<rjvwe>, yxqtu
	{
		/// <summary>
		/// Flag set on tag numbers of context-specific elements; subtracting it recovers the
		/// number, e.g. 0x10006 - 0x10000 = 6.
		/// </summary>
		private const int ContextSpecificTag = 0x10000;

		/// <summary>
		/// Creates a new instance of the GeneralNames class.
		/// </summary>
		internal xumdn() : base(qliey.xhsvy)
		{
		}

		/// <summary>
		/// Creates the general name for the element with the given tag.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="critical">Specifies whether tag is critical.</param>
		/// <param name="length">The tag of the element.</param>
		yxqtu yxqtu.rxaer(qliey context, bool critical, int length)
		{
			// The parameter named length carries the element's tag, not a byte count.
			int tag = length;

			switch (tag)
			{
				// Context tags 1, 2 and 6 all hold plain strings and share one value type; 4 and 7
				// each have their own type.
				case ContextSpecificTag | 0:
					var name0 = new rjvwe(new wywhs(), length - ContextSpecificTag, qliey.xhsvy);
					plotf.Add(name0);
					return name0;

				case ContextSpecificTag | 1:
				case ContextSpecificTag | 2:
				case ContextSpecificTag | 6:
					var name1 = new rjvwe(new wnsri(), length - ContextSpecificTag, qliey.ynjvx);
					plotf.Add(name1);
					return name1;

				case ContextSpecificTag | 4:
					var name2 = new rjvwe(new zpctn(), length - ContextSpecificTag, qliey.xhsvy);
					plotf.Add(name2);
					return name2;

				case ContextSpecificTag | 7:
					var name3 = new rjvwe(new aqmmx(), length - ContextSpecificTag, qliey.vyujs);
					plotf.Add(name3);
					return name3;
			}
			// Other tags, such as 3, 5 and 8, get no general name and are not added to the
			// collection.
			return null;
		}

		/// <summary>
		/// Adds OtherName generalName to the list.
		/// </summary>
		/// <param name="oid">The OtherName type.</param>
		/// <param name="value">The value.</param>
		public void hzkha(ObjectIdentifier oid, yxqtu value)
		{
			var othername = new wywhs(oid, value);
			Add(new rjvwe(othername, 0, qliey.xhsvy));
		}

		/// <summary>
		/// Adds RFC822Name, DNSName, or URI type of general name.
		/// </summary>
		/// <param name="generalNameValue">The name value.</param>
		/// <param name="type">The type of general name.</param>
		public void exarf(string generalNameValue, eolmq type)
		{
			// The value is stored as ASCII bytes, and the numeric value of type becomes the tag.
			Add(new rjvwe(new wnsri(qliey.ynjvx,
				EncodingTools.ASCII.GetBytes(generalNameValue)), (int)type, qliey.ynjvx));
		}

		/// <summary>
		/// Adds Ip address value of general name.
		/// </summary>
		/// <param name="ip">The Ip address value.</param>
		public void mumrf(IPAddress ip)
		{
			// GetAddressBytes yields 4 bytes for IPv4 and 16 for IPv6.
			Add(new rjvwe(new aqmmx(ip.GetAddressBytes()),
				7, qliey.vyujs));
		}

		/// <summary>
		/// Gets strings for a specified general type.
		/// </summary>
		public string[] yxjek(eolmq type)
		{
			int targetTagNumber = (int)type;
			var list = new List<string>();

			foreach (var gn in this)
			{
				if (gn.lomui == targetTagNumber)
				{
					// The cast only holds for the string kinds 1, 2 and 6; asking for 4 or 7
					// throws InvalidCastException.
					list.Add(((wnsri)gn.qibmt).gpioe);
				}
			}

			return list.ToArray();
		}

		/// <summary>
		///     Gets directory name values.
		/// </summary>
		/// <returns>All directory names encapsulated in the extension.</returns>
		public DistinguishedName[] ximsd()
		{
			var names = new List<DistinguishedName>();

			foreach (var gn in this)
			{
				if (gn.lomui == 4)
				{
					names.Add(((zpctn)gn.qibmt).cilgl);
				}
			}

			return names.ToArray();
		}

		/// <summary>
		/// Gets IP address requests based on the extension.
		/// </summary>
		/// <returns>All IP address requests encapsulated in the extension.</returns>
		public IPAddress[] peptf()
		{
			var list = new List<IPAddress>();

			foreach (var gn in this)
			{
				if (gn.lomui == 7)
				{
					var data = ((aqmmx)gn.qibmt).pjqyl;
					// IPAddress accepts only 4-byte IPv4 or 16-byte IPv6 input, so stored values
					// of any other length are skipped instead of throwing.
					if (data.Length == 4 || data.Length == 16)
					{
						list.Add(new IPAddress(data));
					}
				}
			}

			return list.ToArray();
		}
	}

	/// <summary>
	/// GeneralName OtherName.
	/// </summary>
	internal class wywhs : yxqtu
	{
		private const int ContextSpecificTag = 0x10000;

		/// <summary>
		/// Creates a new instance of the GeneralName class.
		/// </summary>
		public wywhs()
		{
			// Empty holders are filled while decoding through rxaer.
			hjztc = new pcuik();
			mjrzr = new qraoa();
		}

		/// <summary>
		/// Creates a new instance of the GeneralName class.
		/// </summary>
		/// <param name="type">The OtherName type.</param>
		/// <param name="value">The value.</param>
		public wywhs(ObjectIdentifier type, yxqtu value)
		{
			hjztc = new pcuik(type);
			mjrzr = new qraoa(gxcsx.jbwia(value));
		}

		/// <summary>
		///     Gets the type of the other name.
		/// </summary>
		/// <value>The type of the other name.</value>
		public ObjectIdentifier bekmx
		{
			get { return hjztc.malhf; }
		}

		/// <summary>
		///     Gets the encoded value of the other name.
		/// </summary>
		/// <value>The value of the other name.</value>
		public byte[] cmnse
		{
			get { return mjrzr == null ? null : mjrzr.nyaba; }
		}

		private readonly pcuik hjztc;
		private readonly qraoa mjrzr;

		/// <summary>
		/// Encodes the general name.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="critical">Specifies whether tag is critical.</param>
		/// <param name="length">Length of the content.</param>
		void yxqtu.qprjn(qliey context, bool critical, int length)
		{
			mmqvf.sbzcg(qliey.xhsvy, context, critical);
		}

		/// <summary>
		/// Returns the member that decodes the element with the given tag.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="critical">Specifies whether tag is critical.</param>
		/// <param name="length">The tag of the element.</param>
		yxqtu yxqtu.rxaer(qliey context, bool critical, int length)
		{
			int tag = length;

			switch (tag)
			{
				// Plain tag 0 goes to the type holder, and context tag 0 to the wrapped value.
				case 0:
					return hjztc;
				case ContextSpecificTag:
					return new yidjr(mjrzr, 0);
			}

			return null;
		}

		/// <summary>
		/// Decodes general name.
		/// </summary>
		void yxqtu.dgiwg(byte[] data, int start, int length)
		{
		}

		/// <summary>
		/// Finishes decoding after the end tag has been reached.
		/// </summary>
		void yxqtu.bzrvn()
		{
		}

		/// <summary>
		/// Encodes the general name.
		/// </summary>
		void yxqtu.tofpd(gxcsx ostr)
		{
			// The type is written before the value; decoding routes them by tag in the same order.
			ostr.bfwbq(
				hjztc,
				new yidjr(mjrzr, 0)
				);
		}
	}
}
