using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace draralor
{
	/// <summary>
	/// The Twofish block function for one key, on BouncyCastle's Twofish engine.
	/// </summary>
	internal class hnxxy
	{
		public const int BlockSize = 16;

		private readonly TwofishEngine encryptor = new TwofishEngine();
		private readonly TwofishEngine decryptor = new TwofishEngine();

		public hnxxy(byte[] key)
		{
			encryptor.Init(true, new KeyParameter(key));
			decryptor.Init(false, new KeyParameter(key));
		}

		public void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			encryptor.ProcessBlock(input, inputOffset, output, outputOffset);
		}

		public void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			decryptor.ProcessBlock(input, inputOffset, output, outputOffset);
		}
	}
}
