/*
 * Describes an asymmetric key choice as an algorithm id plus either a key size or an elliptic
 * curve. The constructor used decides which of the two is set, and the two flags record that
 * choice so readers know whether tfbku or nhdnn holds the meaningful value.
 */
using Rebex.Security.Cryptography;

namespace draralor
{
    internal class osunz
    {
        private bool isEllipticCurve;

        private AsymmetricKeyAlgorithmId algorithmId;

        private eywle ellipticCurveValue;

        private dhmjx keySizeValue;

        private bool hasKeySize;

        /// <summary>
        /// Key-size form: ojpdv is true, lkdar is false and nhdnn stays at its default.
        /// </summary>
        public osunz(
            AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, dhmjx keySize)
        {
            fgnxt = asymmetricKeyAlgorithmId;
            tfbku = keySize;
            ojpdv = true;
            lkdar = false;
        }

        /// <summary>
        /// Curve form: lkdar is true, ojpdv is false and tfbku stays at its default.
        /// </summary>
        public osunz(
            AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, eywle ellipticCurve)
        {
            fgnxt = asymmetricKeyAlgorithmId;
            nhdnn = ellipticCurve;
            lkdar = true;
            ojpdv = false;
        }

        public bool lkdar
        {
            get => isEllipticCurve;
            private set => isEllipticCurve = value;
        }

        public AsymmetricKeyAlgorithmId fgnxt
        {
            get => algorithmId;
            private set => algorithmId = value;
        }

        public eywle nhdnn
        {
            get => ellipticCurveValue;
            private set => ellipticCurveValue = value;
        }

        public dhmjx tfbku
        {
            get => keySizeValue;
            private set => keySizeValue = value;
        }

        public bool ojpdv
        {
            get => hasKeySize;
            private set => hasKeySize = value;
        }
    }
}
