/*
 * Derives keys in the HKDF extract-then-expand pattern through a caller-supplied HMAC delegate.
 * sekel turns a salt and input key material into a pseudo-random key, and yoort stretches such a
 * key plus an info value into requiredOutputLength bytes. The two methods share no state. yoort
 * rejects a key shorter than hashSize, so it needs the hash size that matches the key it is given.
 */
namespace draralor
{
    using System;
    using Rebex.Utils;

    internal static class aqpix
    {
        public static mstdn sekel(dzieq<byte> salt, ciqvx inputKeyMaterial, int hashSizeInBytes, Func<dzieq<byte>, dzieq<byte>, dzieq<byte>> hmacFunction)
        {
            if (hashSizeInBytes <= 0)
            {
                throw new ArgumentOutOfRangeException("hashSizeInBytes");
            }

            if (inputKeyMaterial.zjirj.hgfpu)
            {
                throw new ArgumentException("ikm");
            }

            if (hmacFunction == null)
            {
                throw new ArgumentNullException("hMacFunc");
            }

            // When salt.hgfpu is set, a new byte array of hashSizeInBytes bytes becomes the HMAC
            // key in its place. This way the extract step always has a key of hash length.
            var key = (salt.hgfpu ? (dzieq<byte>)new byte[hashSizeInBytes] : salt);
            var pseudoRandomKey = hmacFunction(key, inputKeyMaterial);
            return new mstdn(pseudoRandomKey);
        }

        public static unkdp yoort(mstdn pseudoRandomKey, dzieq<byte> info, int hashSize, int requiredOutputLength, Func<dzieq<byte>, dzieq<byte>, dzieq<byte>> hmacFunction)
        {
            dzieq<byte> keyBytes = pseudoRandomKey.nhlds;
            if (keyBytes.hgfpu)
            {
                throw new ArgumentException("key");
            }

            if (requiredOutputLength <= 0)
            {
                throw new ArgumentOutOfRangeException("requiredOutputLength");
            }

            if (hmacFunction == null)
            {
                throw new ArgumentNullException("hMacFunc");
            }

            if (hashSize <= 0)
            {
                throw new ArgumentOutOfRangeException("hashSize");
            }

            dzieq<byte> keyBytesForLength = pseudoRandomKey.nhlds;
            if (keyBytesForLength.pgxxk < hashSize)
            {
                throw new ArgumentException("key");
            }

            var infoBytes = (info.hgfpu ? (dzieq<byte>)axsgw.cmxro : info);
            dzieq<byte> output = supcr.yhtgy(new byte[requiredOutputLength]);
            // The chain starts from an empty previous block, so the first round hashes only info
            // and the counter.
            dzieq<byte> previousBlock = supcr.yhtgy(new byte[0]);

            // Each round runs the HMAC over previous block, then info, then counter i. Example:
            // with hashSize 32 and requiredOutputLength 70, the rounds yield 32, 32 and 6 bytes,
            // and remaining goes 70, 38, 6, 0.
            for (int i = 1, remaining = requiredOutputLength; remaining > 0; ++i)
            {
                dzieq<byte> block = supcr.yhtgy(new byte[previousBlock.pgxxk + info.pgxxk + 1]);
                previousBlock.nfxdp(block);

                var infoSlot = block.dxmwr(previousBlock.pgxxk);
                infoBytes.nfxdp(infoSlot);

                // The counter goes into the last byte as (byte)i, so only its low eight bits are
                // kept.
                block[block.pgxxk - 1] = (byte)i;
                previousBlock = hmacFunction(pseudoRandomKey.nhlds, block);
                // length falls below hashSize only in the final round, so a shortened block is
                // never chained into a further round.
                int length = Math.Min(remaining, hashSize);
                previousBlock = previousBlock.vwwze(0, length);
                previousBlock.nfxdp(output);
                output = output.dxmwr(length);
                remaining -= previousBlock.pgxxk;
            }

            return new unkdp(supcr.yhtgy(output.uwori));
        }
    }
}
