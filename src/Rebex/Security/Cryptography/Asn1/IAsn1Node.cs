namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// Represents an ASN1 node.
	/// </summary>
	internal interface IAsn1Node
	{
		void yyhg(Asn1Type type, bool isConstructed, int length);

		/// <summary>
		/// Takes the same arguments as yyhg, but returns an IAsn1Node.
		/// </summary>
		IAsn1Node yyhh(Asn1Type type, bool isConstructed, int length);

		void yyhi(byte[] buffer, int offset, int count);

		void yyhj();

		void yyhk(kqok writer);
	}
}
