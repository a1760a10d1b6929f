using System;
using System.Runtime.InteropServices;
using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// BCRYPT_PKCS1_PADDING_INFO in unmanaged memory: the hash algorithm of a PKCS #1 v1.5 signature.
	/// </summary>
	internal class abjsd : IDisposable
	{
		private IntPtr algorithmName;
		private IntPtr info;

		public abjsd(SignatureHashAlgorithm hashAlgorithm)
		{
			algorithmName = Marshal.StringToHGlobalUni(hashAlgorithm.ToString());
			info = Marshal.AllocHGlobal(IntPtr.Size);
			Marshal.WriteIntPtr(info, algorithmName);
		}

		/// <summary>
		/// Gets the pointer to the padding info.
		/// </summary>
		public IntPtr dasga()
		{
			return info;
		}

		public void Dispose()
		{
			Marshal.FreeHGlobal(info);
			Marshal.FreeHGlobal(algorithmName);
			info = IntPtr.Zero;
			algorithmName = IntPtr.Zero;
		}
	}
}
