using System;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// BCRYPT_OAEP_PADDING_INFO in unmanaged memory: the hash algorithm and label of RSA/OAEP encryption.
	/// </summary>
	internal class slksf : IDisposable
	{
		private IntPtr algorithmName;
		private IntPtr label;
		private readonly jnrsv.bgc info;

		public slksf(HashingAlgorithmId hashAlgorithm, byte[] label)
		{
			algorithmName = Marshal.StringToHGlobalUni(hashAlgorithm.ToString());
			int labelLength = label == null ? 0 : label.Length;
			if (labelLength != 0)
			{
				this.label = Marshal.AllocHGlobal(labelLength);
				Marshal.Copy(label, 0, this.label, labelLength);
			}
			info = new jnrsv.bgc(Marshal.AllocHGlobal(3 * IntPtr.Size));
			IntPtr pointer = info.DangerousGetHandle();
			Marshal.WriteIntPtr(pointer, algorithmName);
			Marshal.WriteIntPtr(pointer, IntPtr.Size, this.label);
			Marshal.WriteInt32(pointer, 2 * IntPtr.Size, labelLength);
		}

		/// <summary>
		/// The padding info, owned by this object.
		/// </summary>
		public static explicit operator jnrsv.bgc(slksf padding)
		{
			return padding.info;
		}

		public void Dispose()
		{
			info.Dispose();
			Marshal.FreeHGlobal(algorithmName);
			if (label != IntPtr.Zero)
				Marshal.FreeHGlobal(label);
			algorithmName = IntPtr.Zero;
			label = IntPtr.Zero;
		}
	}
}
