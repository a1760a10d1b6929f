using System;
using System.Runtime.InteropServices;
using Rebex.Security.Certificates;

namespace draralor
{
	/// <summary>
	/// BCRYPT_PSS_PADDING_INFO in unmanaged memory: the hash algorithm and salt length of a PSS signature.
	/// </summary>
	internal class ktzch : IDisposable
	{
		private IntPtr algorithmName;
		private IntPtr info;

		public ktzch(SignatureHashAlgorithm hashAlgorithm, int saltLength)
		{
			algorithmName = Marshal.StringToHGlobalUni(hashAlgorithm.ToString());
			info = Marshal.AllocHGlobal(2 * IntPtr.Size);
			Marshal.WriteIntPtr(info, algorithmName);
			Marshal.WriteInt32(info, IntPtr.Size, saltLength);
		}

		/// <summary>
		/// Gets the pointer to the padding info.
		/// </summary>
		public IntPtr tbwpa()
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
