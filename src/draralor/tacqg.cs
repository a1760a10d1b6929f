/*
 * Expands KeySizes ranges into the individual sizes they allow, and flattens a collection of
 * ranges into one sequence.
 */
namespace draralor
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;

    internal static class tacqg
    {
        public static IEnumerable<int> nendo(this KeySizes keySizes)
        {
            // Because this is an iterator, the null check runs on first enumeration rather than at
            // the call, whereas ezghs checks its argument eagerly.
            if (keySizes == null)
            {
                throw new System.ArgumentNullException(nameof(keySizes));
            }

            // From 128 to 256 with step 64 this yields 128, 192 and 256. A step of zero yields
            // MinSize once instead of looping forever, and a MinSize above MaxSize yields nothing.
            for (var size = keySizes.MinSize; size <= keySizes.MaxSize; size += keySizes.SkipSize)
            {
                yield return size;

                if (keySizes.SkipSize == 0)
                {
                    yield break;
                }
            }
        }

        public static IEnumerable<int> ezghs(this IEnumerable<KeySizes> keySizesCollection)
        {
            if (keySizesCollection == null)
            {
                throw new System.ArgumentNullException(nameof(keySizesCollection));
            }

            return keySizesCollection.SelectMany(nendo);
        }
    }
}
