using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Names the certificate of a CMS signer or recipient: by issuer and serial number, by subject key identifier, or by the originator's public key.
	/// </summary>
	public class SubjectIdentifier
	{
		private readonly yxqtu element;

		internal SubjectIdentifier(ujpzc issuerAndSerialNumber)
		{
			element = issuerAndSerialNumber;
		}

		internal SubjectIdentifier(aqmmx subjectKeyIdentifier)
		{
			element = subjectKeyIdentifier;
		}

		internal SubjectIdentifier(lkkpw originatorKey)
		{
			element = originatorKey;
		}

		/// <summary>
		/// Creates an empty identifier of the given kind, to be filled by reading <see cref="hjdun"/>.
		/// </summary>
		internal SubjectIdentifier(SubjectIdentifierType type)
		{
			switch (type)
			{
				case SubjectIdentifierType.IssuerAndSerialNumber:
					element = new ujpzc();
					break;
				case SubjectIdentifierType.SubjectKeyIdentifier:
					element = new aqmmx();
					break;
				default:
					element = new lkkpw();
					break;
			}
		}

		/// <summary>
		/// Gets the ASN.1 element of the identifier.
		/// </summary>
		internal yxqtu hjdun()
		{
			return element;
		}
	}
}
