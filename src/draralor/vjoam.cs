/*
 * Pairs a vidak secret with its hash size in bytes and accepts only a secret whose aeiyr length
 * equals that size. isValid is set only by the constructor, so default(vjoam) counts as invalid.
 * llbfl then calls ywjvt.yavjm<vjoam>(), and both implicit conversions, to vidak and to
 * dzieq<byte>, call llbfl before returning. Equality and hashing use both the secret and the size.
 */
namespace draralor
{
    using System;
    using Rebex.Utils;

    internal struct vjoam : IEquatable<vjoam>
    {
        [ReadOnlyField]
        private vidak secretValue;

        [ReadOnlyField]
        private ykcia hashSize;
        
        [ReadOnlyField]
        private bool isValid;

        public bool lcmay
        {
            get
            {
                return isValid;
            }
        }

        public vjoam(vidak secret, ykcia hashSizeInBytes)
        {
            // The inputs are checked by aculq and wxgvn before the length test. Example: a 32-byte
            // secret with hashSizeInBytes 48 throws ArgumentException("secret").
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

        public void llbfl()
        {
            if (!lcmay)
            {
                ywjvt.yavjm<vjoam>();
            }
        }

        public dzieq<byte> poxfb
        {
            get
            {
                return secretValue.aeiyr;
            }
        }

        public ykcia mbbgx
        {
            get
            {
                return hashSize;
            }
        }

        public bool Equals(vjoam other)
        {
            return secretValue.Equals(other.secretValue) && hashSize.Equals(other.hashSize);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is vjoam && Equals((vjoam)obj);
        }

        public override int GetHashCode()
        {
            // The 397 multiplier keeps equal secret and size hashes from cancelling each other out
            // in the XOR.
            return secretValue.GetHashCode() * 397 ^ hashSize.GetHashCode();
        }

        public override string ToString()
        {
            var format = "BinderSecret: HashHashSizeInBytes: {0}, Secret: {1}";
            object[] args = new object[2];
            args[0] = hashSize;
            args[1] = secretValue;
            return licmh.cubxy(format, args);
        }

        /// <summary>
        /// Like tokkc, this struct offers no conversion to mstdn, only to vidak and to raw bytes.
        /// </summary>
        public static implicit operator vidak(vjoam binderSecret)
        {
            binderSecret.llbfl();
            return binderSecret.secretValue;
        }

        public static implicit operator dzieq<byte>(vjoam binderSecret)
        {
            binderSecret.llbfl();
            return binderSecret.poxfb;
        }
    }
}
