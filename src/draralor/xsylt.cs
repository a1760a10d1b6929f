using System;
using System.Runtime.InteropServices;

namespace draralor
{
	/// <summary>
	/// A part of a byte array pinned for a native call; <see cref="uvgbj"/> releases the pin.
	/// </summary>
	internal struct xsylt
	{
		private readonly byte[] array;
		private readonly int offset;
		private readonly int count;
		private GCHandle handle;

		public xsylt(byte[] array, int offset, int count)
		{
			this.array = array;
			this.offset = offset;
			this.count = count;
			handle = array == null ? default(GCHandle) : GCHandle.Alloc(array, GCHandleType.Pinned);
		}

		public xsylt(byte[] array, int offset)
			: this(array, offset, array == null ? 0 : array.Length - offset)
		{
		}

		public xsylt(byte[] array)
			: this(array, 0)
		{
		}

		/// <summary>
		/// The number of bytes.
		/// </summary>
		public int hcndh
		{
			get { return count; }
		}

		/// <summary>
		/// Gets the address of the first byte (zero for no array).
		/// </summary>
		public IntPtr eazgd()
		{
			return array == null ? IntPtr.Zero : Marshal.UnsafeAddrOfPinnedArrayElement(array, offset);
		}

		/// <summary>
		/// Releases the pin.
		/// </summary>
		public void uvgbj()
		{
			if (handle.IsAllocated)
				handle.Free();
		}
	}
}
