/*
 * Computes a keyed hash over a transcript hash in two steps. First, keyDerivation.ljyzx derives a
 * key from baseKey using the axsgw.cmxro label and a length from npjjf.zlbsm for the chosen hash
 * algorithm. Then an HMAC of the same algorithm, keyed with that derived key, hashes the
 * transcript bytes.
 */
using Rebex.Security.Cryptography;

namespace draralor
{
    internal static class pikkd
    {
        public static dzieq<byte> wrevg(dcdxd hashingAlgorithmFactory, sqfbp keyDerivation, vidak baseKey, kgypu transcriptHash, HashingAlgorithmId hashingAlgorithmId)
        {
            HashingAlgorithm derivationHash = hashingAlgorithmFactory.mkcwq(hashingAlgorithmId);
            // Two separate hashing instances are used, one handed to the derivation and one for
            // the HMAC. Each is disposed in its own finally block, even when derivation or hashing
            // throws.
            try
            {
                vidak finishedKey = keyDerivation.ljyzx(new utumy(baseKey, lrotn.iasdz, new nkjey((dzieq<byte>)axsgw.cmxro), (int)npjjf.zlbsm(hashingAlgorithmId), derivationHash));
                HashingAlgorithm hmac = hashingAlgorithmFactory.mkcwq(hashingAlgorithmId);
                try
                {
                    hmac.KeyMode = HashingAlgorithmKeyMode.HMAC;
                    hmac.SetKey(finishedKey.aeiyr.dxivr());
                    dzieq<byte> transcript = transcriptHash.qnuwc;
                    byte[] result = hmac.ComputeHash(transcript.dxivr());
                    return (dzieq<byte>)result;
                }
                finally
                {
                    if (hmac != null)
                    {
                        ((System.IDisposable)hmac).Dispose();
                    }
                }
            }
            finally
            {
                if (derivationHash != null)
                {
                    ((System.IDisposable)derivationHash).Dispose();
                }
            }
        }
    }
}
