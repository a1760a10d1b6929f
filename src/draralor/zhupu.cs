using System.Runtime.InteropServices;

namespace draralor
{
	/// <summary>
	/// CryptoAPI key blob structures.
	/// </summary>
	internal static class zhupu
	{
		/// <summary>
		/// PUBLICKEYBLOB header of an RSA key: BLOBHEADER followed by RSAPUBKEY.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct bgk
		{
			public byte bType;
			public byte bVersion;
			public short reserved;
			public int aiKeyAlg;
			public int magic;
			public int bitlen;
			public int pubexp;
		}
	}
}
