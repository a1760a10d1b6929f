/*
 * Pairs a dacrg key pair with its named group and owns that key pair, so Dispose disposes it.
 * fvwpm and zrbnk check this object's disposed flag. rvftb, ixdlk and yozzk read the key pair
 * directly, so after disposal only dacrg's own checks guard ixdlk and yozzk, and rvftb has none.
 */
using System;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal class tqlsz : IDisposable
    {
        private readonly dacrg keyPair;

        private readonly hyeyu group;

        private bool disposed;

        public dacrg fvwpm
        {
            get
            {
                geigf();
                return keyPair;
            }
        }

        public hyeyu zrbnk
        {
            get
            {
                geigf();
                return group;
            }
        }

        public AsymmetricKeyAlgorithmId rvftb => keyPair.vffgv;

        public deqwe<AsymmetricKeyAlgorithm> ixdlk => keyPair.rwwfh;

        public dzieq<byte> yozzk => keyPair.sfcfe;

        public tqlsz(dacrg privatePublicKeyPair, hyeyu namedGroup)
        {
            keyPair = privatePublicKeyPair;
            group = namedGroup;
            disposed = false;
        }

        protected virtual void fhlyh(bool disposing)
        {
            if (disposing)
            {
                fvwpm.Dispose();
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            // fhlyh reads fvwpm, so disposed must still be false while it runs, or geigf would
            // fire.
            fhlyh(true);
            disposed = true;
        }

        protected virtual void geigf()
        {
            if (disposed)
            {
                ywjvt.uycel(typeof(tqlsz));
            }
        }
    }
}
