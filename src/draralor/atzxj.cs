namespace draralor
{
	/// <summary>
	/// ASN.1 NULL.
	/// </summary>
	internal sealed class atzxj : iwnlf
	{
		public atzxj() : base((qliey)5, new byte[0])
		{
		}

		/// <summary>
		/// Gets the DER encoding.
		/// </summary>
		public byte[] bvhid()
		{
			return gxcsx.jbwia(this);
		}
	}
}
