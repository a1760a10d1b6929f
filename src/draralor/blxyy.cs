namespace draralor
{
	using System;

	/// <summary>
	/// An authenticated decryption transform: the tag (gkykt), additional data (xudlt) and nonce
	/// (zbxls) are set, hyoqa decrypts and checks the tag.
	/// </summary>
	internal interface blxyy : IDisposable
	{
		void gkykt(byte[] buffer, int offset, int count);

		void xudlt(byte[] buffer);

		void zbxls(byte[] rgbIV);

		int hyoqa(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
	}
}
