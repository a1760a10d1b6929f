/*
 * Static helpers for BCrypt handles that cover byte and bit conversion, chaining-mode names, a
 * hash-size lookup and property reads. Property reads either decode four bytes as an int or
 * marshal an unmanaged buffer into a struct, and every read passes its status through jnrsv.usxkn.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
namespace draralor
{
    [SecuritySafeCritical]
    internal static class skbaf
    {
        public const int kashq = 5 * 4;
        public const int wfedk = 8 * 4;
        public const int abhak = 8 * 8;

        /// <summary>
        /// UTF-16 bytes of the GCM mode name; GCM is not in chainingModes, which maps only CBC and
        /// ECB.
        /// </summary>
        public static readonly byte[] gfcoo = System.Text.Encoding.Unicode.GetBytes("ChainingModeGCM");

        private static readonly Dictionary<CipherMode, string> chainingModes = new Dictionary<CipherMode, string>()
        {
            { CipherMode.CBC, "ChainingModeCBC" },
            { CipherMode.ECB, "ChainingModeECB" }
        };

        public static jnrsv.bgc bqnmn = new jnrsv.bgc(IntPtr.Zero);

        public static int sinra(int bytes)
        {
            return bytes * 8;
        }

        public static string dllps(CipherMode mode)
        {
            // Any mode other than CBC or ECB makes the dictionary indexer throw
            // KeyNotFoundException.
            return chainingModes[mode];
        }

        public static int sltin(string property, System.Runtime.InteropServices.SafeHandle objHandle)
        {
            if (objHandle == null)
            {
                throw new ArgumentNullException("objHandle");
            }

            // The property is read into exactly 4 bytes and decoded by BitConverter in machine
            // byte order; the returned cb is not compared with the buffer length.
            byte[] buffer = new byte[4];
            int cb = 0;
            uint num = jnrsv.BCryptGetProperty(objHandle, property, buffer, buffer.Length, ref cb, 0);
            jnrsv.usxkn(num);
            int num2 = System.BitConverter.ToInt32(buffer, 0);
            return num2;
        }

        public static jnrsv.bft nvdbp(jxslv algHandle)
        {
            return GetStructProperty<jnrsv.bft>("AuthTagLength", algHandle);
        }

        public static KeySizes[] fihvj(jxslv algHandle)
        {
            jnrsv.bfu bfu = GetStructProperty<jnrsv.bfu>(jnrsv.iolap, algHandle);
            return new KeySizes[]{
                jhfhm(bfu),
            };
        }

        public static KeySizes jhfhm(jnrsv.bfu lengths)
        {
            // KeySizes takes minimum, maximum and step, so chzhp, xawiw and klhix fill those roles
            // in that order.
            return new KeySizes(lengths.chzhp, lengths.xawiw, lengths.klhix);
        }

        public static jnrsv.bfl hrjli(int hashSize)
        {
            // Only 20, 32 and 64 are accepted; any other size, such as 48, throws.
            switch (hashSize)
            {
                case kashq:
                    return jnrsv.bfl.djkff;

                case wfedk:
                    return jnrsv.bfl.gyhni;

                case abhak:
                    return jnrsv.bfl.oqsii;

                default:
                    throw new ArgumentOutOfRangeException("hashSize");
            }
        }

        public static int chqan(int bits)
        {
            // Integer division truncates, so 12 bits gives 1 byte.
            return bits / 8;
        }

        public static bool aisgh(int value, int offset, int blockSize)
        {
            return xxfsu.apkgc(value, offset, blockSize);
        }

        public static Tuple<jnrsv.bgc, int> qhqsu(jxslv algHandle)
        {
            // Returns null when neither flag is set, so callers get no buffer and must handle a
            // null tuple.
            if (!vcxwq.qnkoy && !vcxwq.hfvru)
            {
                return null;
            }

            int cbBuffer = sltin(jnrsv.oihzu, algHandle);
            // The buffer size comes from the oihzu property and is returned alongside the handle;
            // the allocation passes to the caller through the bgc wrapper.
            var memHandle = Marshal.AllocHGlobal(cbBuffer);

            return Tuple.Create(new jnrsv.bgc(memHandle), cbBuffer);
        }

        private static TR GetStructProperty<TR>(string property, System.Runtime.InteropServices.SafeHandle algHandle)
        {
            if (algHandle == null)
            {
                throw new ArgumentNullException("algHandle");
            }

            if (algHandle.IsInvalid)
            {
                throw new ArgumentException("algHandle");
            }

            Type typeFromHandle = typeof(TR);
            int num = Marshal.SizeOf(typeFromHandle);

            // The unmanaged buffer is exactly the marshalled size of TR and is released by the
            // using block. PtrToStructure copies the data into a managed value before that
            // release.
            using (var safeHGlobalHandle = new jnrsv.bgc(Marshal.AllocHGlobal(num)))
            {
                int cb = 0;
                uint num2 = jnrsv.BCryptGetProperty(algHandle, property, safeHGlobalHandle.DangerousGetHandle(), num, ref cb, 0);
                jnrsv.usxkn(num2);
                TR tr = (TR)Marshal.PtrToStructure(safeHGlobalHandle.DangerousGetHandle(), typeFromHandle);
                return tr;
            }
        }
    }
}
