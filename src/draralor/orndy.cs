/*
 * Supplies random data from CryptoHelper.GetRandomBytes. lzqpi returns the requested number of
 * bytes, lltcj reads four of them as a uint through BitConverter, and pzsfj reduces that value
 * modulo maxValue. Disposing only sets a flag; after that, lzqpi, and through it the other two,
 * hit the nheuq check.
 */
using System;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal class orndy : oofrq, IDisposable
    {
        private bool disposed;

        public dzieq<byte> lzqpi(int numberOfBytes)
        {
            nheuq();
            if (numberOfBytes <= 0)
            {
                throw new ArgumentOutOfRangeException("numberOfBytes");
            }
            return (dzieq<byte>)CryptoHelper.GetRandomBytes(numberOfBytes);
        }

        public uint lltcj()
        {
            return BitConverter.ToUInt32(lzqpi(4).dxivr(), 0);
        }

        public uint pzsfj(uint maxValue)
        {
            // A maxValue of 0 throws DivideByZeroException.
            return lltcj() % maxValue;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            tyfxm(true);
            disposed = true;
        }

        protected void tyfxm(bool disposing)
        {
        }

        protected virtual void nheuq()
        {
            if (disposed)
            {
                ywjvt.uycel(GetType());
            }
        }
    }
}
