using System.Text;

namespace draralor
{
	/// <summary>
	/// An ASN.1 character string (IA5String unless another tag is given).
	/// </summary>
	internal class wnsri : iwnlf
	{
		public wnsri() : base(qliey.ynjvx, null)
		{
		}

		public wnsri(qliey tag, byte[] value) : base(tag, value)
		{
		}

		/// <summary>
		/// Gets the text, read as UTF-8 (of which IA5String's ASCII is a part).
		/// </summary>
		public string gpioe
		{
			get { return pjqyl == null ? null : Encoding.UTF8.GetString(pjqyl); }
		}

		public override string ToString()
		{
			return gpioe;
		}
	}
}
