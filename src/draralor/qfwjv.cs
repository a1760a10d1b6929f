using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace draralor
{
	/// <summary>
	/// Key derivation parameters (<see cref="jinkr"/>) copied to unmanaged memory as a BCryptBufferDesc; the memory is freed on dispose.
	/// </summary>
	internal class qfwjv : IDisposable
	{
		private readonly List<IntPtr> memory = new List<IntPtr>();
		private jnrsv.BCryptBufferDesc descriptor;

		/// <summary>
		/// An empty parameter list.
		/// </summary>
		public static readonly jnrsv.BCryptBufferDesc uchpj = new jnrsv.BCryptBufferDesc();

		public qfwjv(List<jinkr> parameters)
		{
			int size = Marshal.SizeOf(typeof(jnrsv.BCryptBuffer));
			IntPtr buffers = Allocate(size * parameters.Count);
			for (int i = 0; i < parameters.Count; i++)
			{
				byte[] data = parameters[i].Data;
				IntPtr value = Allocate(data.Length);
				Marshal.Copy(data, 0, value, data.Length);
				var buffer = new jnrsv.BCryptBuffer { cbBuffer = data.Length, BufferType = (int)parameters[i].Type, pvBuffer = value };
				Marshal.StructureToPtr(buffer, buffers + i * size, false);
			}
			descriptor = new jnrsv.BCryptBufferDesc { ulVersion = 0, cBuffers = parameters.Count, pBuffers = buffers };
		}

		/// <summary>
		/// Gets the BCryptBufferDesc.
		/// </summary>
		public jnrsv.BCryptBufferDesc uneot()
		{
			return descriptor;
		}

		private IntPtr Allocate(int size)
		{
			IntPtr pointer = Marshal.AllocHGlobal(Math.Max(size, 1));
			memory.Add(pointer);
			return pointer;
		}

		public void Dispose()
		{
			foreach (IntPtr pointer in memory)
				Marshal.FreeHGlobal(pointer);
			memory.Clear();
		}
	}
}
