using System.Security;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Defines the Twofish block cipher.
	/// </summary>
	public class TwofishManaged : Twofish
	{
		public TwofishManaged() : this(false)
		{
		}

		internal TwofishManaged(bool skipFipsCheck)
		{
			// Only the internal constructor can pass true; the public constructor always runs the
			// FIPS-mode check and throws when it is on.
			if (!skipFipsCheck && CryptoHelper.UseFipsAlgorithmsOnly)
				throw new CryptographicException("Algorithm not supported in FIPS-compliant mode.");
		}

		public override void GenerateIV()
		{
			// Sizes are in bits, so a 128-bit block gives a 16-byte IV.
			IVValue = CryptoHelper.GetRandomBytes(BlockSizeValue / 8);
		}

		public override void GenerateKey()
		{
			KeyValue = CryptoHelper.GetRandomBytes(KeySizeValue / 8);
		}

		/// <summary>
		/// Gets or sets the mode for operation of the symmetric algorithm, supported modes are: <see cref="System.Security.Cryptography.CipherMode.CBC"/> (default), <see cref="System.Security.Cryptography.CipherMode.ECB"/>.
		/// </summary>
		public override CipherMode Mode
		{
			get { return ModeValue; }
			set
			{
				// Only ECB and CBC are accepted, so ModeValue never holds another mode after going
				// through this setter.
				switch (value)
				{
					case CipherMode.ECB:
					case CipherMode.CBC:
						ModeValue = value;
						break;
					default:
						throw new CryptographicException(draralor.licmh.cubxy("Mode {0} not supported.", new object[] { value }));
				}
			}
		}

		/// <summary>
		///   <para>Gets or sets the padding mode of the symmetric algorithm, supported padding modes are: <see cref="PaddingMode.None"/>, <see cref="PaddingMode.PKCS7"/> (default), <see cref="PaddingMode.Zeros"/>.</para>
		/// </summary>
		public override PaddingMode Padding
		{
			get { return PaddingValue; }
			set
			{
				// Only None, PKCS7 and Zeros are accepted; any other padding mode throws and
				// PaddingValue is left unchanged.
				switch (value)
				{
					case PaddingMode.None:
					case PaddingMode.PKCS7:
					case PaddingMode.Zeros:
						PaddingValue = value;
						break;
					default:
						throw new CryptographicException(draralor.licmh.cubxy("Padding mode {0} not supported.", new object[] { value }));
				}
			}
		}

		#region Cryptographic Methods

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.ebpdh(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			// The encryptor and decryptor are built the same way and differ only in the last
			// argument, true here and false in CreateDecryptor.
			return new draralor.womlb(new draralor.hnxxy(rgbKey), rgbIV, ModeValue, PaddingValue, true);
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.ebpdh(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			return new draralor.womlb(new draralor.hnxxy(rgbKey), rgbIV, ModeValue, PaddingValue, false);
		}

		#endregion
	}
}
