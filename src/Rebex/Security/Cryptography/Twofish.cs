using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Base class of the Twofish block cipher: 128-bit blocks, 128-, 192- or 256-bit keys.
	/// </summary>
	public abstract class Twofish : SymmetricAlgorithm
	{
		protected Twofish()
		{
			LegalBlockSizesValue = new[] { new KeySizes(128, 128, 0) };
			LegalKeySizesValue = new[] { new KeySizes(128, 256, 64) };
			BlockSizeValue = 128;
			KeySizeValue = 256;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.PKCS7;
		}
	}
}
