/*
 * Reads the target of a symbolic link through the C library's readlink, which the managed
 * framework lacks. Path and buffer are pinned so their addresses stay fixed during the native
 * call, and both handles are freed in the finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace draralor
{
	static class UnixNative
	{
        #region readlink methods

        /// <summary>
        /// The readlink() method is not available in the standard CLR framework.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr readlink(IntPtr path, IntPtr buf, IntPtr bufsize);

        public static string ReadLink(string filename)
        {
            const int length = 32 * 1024;

            var buffer = new byte[length];
            var bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);

            // The trailing '\0' gives readlink the C string terminator it expects.
            var path = Rebex.EncodingTools.UTF8.GetBytes(filename + '\0');
            var pathHandle = GCHandle.Alloc(path, GCHandleType.Pinned);

            try
            {
                var result = readlink(pathHandle.AddrOfPinnedObject(), bufferHandle.AddrOfPinnedObject(), new IntPtr(length));

                // readlink returns a byte count and adds no terminator, so only count bytes are
                // decoded; a negative result means failure, reported with the error code captured
                // through SetLastError.
                int count = result.ToInt32();
                if (count < 0 || count > length)
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    throw new System.IO.IOException("Unable to determine symlink path (error code " + errorCode + ").");
                }

                return Rebex.EncodingTools.UTF8.GetString(buffer, 0, count);
            }
            finally
            {
                bufferHandle.Free();
                pathHandle.Free();
            }
        }
        #endregion readlink methods

    }
}
