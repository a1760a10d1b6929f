using System;
using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Random bytes for padding, cookies and IVs.
	/// </summary>
	internal static class gksxd
	{
		/// <summary>
		/// Fills <paramref name="count"/> bytes of the buffer at <paramref name="offset"/> with random bytes.
		/// </summary>
		public static void pxdob(byte[] buffer, int offset, int count)
		{
			RandomNumberGenerator.Fill(new Span<byte>(buffer, offset, count));
		}
	}
}
