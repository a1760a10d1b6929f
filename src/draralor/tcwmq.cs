/*
 * Pairs a pseudo-random key (mstdn) with its hash size in bytes, and the constructor requires the
 * key to be exactly that long. Only the constructor sets isValid, so default(tcwmq) is invalid. In
 * that case htgld calls ywjvt.yavjm<tcwmq>(), and each of the three implicit conversions, to
 * mstdn, dzieq<byte> and vidak, runs htgld first. Equality and hashing combine the key and the
 * size.
 */
namespace draralor
{
    using System;
    using Rebex.Utils;

    internal struct tcwmq : IEquatable<tcwmq>
    {
        [ReadOnlyField]
        private mstdn secretKey;

        [ReadOnlyField]
        private ykcia hashSize;
        
        [ReadOnlyField]
        private bool isValid;

        public bool frhrt
        {
            get
            {
                return isValid;
            }
        }

        public tcwmq(mstdn pseudoRandomKey, ykcia hashSizeInBytes)
        {
            // fkktm and wxgvn run on the arguments before the length check. Example: a 32-byte key
            // with hashSizeInBytes 32 passes, while a 48-byte key with 32 throws
            // ArgumentException("secret").
            pseudoRandomKey.fkktm();
            hashSizeInBytes.wxgvn();
            secretKey = pseudoRandomKey;
            hashSize = hashSizeInBytes;
            if (pseudoRandomKey.nhlds.pgxxk != (int)hashSizeInBytes)
            {
                throw new ArgumentException("secret");
            }

            isValid = true;
        }

        public void htgld()
        {
            if (!frhrt)
            {
                ywjvt.yavjm<tcwmq>();
            }
        }

        public dzieq<byte> rosxo
        {
            get
            {
                return secretKey.nhlds;
            }
        }

        public ykcia hmmqq
        {
            get
            {
                return hashSize;
            }
        }

        public bool Equals(tcwmq other)
        {
            return secretKey.Equals(other.secretKey) && hashSize.Equals(other.hashSize);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is tcwmq && Equals((tcwmq)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by the prime 397 before the XOR stops equal component hashes from
            // cancelling to zero and keeps the two parts from being interchangeable.
            return secretKey.GetHashCode() * 397 ^ hashSize.GetHashCode();
        }

        public override string ToString()
        {
            var format = "BaseSecret: HashHashSizeInBytes: {0}, Secret: {1}";
            object[] args = new object[2];
            args[0] = hashSize;
            args[1] = secretKey;
            return licmh.cubxy(format, args);
        }

        public static implicit operator mstdn(tcwmq baseSecret)
        {
            baseSecret.htgld();
            return baseSecret.secretKey;
        }

        public static implicit operator dzieq<byte>(tcwmq baseSecret)
        {
            baseSecret.htgld();
            return baseSecret.rosxo;
        }

        public static implicit operator vidak(tcwmq baseSecret)
        {
            baseSecret.htgld();
            // The explicit cast to vidak lets a tcwmq be passed straight into the tokkc or vjoam
            // constructors, which take a vidak.
            return (vidak)baseSecret.secretKey;
        }
    }
}
