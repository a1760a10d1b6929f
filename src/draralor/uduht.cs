/*
 * Pools readers in an akpkj sized by hmtfy behind osncj: zgjxp takes a reader and points it at the
 * data, and disposing a PooledReader runs ofgor, then hands it back through hqfnt. The shared
 * uonkx is this pool only when mruul.xbeyx is set, otherwise krhvv.
 */
namespace draralor
{
    using System;

    /// <summary>
    /// Пул читателей BigEndianReader.
    /// </summary>
    internal class uduht : osncj, IDisposable
    {
        /// <summary>
        /// Максимально допустимый размер пула.
        /// </summary>
        public const int hmtfy = 100;

        private readonly mtwck<hywmj> readerPool;

        /// <summary>
        /// Chosen once at type initialization, so changing mruul.xbeyx afterwards does not switch
        /// the implementation.
        /// </summary>
        private static readonly osncj instance = mruul.xbeyx ? (osncj)new uduht() : new krhvv();

        public uduht()
        {
            // The factory captures this pool so each reader it creates can return itself on
            // Dispose.
            this.readerPool = new akpkj<hywmj>(hmtfy, () => new PooledReader(this));
        }

        /// <summary>
        /// Получает общий экземпляр пула.
        /// </summary>
        public static osncj uonkx => instance;

        /// <inheritdoc />
        public virtual void hqfnt(hywmj bigEndianReader)
        {
            if (bigEndianReader == null)
            {
                return;
            }

            this.readerPool.gnfdd(bigEndianReader);
        }

        /// <inheritdoc />
        public virtual hywmj zgjxp(dzieq<byte> data)
        {
            hywmj bigEndianReader = this.readerPool.aochv();
            bigEndianReader.zwqvq(data);
            return bigEndianReader;
        }

        /// <inheritdoc />
        public void Dispose() => this.readerPool?.Dispose();

        private class PooledReader : estfw
        {
            private readonly uduht pool;

            public PooledReader(uduht bigEndianReaderPool) : base(dzieq<byte>.pklaw)
            {
                this.pool = bigEndianReaderPool;
            }

            public override void Dispose()
            {
                this.ofgor();
                this.pool.hqfnt(this);
            }
        }
    }
}
