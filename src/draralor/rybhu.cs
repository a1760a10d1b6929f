namespace draralor
{
	/// <summary>
	/// ChaCha20-Poly1305 used to decrypt records (the transform of lmjgk).
	/// </summary>
	internal class rybhu : lmjgk
	{
		public rybhu(byte[] key)
			: base(key)
		{
		}
	}
}
