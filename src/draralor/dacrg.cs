/*
 * Holds an asymmetric key pair: the algorithm id, an optional private-key algorithm object and the
 * public key bytes. The rwwfh and sfcfe accessors go through hayoc, so once Dispose has run they
 * route to ywjvt.uycel, while vffgv has no such check. Dispose releases the private key algorithm,
 * if one is present, the first time it is called.
 */
using System;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal class dacrg : IDisposable
    {
        private readonly deqwe<AsymmetricKeyAlgorithm> privateKeyValue;

        private readonly dzieq<byte> publicKeyValue;

        private readonly AsymmetricKeyAlgorithmId algorithmId;

        private bool disposed;

        public AsymmetricKeyAlgorithmId vffgv => algorithmId;

        public deqwe<AsymmetricKeyAlgorithm> rwwfh
        {
            get
            {
                hayoc();
                return privateKeyValue;
            }
        }

        public dzieq<byte> sfcfe
        {
            get
            {
                hayoc();
                return publicKeyValue;
            }
        }

        public dacrg(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, deqwe<AsymmetricKeyAlgorithm> privateKey, dzieq<byte> publicKey)
        {
            if (publicKey.hgfpu)
            {
                throw new ArgumentNullException("publicKey");
            }
            algorithmId = asymmetricKeyAlgorithmId;
            deqwe<AsymmetricKeyAlgorithm> key = privateKey;
            // A null private key is stored as deqwe.pmvke, so rwwfh does not hand out null and
            // mgrpv can branch on presence.
            if ((object)privateKey == null)
            {
                key = deqwe<AsymmetricKeyAlgorithm>.pmvke;
            }
            privateKeyValue = key;
            publicKeyValue = publicKey;
            disposed = false;
        }

        protected virtual void mmznt(bool disposing)
        {
            if (disposing)
            {
                // mgrpv gets one action that disposes the held algorithm and an empty action for
                // when there is none.
                rwwfh.mgrpv(delegate (AsymmetricKeyAlgorithm key)
                {
                    key.Dispose();
                }, delegate
                {
                });
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            // mmznt must run before disposed is set, because it reads rwwfh and that check would
            // fire once the flag is true.
            mmznt(true);
            disposed = true;
        }

        protected virtual void hayoc()
        {
            if (disposed)
            {
                ywjvt.uycel(typeof(dacrg));
            }
        }
    }
}
