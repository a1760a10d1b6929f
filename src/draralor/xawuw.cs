namespace draralor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Контейнер методов-механизмов расширения для BigEndianReader.
    /// </summary>
    internal static class xawuw
    {
        /// <summary>
        /// Читает значение <see cref="plwlb" />.
        /// </summary>
        /// <param name="reader">Читатель.</param>
        /// <returns>Значение <see cref="plwlb" />.</returns>
        public static plwlb tiedb(this hywmj reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            byte byte1 = reader.kpspf();
            byte byte2 = reader.kpspf();
            byte byte3 = reader.kpspf();

            // The bytes are passed to plwlb in reverse read order: reading 0x01, 0x02, 0x03 gives
            // plwlb(0x03, 0x02, 0x01).
            return new plwlb(byte3, byte2, byte1);
        }

        /// <summary>
        /// Возвращает последовательность байт размера <paramref name="length" />.
        /// </summary>
        /// <param name="reader">Читатель.</param>
        /// <param name="length">Длина последовательности.</param>
        /// <returns>Последовательность байт.</returns>
        public static dzieq<byte> bbbym(this hywmj reader, int length)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // A zero length returns the shared empty sequence and reads nothing.
            return length == 0 ? axsgw.cmxro : reader.apvlw(length);
        }

        /// <summary>
        /// Читает массив элементов.
        /// </summary>
        /// <typeparam name="TItem">Тип элемента.</typeparam>
        /// <param name="reader">Читатель.</param>
        /// <param name="reading">Реализация чтения единичного значения.</param>
        /// <param name="numberOfElements">Количество элементов последовательности.</param>
        /// <returns>Массив прочитанных элементов.</returns>
        public static TItem[] yyunw<TItem>(this hywmj reader, Func<hywmj, TItem> reading, int numberOfElements)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (numberOfElements < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfElements));
            }

            // A zero count gives an empty array, and reading is never called.
            TItem[] array = new TItem[numberOfElements];

            for (int i = 0; i < numberOfElements; i++)
            {
                array[i] = reading(reader);
            }

            return array;
        }

        /// <summary>
        /// Возвращает признак завершения доступа к запрошенным данным.
        /// </summary>
        /// <param name="reader">Читатель.</param>
        /// <returns>Истина, если остаток равен 0.</returns>
        public static bool lbnql(this hywmj reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // True only when the read position wkqoh has reached ztfdt, meaning no bytes remain.
            return reader.wkqoh == reader.ztfdt;
        }

        /// <summary>
        /// Возвращает строку длины <paramref name="length" />.
        /// </summary>
        /// <param name="reader">Читатель.</param>
        /// <param name="length">Длина строки.</param>
        /// <returns>Строка длины <paramref name="length" />.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Некорректная длина строки.</exception>
        /// <exception cref="isyvx">Недостаточно данных.</exception>
        /// <remarks>Остаток минус длина строки не может быть отрицательным.</remarks>
        public static string bztbc(this hywmj reader, int length)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            // Checked up front so a short input throws isyvx instead of decoding past the end of
            // the data.
            if ((reader.ztfdt - reader.wkqoh) < length)
            {
                throw new isyvx("Not enough data available.");
            }

            dzieq<byte> encodedString = reader.rlhtf();
            // The string is decoded straight from the underlying array, so the sequence is first
            // made into one contiguous array with a known offset ymzvh.
            dzieq<byte> unambiguousString = encodedString.zrlxb();

            // The start is the array offset plus the read position; for example, offset 10 and
            // position 4 decode from index 14.
            string decodedString = Rebex.EncodingTools.ASCII.GetString(unambiguousString.uwori, unambiguousString.ymzvh + reader.wkqoh, length);
            // The position moves forward only after decoding succeeds, so a failed decode leaves
            // the reader where it was.
            reader.ibfhi(length);
            return decodedString;
        }

        /// <summary>
        /// Возвращает последовательность байт, которая все ещё доступна для чтения.
        /// </summary>
        /// <param name="reader">Читатель.</param>
        /// <returns>Последовательность байт.</returns>
        public static dzieq<byte> gnjnm(this hywmj reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            dzieq<byte> readableBytes = reader.rlhtf();

            // С позиции чтения.
            return readableBytes.dxmwr(reader.wkqoh);
        }

        /// <summary>
        /// Возвращает последовательность элементов.
        /// </summary>
        /// <typeparam name="TItem">Тип элемента.</typeparam>
        /// <param name="reader">Читатель.</param>
        /// <param name="reading">Реализация чтения единичного значения.</param>
        /// <param name="dataLength">Общая длина (размер) всех элементов.</param>
        /// <returns>Последовательность элементов.</returns>
        /// <exception cref="iqeyd">Невалидная длина <paramref name="dataLength" />.</exception>
        public static dzieq<TItem> xrbcd<TItem>(this hywmj reader, Func<hywmj, TItem> reading, int dataLength)
        {
            int bytesRead = 0;
            List<TItem> items = new List<TItem>();

            // Element sizes are not known in advance, so each one is measured by how far wkqoh
            // moves while it is read.
            while (bytesRead < dataLength)
            {
                int totalLength = reader.wkqoh;
                items.Add(reading(reader)); // Прочитаем один элемент.
                int length = reader.wkqoh - totalLength;
                bytesRead += length;
            }

            // If the last element runs past dataLength, for example two 3-byte elements against a
            // length of 5, the data is rejected. A dataLength of 0 or less returns an empty array.
            if (bytesRead > dataLength)
            {
                throw new iqeyd("Invalid raw (byte[]) data for extension.");
            }

            return items.ToArray();
        }
    }
}
