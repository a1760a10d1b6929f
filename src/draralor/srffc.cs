/*
 * Builds, parses and writes the body of a TLS Certificate handshake message: a 3-byte total list
 * length, then each certificate as a 3-byte length followed by its bytes. One constructor decodes
 * received bytes and checks each length against the given buffer bounds. The other collects
 * certificates from a chain through nvvkm.clmcb. Both fill the certificate list and
 * certificatesLength, which lctal and ktamf rely on.
 */
namespace draralor {
    using System;
    using System.Collections.Generic;
    using Rebex.Security.Certificates;
    using Rebex.Security.Cryptography;

    internal class srffc : bouqe {
        private List<dzieq<byte>> certificates;
        /// <summary>
        /// Equals the value written in the 3-byte list length: each entry's 3-byte prefix plus its
        /// data, not counting the list-length field itself.
        /// </summary>
        private int certificatesLength;


        public override int lctal {
            get {
                // Adds the 4 bytes before the list and the 3 list-length bytes; one 1000-byte
                // certificate gives 1003 + 7 = 1010.
                return certificatesLength + 7;
            }
        }

        public override void ktamf(byte[] buffer, int offset) {
            base.ktamf(buffer, offset);

            // Skip the 4 bytes the base call writes, matching the offset + 4 used when parsing.
            offset += 4;

            // total length of certificate list
            buffer[offset] = (byte) ((certificatesLength >> 16) & 0xFF); // all_certificates:3
            buffer[offset + 1] = (byte) ((certificatesLength >> 8) & 0xFF);
            buffer[offset + 2] = (byte) (certificatesLength & 0xFF);
            offset += 3;

            // individual certificates
            for (int i = 0; i < certificates.Count; i++) {
                dzieq<byte> binary1 = certificates[i];

                buffer[offset] = (byte) ((binary1.pgxxk >> 16) & 0xFF); // ASN.1Cert:3
                buffer[offset + 1] = (byte) ((binary1.pgxxk >> 8) & 0xFF);
                buffer[offset + 2] = (byte) (binary1.pgxxk & 0xFF);
                offset += 3;

                // The caller's buffer must have room for lctal bytes from the original offset.
                binary1.nfxdp(new dzieq<byte>(buffer, offset));
                offset += binary1.pgxxk;
            }
        }

        public CertificateChain qaltj() {
            // An empty list yields null, not an empty chain.
            if (certificates.Count == 0)
                return null;

            CertificateChain chain = new CertificateChain();
            foreach (dzieq<byte> binary1 in certificates) {
                Certificate certificate1 = new Certificate(binary1.dxivr());
                chain.Add(certificate1);
            }

            return chain;
        }

        public srffc(byte[] buffer, int offset, int length) : base(yfivb.Certificate) {
            int pos = offset + 4;

            if (offset + length < pos + 3)
                throw new Rebex.Net.TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "Certificate"));
            // total length
            int certificateListLength = (buffer[pos] << 16) + (buffer[pos + 1] << 8) + buffer[pos + 2];
            certificatesLength = certificateListLength;
            pos += 3;

            int pos2 = pos + certificateListLength;
            certificates = new List<dzieq<byte>>();
            // Each entry is checked against offset + length, but the declared list length itself
            // is not.
            while (pos < pos2) {
                // Read a certificate.

                if (offset + length < pos + 3)
                    throw new Rebex.Net.TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "Certificate"));
                int length1 = (buffer[pos] << 16) + (buffer[pos + 1] << 8) + buffer[pos + 2];

                if (offset + length < pos + 3 + length1)
                    throw new Rebex.Net.TlsException(qgcxo.DecodeError, licmh.cubxy("Invalid {0} message.", "Certificate"));
                byte[] temp = new byte[length1];
                // The certificate is copied so it does not depend on the caller's buffer.
                Array.Copy(buffer, pos + 3, temp, 0, length1);
                certificates.Add(new dzieq<byte>(temp));
                pos += 3 + length1;
            }
        }


        public srffc(CertificateChain chain, Rebex.Net.TlsParameters parameters) : base(yfivb.Certificate) {
            certificates = new List<dzieq<byte>>();
            // A null chain or a missing leaf leaves the list empty, which encodes as a zero-length
            // list with lctal 7.
            if (chain != null && chain.LeafCertificate != null) {
                using (nvvkm chainValidator1 = new nvvkm()) {
                    dzieq<lskat> chainCertificates = chainValidator1.clmcb(chain, parameters.qqffq);
                    using (dzieq<lskat>.bim enumerator = chainCertificates.dmxzf()) {
                        while (enumerator.MoveNext()) {
                            lskat feadv = enumerator.Current;
                            certificates.Add(feadv.aelgi);
                        }
                    }
                }
            }

            certificatesLength = 0;
            for (int i = 0; i < certificates.Count; i++) {
                certificatesLength += 3 + certificates[i].pgxxk;
            }
        }
    }
} // draralor
