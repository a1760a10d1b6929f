using System;
using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// ECB/CBC transform with None, PKCS7 or Zeros padding over the Twofish block function.
	/// </summary>
	internal class womlb : ICryptoTransform
	{
		private const int BlockSize = hnxxy.BlockSize;

		private readonly hnxxy cipher;
		private readonly byte[] initialIV;
		private readonly CipherMode mode;
		private readonly PaddingMode padding;
		private readonly bool encrypt;
		private byte[] chain;
		private byte[] heldBlock;

		public womlb(hnxxy cipher, byte[] iv, CipherMode mode, PaddingMode padding, bool encrypt)
		{
			this.cipher = cipher;
			this.initialIV = iv;
			this.mode = mode;
			this.padding = padding;
			this.encrypt = encrypt;
			Reset();
		}

		public int InputBlockSize { get { return BlockSize; } }
		public int OutputBlockSize { get { return BlockSize; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return true; } }

		private void Reset()
		{
			chain = mode == CipherMode.CBC ? (byte[])initialIV.Clone() : null;
			heldBlock = null;
		}

		private void ProcessBlocks(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			var block = new byte[BlockSize];
			for (int i = 0; i < count; i += BlockSize)
			{
				if (encrypt)
				{
					Buffer.BlockCopy(input, inputOffset + i, block, 0, BlockSize);
					if (chain != null)
						for (int j = 0; j < BlockSize; j++)
							block[j] ^= chain[j];
					cipher.EncryptBlock(block, 0, output, outputOffset + i);
					if (chain != null)
						Buffer.BlockCopy(output, outputOffset + i, chain, 0, BlockSize);
				}
				else
				{
					cipher.DecryptBlock(input, inputOffset + i, block, 0);
					if (chain != null)
					{
						for (int j = 0; j < BlockSize; j++)
							block[j] ^= chain[j];
						Buffer.BlockCopy(input, inputOffset + i, chain, 0, BlockSize);
					}
					Buffer.BlockCopy(block, 0, output, outputOffset + i, BlockSize);
				}
			}
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputCount % BlockSize != 0)
				throw new CryptographicException("Input length is not a multiple of the block size.");
			if (encrypt || padding == PaddingMode.None || inputCount == 0)
			{
				ProcessBlocks(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				return inputCount;
			}

			// When decrypting with padding, the last block is held back until the final block
			// shows whether it carries the padding.
			var plain = new byte[inputCount];
			ProcessBlocks(inputBuffer, inputOffset, inputCount, plain, 0);
			int written = 0;
			if (heldBlock != null)
			{
				Buffer.BlockCopy(heldBlock, 0, outputBuffer, outputOffset, BlockSize);
				written = BlockSize;
			}
			Buffer.BlockCopy(plain, 0, outputBuffer, outputOffset + written, inputCount - BlockSize);
			written += inputCount - BlockSize;
			heldBlock = new byte[BlockSize];
			Buffer.BlockCopy(plain, inputCount - BlockSize, heldBlock, 0, BlockSize);
			return written;
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			try
			{
				return encrypt ? EncryptFinal(inputBuffer, inputOffset, inputCount) : DecryptFinal(inputBuffer, inputOffset, inputCount);
			}
			finally
			{
				Reset();
			}
		}

		private byte[] EncryptFinal(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			int padLength = BlockSize - inputCount % BlockSize;
			if (padding == PaddingMode.None || (padding == PaddingMode.Zeros && padLength == BlockSize))
				padLength = 0;
			if (padding == PaddingMode.None && inputCount % BlockSize != 0)
				throw new CryptographicException("Input length is not a multiple of the block size.");

			var data = new byte[inputCount + padLength];
			Buffer.BlockCopy(inputBuffer, inputOffset, data, 0, inputCount);
			if (padding == PaddingMode.PKCS7)
				for (int i = inputCount; i < data.Length; i++)
					data[i] = (byte)padLength;
			ProcessBlocks(data, 0, data.Length, data, 0);
			return data;
		}

		private byte[] DecryptFinal(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			if (inputCount % BlockSize != 0)
				throw new CryptographicException("Input length is not a multiple of the block size.");

			int held = heldBlock == null ? 0 : BlockSize;
			var data = new byte[held + inputCount];
			if (heldBlock != null)
				Buffer.BlockCopy(heldBlock, 0, data, 0, BlockSize);
			ProcessBlocks(inputBuffer, inputOffset, inputCount, data, held);
			if (padding != PaddingMode.PKCS7)
				return data;

			int padLength = data.Length == 0 ? 0 : data[data.Length - 1];
			if (padLength < 1 || padLength > BlockSize)
				throw new CryptographicException("Padding is invalid and cannot be removed.");
			for (int i = data.Length - padLength; i < data.Length; i++)
				if (data[i] != padLength)
					throw new CryptographicException("Padding is invalid and cannot be removed.");
			var result = new byte[data.Length - padLength];
			Buffer.BlockCopy(data, 0, result, 0, result.Length);
			return result;
		}

		public void Dispose()
		{
			Reset();
		}
	}
}
