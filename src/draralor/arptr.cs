namespace draralor
{
	/// <summary>
	/// Byte operations on views.
	/// </summary>
	internal static class arptr
	{
		/// <summary>
		/// Writes left XOR right into target, byte by byte over target's length; the target may
		/// be one of the two inputs.
		/// </summary>
		public static void msmsy(dzieq<byte> left, dzieq<byte> right, dzieq<byte> target)
		{
			for (int i = 0; i < target.pgxxk; i++)
			{
				target[i] = (byte)(left[i] ^ right[i]);
			}
		}
	}
}
