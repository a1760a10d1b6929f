namespace draralor
{
	using System;

	/// <summary>
	/// An authenticated encryption transform: additional data (xudlt) and nonce (zbxls) are set,
	/// hyoqa encrypts, braut writes the tag.
	/// </summary>
	internal interface ioimn : IDisposable
	{
		void xudlt(byte[] buffer);

		void zbxls(byte[] rgbIV);

		int hyoqa(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);

		int braut(byte[] buffer, int offset);

		int InputBlockSize { get; }
	}
}
