namespace draralor
{
	/// <summary>
	/// Represents an ASN1 node.
	/// </summary>
	internal interface yxqtu
	{
		void qprjn(qliey type, bool isConstructed, int length);

		/// <summary>
		/// Takes the same arguments as qprjn, but returns an yxqtu.
		/// </summary>
		yxqtu rxaer(qliey type, bool isConstructed, int length);

		void dgiwg(byte[] buffer, int offset, int count);

		void bzrvn();

		void tofpd(gxcsx writer);
	}
}
