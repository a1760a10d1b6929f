/*
 * Non-pooling osncj: zgjxp wraps each buffer in a new estfw, while hqfnt and Dispose do nothing,
 * so released readers are simply dropped.
 */
namespace draralor
{
    using System;

    /// <summary>
    /// Реализация без пулирования.
    /// </summary>
    internal class krhvv : osncj, IDisposable
    {
        /// <inheritdoc />
        public void hqfnt(hywmj bigEndianReader)
        {
        }

        /// <inheritdoc />
        public hywmj zgjxp(dzieq<byte> data)
        {
            return new estfw(data);
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
