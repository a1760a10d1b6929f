namespace draralor
{
	using System;

	/// <summary>
	/// A decryptor of the records the client sends; meyzs-like, vunjg gives it the client IV.
	/// </summary>
	internal interface aauhy : glagu, IHandshake, IDisposable
	{
		void vunjg(tcied parameters);
	}
}
