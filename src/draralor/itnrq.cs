namespace draralor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Контейнер методов-механизмов управления буферами.
    /// </summary>
    internal static class itnrq
    {
        /// <summary>
        /// Освобождает внутренние массивы.
        /// </summary>
        /// <param name="bufferSequence">Освобождаемая последовательность массивов.</param>
        public static void kbqgk(this dzieq<byte> bufferSequence)
        {
            // Nothing is returned to the shared pool unless the buffer-release switch is on;
            // otherwise arrays are left to the garbage collector.
            if (mruul.gheyp)
            {
                // Sequences flagged hgfpu are skipped entirely, so their arrays never reach the
                // pool.
                if (!bufferSequence.hgfpu)
                {
                    if (bufferSequence.eyars)
                    {
                        // Массив, на который ссылаемся, есть, это единственный.
                        if (mruul.vmqex)
                        {
                            // Only the first pgxxk bytes are cleared before the array is returned,
                            // so pooled arrays do not carry that earlier content to the next user.
                            System.Array.Clear(bufferSequence.uwori, 0, bufferSequence.pgxxk);
                            asurg<byte>.otxvx.vurjf(bufferSequence.uwori);
                        }
                        else
                        {
                            asurg<byte>.otxvx.vurjf(bufferSequence.uwori);
                        }
                    }

                    else
                    {
                        // Выбираем уникальные массивы, освобождаем.
                        ssrqg.jfciu(bufferSequence.eevpt.SelectMany(chunkArrays).Distinct(), asurg<byte>.otxvx.vurjf);
                    }
                }
            }
        }

        /// <summary>
        /// Built once and cached so the recursive selector is not rebuilt for every release.
        /// </summary>
        private static readonly Func<dzieq<byte>, IEnumerable<byte[]>> chunkArrays = CreateChunkArraysSelector();

        private static Func<dzieq<byte>, IEnumerable<byte[]>> CreateChunkArraysSelector()
        {
            // Assigned null first so the lambda can refer to itself and recurse into nested chunks
            // to any depth.
            Func<dzieq<byte>, IEnumerable<byte[]>> selector = null;
            selector = chunk =>
                chunk.eyars ? cuqcl.qynjv(chunk.uwori) : chunk.eevpt.SelectMany(selector);
            return selector;
        }

        public static void adgfs(this IEnumerable<dzieq<byte>> bufferSequences)
        {
            if (!mruul.gheyp)
            {
                return;
            }

            // Single-array sequences and chunked ones are merged before Distinct, so an array
            // referenced from both kinds is still returned once.
            ssrqg.jfciu(bufferSequences.Where(x => !x.hgfpu && !x.tlnye).Select(x => x.uwori).Concat(bufferSequences.Where(x => x.tlnye).SelectMany(x => chunkArrays(x))).Distinct(), asurg<byte>.otxvx.vurjf);
        }

        /// <summary>
        /// Возвращает последовательность массивов для обработки.
        /// </summary>
        /// <param name="bufferSequence">Последовательность массивов.</param>
        /// <returns>Коллекция после выборки для освобождения/повторного использования.</returns>
        public static IEnumerable<byte[]> zcdjv(this dzieq<byte> bufferSequence)
        {
            // Matches kbqgk: sequences flagged hgfpu contribute no arrays.
            if (bufferSequence.hgfpu)
            {
                return Enumerable.Empty<byte[]>();
            }

            if (bufferSequence.eyars)
            {
                // Массив, на который ссылаемся, есть, это единственный.
                return new[] { bufferSequence.uwori };
            }

            // Предварительно выбираем массивы для дальнейшего освобождения/повторного использования.
            // Таким образом повторяющиеся обрабатываются один раз.
            return bufferSequence.eevpt.SelectMany(chunkArrays).Distinct();
        }
    }
}
