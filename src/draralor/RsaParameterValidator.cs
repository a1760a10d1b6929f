/*
 * Throws CryptographicException when RSA parameters lack an exponent or a modulus. Other fields
 * are not checked.
 */
using System.Security.Cryptography;

namespace draralor
{
	internal class RsaParameterValidator
	{
		public const string InvalidParametersMessage = "Invalid rsa parameters.";
		public static void Validate(ref RSAParameters p0)
		{
			if (p0.Exponent == null || p0.Modulus == null)
			{
				throw new CryptographicException(InvalidParametersMessage);
			}
		}
	}
}
