namespace draralor
{
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// ChaCha20-Poly1305 (RFC 8439) as an authenticated encryption and decryption transform, over
	/// .NET's ChaCha20Poly1305; ajcbg builds AES-GCM the same way.
	/// </summary>
	internal class lmjgk : ioimn, blxyy
	{
		private const int TagSize = 16;
		private readonly Func<byte[], byte[], byte[], byte[], byte[], bool> encrypt;
		private readonly Func<byte[], byte[], byte[], byte[], byte[], bool> decrypt;
		private readonly IDisposable cipher;
		private byte[] additionalData = new byte[0];
		private byte[] nonce;
		private byte[] tag = new byte[TagSize];

		public lmjgk(byte[] key)
			: this(new ChaCha20Poly1305(key))
		{
		}

		private lmjgk(ChaCha20Poly1305 chacha)
			: this(chacha, (n, p, c, t, a) => { chacha.Encrypt(n, p, c, t, a); return true; }, (n, c, t, p, a) => { chacha.Decrypt(n, c, t, p, a); return true; })
		{
		}

		protected lmjgk(IDisposable cipher, Func<byte[], byte[], byte[], byte[], byte[], bool> encrypt, Func<byte[], byte[], byte[], byte[], byte[], bool> decrypt)
		{
			this.cipher = cipher;
			this.encrypt = encrypt;
			this.decrypt = decrypt;
		}

		public void gkykt(byte[] buffer, int offset, int count)
		{
			if (count != TagSize)
			{
				throw new ArgumentException("Unexpected tag size.", "buffer");
			}
			tag = new byte[TagSize];
			Array.Copy(buffer, offset, tag, 0, count);
		}

		public void xudlt(byte[] buffer)
		{
			additionalData = buffer ?? new byte[0];
		}

		public void zbxls(byte[] rgbIV)
		{
			if (rgbIV == null)
			{
				throw new ArgumentNullException("rgbIV");
			}
			nonce = (byte[])rgbIV.Clone();
		}

		/// <summary>
		/// Encrypts (ioimn) or decrypts and checks the tag (blxyy), depending on the interface it
		/// is called through.
		/// </summary>
		int ioimn.hyoqa(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			byte[] plain = new byte[inputCount];
			Array.Copy(inputBuffer, inputOffset, plain, 0, inputCount);
			byte[] cipherText = new byte[inputCount];
			tag = new byte[TagSize];
			encrypt(nonce, plain, cipherText, tag, additionalData);
			Array.Copy(cipherText, 0, outputBuffer, outputOffset, inputCount);
			return inputCount;
		}

		int blxyy.hyoqa(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			byte[] cipherText = new byte[inputCount];
			Array.Copy(inputBuffer, inputOffset, cipherText, 0, inputCount);
			byte[] plain = new byte[inputCount];
			decrypt(nonce, cipherText, tag, plain, additionalData);
			Array.Copy(plain, 0, outputBuffer, outputOffset, inputCount);
			return inputCount;
		}

		public int InputBlockSize { get { return 16; } }

		public int braut(byte[] buffer, int offset)
		{
			Array.Copy(tag, 0, buffer, offset, TagSize);
			return TagSize;
		}

		public void Dispose()
		{
			cipher.Dispose();
		}
	}
}
