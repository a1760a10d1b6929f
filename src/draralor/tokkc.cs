/*
 * Pairs a vidak secret with its hash size in bytes, and the constructor requires the secret's
 * aeiyr bytes to be exactly that long. Only the constructor sets isValid, so default(tokkc) is
 * invalid and nkggl then calls ywjvt.yavjm<tokkc>(). Both implicit conversions, to vidak and to
 * dzieq<byte>, run nkggl first. The struct has the same layout as vjoam and differs only in names
 * and in its ToString label.
 */
namespace draralor
{
    using System;
    using Rebex.Utils;

    internal struct tokkc : IEquatable<tokkc>
    {
        [ReadOnlyField]
        private vidak secretValue;

        [ReadOnlyField]
        private ykcia hashSize;
        
        [ReadOnlyField]
        private bool isValid;

        public bool falsf
        {
            get
            {
                return isValid;
            }
        }

        public tokkc(vidak secret, ykcia hashSizeInBytes)
        {
            // aculq and wxgvn check the inputs before they are stored. Example: with
            // hashSizeInBytes 48, secret.aeiyr.pgxxk must be 48, and any other length throws
            // ArgumentException("secret").
            secret.aculq();
            hashSizeInBytes.wxgvn();
            secretValue = secret;
            hashSize = hashSizeInBytes;
            if (secret.aeiyr.pgxxk != (int)hashSizeInBytes)
            {
                throw new ArgumentException("secret");
            }

            isValid = true;
        }

        public void nkggl()
        {
            if (!falsf)
            {
                ywjvt.yavjm<tokkc>();
            }
        }

        public dzieq<byte> gzvht
        {
            get
            {
                return secretValue.aeiyr;
            }
        }

        public ykcia otjbs
        {
            get
            {
                return hashSize;
            }
        }

        public bool Equals(tokkc other)
        {
            return secretValue.Equals(other.secretValue) && hashSize.Equals(other.hashSize);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is tokkc && Equals((tokkc)obj);
        }

        public override int GetHashCode()
        {
            // The factor 397 keeps equal hashes of the secret and the size from cancelling out in
            // the XOR.
            return secretValue.GetHashCode() * 397 ^ hashSize.GetHashCode();
        }

        public override string ToString()
        {
            var format = "ClientSecret: HashHashSizeInBytes: {0}, Secret: {1}";
            object[] args = new object[2];
            args[0] = hashSize;
            args[1] = secretValue;
            return licmh.cubxy(format, args);
        }

        /// <summary>
        /// There is no conversion to mstdn here, unlike tcwmq, so callers get either the vidak or
        /// its raw bytes.
        /// </summary>
        public static implicit operator vidak(tokkc clientSecret)
        {
            clientSecret.nkggl();
            return clientSecret.secretValue;
        }

        public static implicit operator dzieq<byte>(tokkc clientSecret)
        {
            clientSecret.nkggl();
            return clientSecret.gzvht;
        }
    }
}
