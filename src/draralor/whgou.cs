/*
 * Pairs signature bytes with their signature algorithm. The constructor rejects the default allxv
 * value but stores the bytes unchecked, and both are set only there.
 */
using System;
using Rebex.Utils;

namespace draralor
{
    internal class whgou
    {
        [ReadOnlyField]
        private dzieq<byte> signatureValue;

        public dzieq<byte> vrkng => signatureValue;

        public allxv dcske { get; private set; }

        public whgou(dzieq<byte> signature, allxv signatureAlgorithm)
        {
            if (signatureAlgorithm == default(allxv))
            {
                throw new ArgumentException("signatureAlgorithm");
            }
            dcske = signatureAlgorithm;
            signatureValue = signature;
        }
    }
}
