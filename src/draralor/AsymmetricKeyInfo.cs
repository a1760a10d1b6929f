/*
 * Holds an asymmetric key's algorithm id, curve name and optional key size, and reports whether a
 * curve was named without a usable size.
 */
using System;

namespace draralor {
    class AsymmetricKeyInfo
    {
        public AsymmetricKeyInfo()
        {
            this.Curve  = string.Empty;
            this.KeySizeInBits = null;
        }

        public Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId AlgorithmId { get; set; }

        public string Curve { get; set; }

        public int? KeySizeInBits { get; set; }

        public bool HasCurve
        {
            get { return !String.IsNullOrEmpty(this.Curve); }
        }

        public bool HasCurveWithoutKeySize()
        {
            if (String.IsNullOrEmpty(this.Curve))
            {
                return false;
            }

            // A null, zero or negative size counts as missing: Curve "x" with KeySizeInBits 0
            // gives true, while an empty Curve gives false whatever the size.
            return this.KeySizeInBits == null || (this.KeySizeInBits <= 0);
        }

        public override string ToString()
        {
            return licmh.cubxy("AlgorithmId: {0}, Curve: {1}, KeySizeInBits: {2}", new object[] { this.AlgorithmId, this.Curve, this.KeySizeInBits });
        }

    }
}
