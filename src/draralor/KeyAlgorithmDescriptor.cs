/*
 * Describes a key algorithm by pairing a name, a tag, a BCrypt algorithm name and an asymmetric
 * key algorithm id. The constructor checks them all once, then stores them in properties that only
 * it can set, together with a tag mapped through aqahe.ghaty.
 */
using System;

namespace draralor {
    internal class maaeu {
        public maaeu(string name, xevvb algorithmTag, rfucv bCryptAlgorithmName, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId)
        {
            // This null check must come first, because the tag check below calls Equals on this
            // argument.
            if (bCryptAlgorithmName == null)
            {
                throw new ArgumentNullException("bCryptAlgorithmName");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }

            // A default tag is allowed only for RSA or DSA. Equality compares unique names, so a
            // separately built new rfucv("RSA") also passes.
            if ((algorithmTag == default(xevvb)) && !IsRsaOrDsa(bCryptAlgorithmName))
            {
                throw new ArgumentException("algorithmTag");
            }

            // This rejects an integer cast to the enum that has no named member.
            if (!Enum.IsDefined(typeof(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId), asymmetricKeyAlgorithmId))
            {
                throw new ArgumentException("asymmetricKeyAlgorithmId");
            }

            this.voxqv = name;
            this.ravxi = algorithmTag;
            this.tfrhw = bCryptAlgorithmName;
            this.jbwrk = asymmetricKeyAlgorithmId;
            // The mapped tag is taken from the tag as passed in, after every check has passed.
            this.MappedAlgorithmTag = aqahe.ghaty(algorithmTag);
        }

        static private bool IsRsaOrDsa(rfucv algorithmName)
        {
            return algorithmName.Equals(rfucv.fxbdn) || algorithmName.Equals(rfucv.aqqew);
        }

        public string voxqv
        {
            get; private set;
        }
        
        public xevvb ravxi
        {
            get; private set;
        }
        
        public xevvb MappedAlgorithmTag
        {
            get; private set;
        }
        
        public rfucv tfrhw
        {
            get; private set;
        }
        
        public Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId jbwrk
        {
            get; private set;
        }

        public override string ToString()
        {
            return licmh.cubxy("Name: {0}", new object[] { voxqv });
        }
    }
}
