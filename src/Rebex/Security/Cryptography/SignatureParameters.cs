namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Parameters of a signature operation.
	/// </summary>
	public class SignatureParameters
	{
		public HashingAlgorithmId HashAlgorithm { get; set; }

		public SignatureFormat Format { get; set; }

		public SignaturePaddingScheme PaddingScheme { get; set; }
	}
}
