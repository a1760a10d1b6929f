/*
 * Adapts a TlsSocket and its TlsParameters to the nvvkm certificate callbacks. Requests for a
 * client certificate go to the parameters' CertificateRequestHandler. Server chains go to the
 * CertificateVerifier, and the acceptable authorities come from the parameters. jtfiw chooses a
 * client chain in three passes, each less strict than the one before, and returns pmvke when
 * nothing fits.
 */
using System;
using System.Linq;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
    internal class TlsSocketCertificateHandler : nvvkm
    {
        public TlsSocketCertificateHandler(TlsSocket socket, TlsParameters parameters)
        {
            bool flag = socket == null;
            if (flag)
            {
                throw new ArgumentNullException("socket");
            }

            bool flag2 = parameters == null;
            if (flag2)
            {
                throw new ArgumentNullException("parameters");
            }

            this.socket = socket;
            this.parameters = parameters;
        }

        public override deqwe<CertificateChain> jvubl(dzieq<DistinguishedName> authorities)
        {
            CertificateChain certificateChain = this.parameters.CertificateRequestHandler.Request(this.socket, authorities.dxivr());
            // A chain that has no leaf certificate is treated the same as no chain and becomes
            // pmvke.
            if (certificateChain != null && certificateChain.LeafCertificate != null)
            {
                return certificateChain;
            }

            return deqwe<CertificateChain>.pmvke;
        }

        public override dzieq<lskat> jioix(CertificateChain chain)
        {
            return this.clmcb(chain, this.parameters.qqffq);
        }

        public override deqwe<CertificateChain> jtfiw(dzieq<CertificateChain> chains, dzieq<allxv> signatureSchemes, dzieq<allxv> certificateSchemes)
        {
            allxv[] configuredSchemes = ulfpn.naiee(this.parameters);
            // The accepted schemes are the configured schemes that also appear in the peer's
            // signatureSchemes. They are used to judge the signatures inside each chain.
            dzieq<allxv> acceptedSchemes = supcr.yhtgy<allxv>(Enumerable.ToArray<allxv>(Enumerable.Intersect<allxv>(configuredSchemes, signatureSchemes)));
            this.parameters.tgqyu(chains.dxivr());
            // A candidate needs a non-null leaf with at least one dqtvn scheme that appears in
            // both certificateSchemes and the configured list. Candidates keep their input order.
            CertificateChain[] array = Enumerable.ToArray<CertificateChain>(Enumerable.Where<CertificateChain>(chains, (CertificateChain certificateChain) => certificateChain != null && certificateChain.LeafCertificate != null && Enumerable.Any<allxv>(Enumerable.Intersect<allxv>(Enumerable.Intersect<allxv>(nvvkm.dqtvn(certificateChain.LeafCertificate, false), certificateSchemes), configuredSchemes))));
            bool flag2 = array.Length == 0;
            deqwe<CertificateChain> result;
            if (flag2)
            {
                result = deqwe<CertificateChain>.pmvke;
            }
            else
            {
                // First pass: return the first candidate whose every certificate has an accepted
                // signature. A certificate with aypfb set counts as accepted.
                CertificateChain[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    CertificateChain certificateChain2 = array2[i];
                    bool flag3 = true;
                    int num;
                    for (num = 0; num < certificateChain2.Count; num++)
                    {
                        bool flag4 = IsSignatureAccepted(certificateChain2, num, acceptedSchemes);
                        if (!flag4)
                        {
                            flag3 = false;
                        }

                        bool flag5 = !flag3;
                        if (flag5)
                        {
                            break;
                        }
                    }

                    bool flag6 = flag3;
                    if (flag6)
                    {
                        return certificateChain2;
                    }
                }

                // Second pass: accept the first candidate whose leaf signature alone is accepted.
                CertificateChain[] array3 = array;
                for (int j = 0; j < array3.Length; j++)
                {
                    CertificateChain certificateChain3 = array3[j];
                    bool flag7 = IsSignatureAccepted(certificateChain3, 0, acceptedSchemes);
                    if (flag7)
                    {
                        return certificateChain3;
                    }
                }

                // Last pass: take the first candidate whose leaf scheme from vhexz is not default
                // and for which vtmdb returns false, whatever the peer listed.
                CertificateChain[] array4 = array;
                for (int k = 0; k < array4.Length; k++)
                {
                    CertificateChain certificateChain4 = array4[k];
                    allxv scheme = nvvkm.vhexz(certificateChain4[0], (certificateChain4.Count > 1) ? certificateChain4[1] : null);
                    if (scheme != default(allxv) && !nvvkm.vtmdb(scheme))
                    {
                        return certificateChain4;
                    }
                }

                // Reached only when candidates exist but none of them passes any of the three
                // passes.
                result = deqwe<CertificateChain>.pmvke;
            }

            return result;
        }

        /// <summary>
        /// The issuer is the next certificate in the chain, or null for the last one. vhexz derives
        /// the scheme from that pair, and a default scheme is never accepted. For example, index 0
        /// in a chain of two checks the leaf against certificate 1.
        /// </summary>
        private static bool IsSignatureAccepted(CertificateChain chain, int index, dzieq<allxv> acceptedSchemes)
        {
            Certificate certificate = chain[index];
            if (certificate.aypfb)
            {
                return true;
            }

            index++;
            Certificate issuer = (index < chain.Count) ? chain[index] : null;
            allxv scheme = nvvkm.vhexz(certificate, issuer);
            return scheme != default(allxv) && acceptedSchemes.yrjuo((allxv candidate) => candidate == scheme);
        }

        public override TlsCertificateAcceptance gzhvf(CertificateChain chain, rieji serverName)
        {
            qnivf();
            // serverName is converted to a string only when its mcunu flag is set. Otherwise the
            // verifier receives a null common name.
            string commonName = serverName.mcunu ? (string)serverName : null;
            return this.parameters.CertificateVerifier.Verify(this.socket, commonName, chain);
        }

        public override dzieq<DistinguishedName> mvylm(rieji serverName)
        {
            qnivf();
            DistinguishedName[] array = this.parameters.AcceptableAuthorities;
            bool flag2 = array == null;
            if (flag2)
            {
                // A null list is replaced by an empty array, so callers always receive a sequence.
                array = new DistinguishedName[0];
            }

            return array;
        }

        private readonly TlsSocket socket;

        private readonly TlsParameters parameters;
    }
}
