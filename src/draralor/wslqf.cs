/*
 * Creates a key pair for a named group, using jdclm.qyxpl to get the group's details. When ojpdv
 * is set and qgaid.ptqnl accepts the group, a fixed key from qgaid.pbkav is imported. Otherwise a
 * fresh key is generated from the algorithm id and nhdnn. The result is wrapped in dacrg and then
 * in tqlsz.
 */
using System;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal class wslqf : qokde, IDisposable
    {
        private bool disposed;

        public wslqf()
        {
            disposed = false;
        }

        public tqlsz iyuyg(hyeyu namedGroup)
        {
            nkpzi();
            osunz groupInfo = jdclm.qyxpl(namedGroup);
            AsymmetricKeyAlgorithm keyAlgorithm = new AsymmetricKeyAlgorithm();
            AsymmetricKeyAlgorithmId algorithmId = groupInfo.fgnxt;
            if (groupInfo.ojpdv)
            {
                if (!qgaid.ptqnl(namedGroup))
                {
                    throw new imftc("Unsupported group.");
                }
                keyAlgorithm.ImportKey(qgaid.pbkav(namedGroup));
            }
            else
            {
                keyAlgorithm.GenerateKey(algorithmId, (string)groupInfo.nhdnn);
            }
            // A public-only algorithm leaves the private slot empty. Otherwise the algorithm
            // object itself becomes the private key, and disposing the returned tqlsz disposes it
            // through dacrg.
            dacrg keyPair = new dacrg(keyAlgorithm.Algorithm, keyAlgorithm.PublicOnly ? deqwe<AsymmetricKeyAlgorithm>.pmvke : (deqwe<AsymmetricKeyAlgorithm>)keyAlgorithm, (dzieq<byte>)keyAlgorithm.pupwm());
            return new tqlsz(keyPair, namedGroup);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            ruktd(true);
            disposed = true;
        }

        protected void ruktd(bool disposing)
        {
        }

        protected virtual void nkpzi()
        {
            if (disposed)
            {
                ywjvt.uycel(GetType());
            }
        }
    }
}
