/*
 * Builds and checks the certificate and CertificateVerify parts of a TLS 1.3 handshake on top of
 * Rebex certificates. ecfjs and clmcb turn a CertificateChain into a list of lskat entries, and
 * ajnue parses a received list back into a chain. ksrrl signs, and iyigs verifies, a message made
 * of a fixed role context followed by the transcript hash. The signature scheme is chosen from the
 * certificate's key algorithm through dqtvn, then turned into Rebex format, hash and padding
 * settings by three private switch helpers, while vhexz derives a scheme from a certificate's own
 * signature OID. Public entry points call qnivf first, so use after Dispose goes to ywjvt.uycel,
 * and several virtual members only throw until a derived class overrides them.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// Provides a base implementation for a TLS 1.3 credential manager.
    /// </summary>
    /// <exclude/>
    internal class nvvkm : dxcxy, amrjj, System.IDisposable
    {
        /// <summary>
        /// These texts feed the qnxyk, iqeyd and InvalidOperationException errors raised below;
        /// UnknownKeyAlgorithmMessage comes from dqtvn when a handshake key OID is not recognised,
        /// and CannotParseChainMessage from ajnue.
        /// </summary>
        private const string NoSignatureMessage = "No signature specified.";
        private const string NoTranscriptHashMessage = "No transcript hash specified.";
        private const string NoPrivateKeyMessage = "The certificate has no associated private key.";
        private const string UnknownKeyAlgorithmMessage = "The certificate has unknown key algorithm.";
        private const string CannotParseChainMessage = "Cannot parse specified certificate chain.";
        private const string ImplementationRequiredMessage = "Specific implementation required.";
        private const string NoCommonSchemeMessage = "Server and client have no common signature algorithm for CertificateVerify.";

        /// <summary>
        /// Set by Dispose only after nnmwn returns; qnivf reads it, so every guarded method is
        /// refused once it is true.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// ewxwu accepts exactly these values; fgmad is among them, but each of the three mapping
        /// helpers throws the unsupported imftc for it, so signing or verifying with it fails.
        /// </summary>
        private static readonly allxv[] supportedSchemes = new allxv[]
        {
            allxv.nbxdr,
            allxv.jbtal,
            allxv.uxumc,
            allxv.gtvll,
            allxv.glfck,
            allxv.zmimn,
            allxv.pvmkz,
            allxv.cjqrl,
            allxv.adwsy,
            allxv.vtwdq,
            allxv.fgmad
        };
        /// <summary>
        /// dqtvn returns one of these per-key arrays, and their order is the preference order in
        /// ksrrl because Intersect keeps the order of its first sequence; the three rsae schemes
        /// get Pss padding and SHA256, SHA384 and SHA512, like the three rsaPss ones.
        /// </summary>
        private static readonly allxv[] rsaeSchemes = new allxv[]
        {
            allxv.gtvll,
            allxv.glfck,
            allxv.zmimn
        };
        private static readonly allxv[] rsaPssSchemes = new allxv[]
        {
            allxv.pvmkz,
            allxv.cjqrl,
            allxv.adwsy
        };
        /// <summary>
        /// GetHashAlgorithm maps nbxdr, jbtal and uxumc to SHA256, SHA384 and SHA512, all signed in
        /// Pkcs format with Default padding.
        /// </summary>
        private static readonly allxv[] ecdsaSchemes = new allxv[]
        {
            allxv.nbxdr,
            allxv.jbtal,
            allxv.uxumc
        };
        /// <summary>
        /// The single vtwdq scheme is the only one signed in Raw format, with SHA512 passed as the
        /// hash setting.
        /// </summary>
        private static readonly allxv[] ed25519Schemes = new allxv[]
        {
            allxv.vtwdq
        };
        /// <summary>
        /// One-element array holding the default allxv value; dqtvn returns it for RSASSA-PSS or
        /// unrecognised keys when forHandshake is false.
        /// </summary>
        public static readonly allxv[] zgpch = new allxv[1];

        // (32 * 64) + "TLS 1.3, server CertificateVerify" + 0x00
        private static readonly byte[] serverVerifyContext = new byte[]
        {
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 
            84, 76, 83, 32, 49, 46, 51, 44, 32, 115, 101, 114, 118, 101, 114, 32, 67, 101, 114, 116, 105, 102, 105, 99, 97, 116, 101, 86, 101, 114, 105, 102, 121, 0
        };

        // (32 * 64) + "TLS 1.3, client CertificateVerify" + 0x00
        private static readonly byte[] clientVerifyContext = new byte[]
        {
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 
            84, 76, 83, 32, 49, 46, 51, 44, 32, 99, 108, 105, 101, 110, 116, 32, 67, 101, 114, 116, 105, 102, 105, 99, 97, 116, 101, 86, 101, 114, 105, 102, 121, 0
        };

        /// <exclude/>
        public virtual iwhee ecfjs(CertificateChain certificateChain, gbdld chainMode, exokn role, dzieq<byte> certificateRequestContext)
        {
            // The disposal check runs before any argument is examined.
            this.qnivf();

            dzieq<lskat> certificateList;

            // The role rtjkj accepts only an empty certificateRequestContext (hgfpu true) and
            // throws ArgumentException otherwise, while aixxt passes any context through; both
            // build the entries the same way through clmcb.
            switch (role)
            {
                case exokn.rtjkj:
                    if (!certificateRequestContext.hgfpu) throw new System.ArgumentException("certificateRequestContext");
                    certificateList = this.clmcb(certificateChain, chainMode);
                    break;

                case exokn.aixxt:
                    certificateList = this.clmcb(certificateChain, chainMode);
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("role");
            }

            // The result pairs the context as given with the entry list converted by tqjbi.
            iwhee result = new iwhee(certificateRequestContext, certificateList.tqjbi());
            return result;
        }

        /// <exclude/>
        public virtual dzieq<lskat> clmcb(CertificateChain chain, gbdld chainMode)
        {
            this.qnivf();

            // A null chain gives ArgumentNullException and a chain without a leaf gives qnxyk,
            // both before chainMode is looked at.
            if (chain == null) throw new System.ArgumentNullException("chain");
            if (chain.LeafCertificate == null) throw new qnxyk("Chain doesn't contain Leaf certificate.");

            int count;

            // chainMode decides how many certificates, counted from index 0, are turned into
            // entries.
            switch (chainMode)
            {
                case gbdld.fjajx:
                    // With a root present the count drops by one but never below one: a
                    // three-certificate chain with a root gives 2, and a chain holding only a root
                    // (Count 1) gives Max(1, 0) = 1, so that lone certificate is still sent;
                    // without a root all certificates are sent.
                    count = ((chain.RootCertificate != null) ? System.Math.Max(1, chain.Count - 1) : chain.Count);
                    break;

                case gbdld.juybv:
                    // Only chain[0] is sent.
                    count = 1;
                    break;

                case gbdld.ytagk:
                    count = chain.Count;
                    break;

                case gbdld.dipan:
                    // This mode requires a root and then sends every certificate, the root
                    // included.
                    if (chain.RootCertificate == null) throw new qnxyk("Chain doesn't contain Root certificate.");
                    count = chain.Count;
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("chainMode");
            }

            List<lskat> tmp = new List<lskat>();
            // Entries keep the chain's index order, each built by CreateCertificateEntry.
            for (int i = 0; i < count; i++)
            {
                lskat entry = CreateCertificateEntry(chain[i]);
                tmp.Add(entry);
            }

            // The array becomes the return type through a conversion to dzieq.
            dzieq<lskat> result = tmp.ToArray();
            return result;
        }

        /// <exclude/>
        public virtual dzieq<lskat> jioix(CertificateChain chain)
        {
            // Shorthand for the ytagk mode: every certificate, with no root requirement.
            return this.clmcb(chain, gbdld.ytagk);
        }

        /// <exclude/>
        public virtual whgou ksrrl(Certificate cert, IEnumerable<allxv> enumerable, dzieq<byte> transcriptHash, exokn role)
        {
            this.qnivf();

            // The checks run in a fixed order, null cert, empty transcript hash, then missing
            // private key, and a scheme is chosen only after all of them pass.
            if (cert == null) throw new System.ArgumentNullException("cert");
            if (transcriptHash.hgfpu) throw new qnxyk(NoTranscriptHashMessage);
            if (!cert.HasPrivateKey()) throw new qnxyk(NoPrivateKeyMessage);

            // dqtvn with forHandshake true throws for a key it cannot handle, so an RSASSA-PSS or
            // unrecognised key fails here rather than yielding an empty list; the local order
            // wins, e.g. a key mapped to rsaeSchemes with a peer offering zmimn and glfck yields
            // glfck.
            List<allxv> available = dqtvn(cert, true).Intersect(enumerable).ToList();
            // With no common scheme FirstOrDefault returns the default allxv value, which the
            // following check turns into qnxyk with NoCommonSchemeMessage.
            allxv scheme = available.FirstOrDefault();

            if (scheme == 0) throw new qnxyk(NoCommonSchemeMessage);

            byte[] context;
            // The context follows the signer's own role: aixxt signs with clientVerifyContext and
            // rtjkj with serverVerifyContext; iyigs uses the opposite mapping because it checks
            // the peer's signature.
            switch (role)
            {
                case exokn.aixxt:
                    context = clientVerifyContext;
                    break;

                case exokn.rtjkj:
                    context = serverVerifyContext;
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("role");
            }

            // The signed message is the whole context followed by pgxxk bytes of the hash taken
            // from uwori at offset ymzvh; a 48-byte hash gives a buffer of context.Length + 48
            // bytes.
            byte[] message = new byte[context.Length + transcriptHash.pgxxk];
            System.Buffer.BlockCopy(context, 0, message, 0, context.Length);
            System.Buffer.BlockCopy(transcriptHash.uwori, transcriptHash.ymzvh, message, context.Length, transcriptHash.pgxxk);

            // Format, hash and padding all come from the one chosen scheme, so glfck, for example,
            // yields Pkcs, SHA384 and Pss.
            SignatureParameters parameters = new SignatureParameters();
            parameters.Format = GetSignatureFormat(scheme);
            parameters.HashAlgorithm = GetHashAlgorithm(scheme);
            parameters.PaddingScheme = GetPaddingScheme(scheme);

            byte[] output = cert.SignMessage(message, parameters);

            // The chosen scheme is returned with the signature bytes so the caller knows which one
            // was used.
            return new whgou(output, scheme);
        }

        /// <exclude/>
        public virtual deqwe<CertificateChain> ajnue(dzieq<lskat> certificateList)
        {
            this.qnivf();

            // An empty list yields pmvke, not an empty chain.
            if (certificateList.hgfpu) return deqwe<CertificateChain>.pmvke;

            CertificateChain chain = new CertificateChain();

            // Certificates are added in the order received, so the chain order matches the list
            // order.
            using (dzieq<lskat>.bim enumerator = certificateList.dmxzf())
            {
                while (enumerator.MoveNext())
                {
                    lskat current = enumerator.Current;

                    switch (current.ddjzu)
                    {
                        // Only zarvh entries are parsed; their data is copied out with dxivr
                        // because the Certificate constructor takes a byte array.
                        case exmrs.zarvh:
                            {
                                // A CertificateException abandons the whole list and returns
                                // pmvke, dropping certificates already added, while any other
                                // exception is wrapped in iqeyd with CannotParseChainMessage.
                                try
                                {
                                    dzieq<byte> certData = current.aelgi;
                                    byte[] certRawData = certData.dxivr();

                                    Certificate cert = new Certificate(certRawData);
                                    chain.Add(cert);
                                }
                                catch (CertificateException)
                                {
                                    return deqwe<CertificateChain>.pmvke;
                                }
                                catch (System.Exception exception)
                                {
                                    throw new iqeyd(CannotParseChainMessage, exception);
                                }

                                break;
                            }

                        case exmrs.faqqw:
                            {
                                // A faqqw entry raises imftc through CreateTlsException with
                                // svyje, and any other entry type raises
                                // ArgumentOutOfRangeException.
                                throw CreateTlsException("Raw public key format is not supported.", jlldc.svyje);
                            }

                        default:
                            throw new System.ArgumentOutOfRangeException("CertificateEntry.Type");
                    }
                }
            }

            // The filled chain is converted to the deqwe return type by cast.
            deqwe<CertificateChain> result = (deqwe<CertificateChain>)chain;
            return result;
        }

        /// <exclude/>
        public virtual bool iyigs(Certificate cert, dzieq<byte> signature, allxv scheme, dzieq<byte> transcriptHash, exokn role)
        {
            // The guard order matches ksrrl but without the private-key check.
            this.qnivf();

            if (cert == null) throw new System.ArgumentNullException("cert");
            if (signature.hgfpu) throw new qnxyk(NoSignatureMessage);
            if (transcriptHash.hgfpu) throw new qnxyk(NoTranscriptHashMessage);

            byte[] context;
            // The mapping is the reverse of ksrrl: aixxt verifies against serverVerifyContext and
            // rtjkj against clientVerifyContext, so a message signed by one role is checked by the
            // other.
            switch (role)
            {
                case exokn.aixxt:
                    context = serverVerifyContext;
                    break;

                case exokn.rtjkj:
                    context = clientVerifyContext;
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("role");
            }

            // The message is rebuilt exactly as ksrrl builds it, so a signature made there
            // verifies here when the roles are opposite.
            byte[] message = new byte[context.Length + transcriptHash.pgxxk];
            System.Buffer.BlockCopy(context, 0, message, 0, context.Length);
            System.Buffer.BlockCopy(transcriptHash.uwori, transcriptHash.ymzvh, message, context.Length, transcriptHash.pgxxk);

            SignatureParameters parameters = new SignatureParameters();
            // The peer-supplied scheme goes straight to the mapping helpers, so fgmad raises the
            // unsupported imftc and any value they do not list raises ArgumentOutOfRangeException
            // before verification.
            parameters.Format = GetSignatureFormat(scheme);
            parameters.HashAlgorithm = GetHashAlgorithm(scheme);
            parameters.PaddingScheme = GetPaddingScheme(scheme);

            // A wrong signature shows up as false from VerifyMessage, not as an exception.
            bool result = cert.VerifyMessage(message, signature.dxivr(), parameters);

            return result;
        }

        /// <summary>
        /// Returns the list of allowed TLS 1.3 certificate authorities.
        /// </summary>
        /// <exclude/>
        public virtual deqwe<CertificateChain> jvubl(dzieq<Rebex.Security.Certificates.DistinguishedName> p0)
        {
            // These four members only check disposal and then throw InvalidOperationException;
            // they give results only when a derived class overrides them.
            this.qnivf();
            throw new System.InvalidOperationException(ImplementationRequiredMessage);
        }

        /// <exclude/>
        public virtual deqwe<CertificateChain> jtfiw(dzieq<CertificateChain> certificateAuthorities, dzieq<allxv> signatureSchemes, dzieq<allxv> p2)
        {
            this.qnivf();
            throw new System.InvalidOperationException(ImplementationRequiredMessage);
        }

        /// <exclude/>
        public virtual TlsCertificateAcceptance gzhvf(CertificateChain chain, rieji family)
        {
            this.qnivf();
            throw new System.InvalidOperationException(ImplementationRequiredMessage);
        }

        /// <exclude/>
        public virtual dzieq<Rebex.Security.Certificates.DistinguishedName> mvylm(rieji family)
        {
            this.qnivf();
            throw new System.InvalidOperationException(ImplementationRequiredMessage);
        }

        /// <exclude/>
        public virtual bool ewxwu(allxv scheme)
        {
            // True only when scheme appears in supportedSchemes, fgmad included.
            return supportedSchemes.Any((allxv mscheme) => mscheme == scheme);
        }

        /// <exclude/>
        public virtual bool eecou(CertificateChain chain, allxv scheme)
        {
            // dqtvn is called with forHandshake true, so a leaf with an RSASSA-PSS or unrecognised
            // key makes this throw instead of returning false.
            return dqtvn(chain.LeafCertificate, true).Any((allxv mscheme) => mscheme == scheme);
        }

        #region IDisposable Members

        /// <exclude/>
        public void Dispose()
        {
            // Later Dispose calls return here, so nnmwn runs at most once after a successful
            // dispose.
            if (disposed) return;

            nnmwn(true);
            // The flag is set after nnmwn, so if nnmwn throws the object is still treated as not
            // disposed.
            disposed = true;
        }

        #endregion

        #region protected helper methods

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="nvvkm"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <b>true</b> to release both managed and unmanaged resources, <b>false</b> to release only unmanaged resources.
        /// </param>
        protected virtual void nnmwn(bool disposing)
        {
        }

        /// <summary>
        /// Performs basic "isn't disposed" check for the protected methods in this class.
        /// </summary>
        protected void qnivf()
        {
            // Returns at once while not disposed; otherwise it passes the runtime type to
            // ywjvt.uycel, so a derived class is reported by its own type.
            if (!disposed) return;

            ywjvt.uycel(this.GetType());
        }

        private static SignatureFormat GetSignatureFormat(allxv algorithm)
        {
            // vtwdq is the only Raw scheme and every other listed one uses Pkcs; like the other
            // two helpers, fgmad raises the unsupported imftc and an unlisted value raises
            // ArgumentOutOfRangeException.
            switch (algorithm)
            {
                case allxv.bvusr:
                case allxv.xsgnp:
                case allxv.rpnvu:
                case allxv.nbxdr:
                case allxv.addts:
                case allxv.jbtal:
                case allxv.uzhdf:
                case allxv.uxumc:
                case allxv.gtvll:
                case allxv.glfck:
                case allxv.zmimn:
                case allxv.pvmkz:
                case allxv.cjqrl:
                case allxv.adwsy:
                    return SignatureFormat.Pkcs;

                case allxv.vtwdq:
                    return SignatureFormat.Raw;

                case allxv.fgmad:
                    throw CreateUnsupportedException("ED448 algorithm is not supported.");

                default:
                    throw new System.ArgumentOutOfRangeException("algorithm");
            }
        }

        private static SignaturePaddingScheme GetPaddingScheme(allxv algorithm)
        {
            // The six rsae and rsaPss schemes get Pss; both remaining groups get Default.
            switch (algorithm)
            {
                case allxv.gtvll:
                case allxv.glfck:
                case allxv.zmimn:
                case allxv.pvmkz:
                case allxv.cjqrl:
                case allxv.adwsy:
                    return SignaturePaddingScheme.Pss;

                case allxv.bvusr:
                case allxv.rpnvu:
                case allxv.addts:
                case allxv.uzhdf:
                    return SignaturePaddingScheme.Default;

                case allxv.xsgnp:
                case allxv.nbxdr:
                case allxv.jbtal:
                case allxv.uxumc:
                case allxv.vtwdq:
                    return SignaturePaddingScheme.Default;

                case allxv.fgmad:
                    throw CreateUnsupportedException("ED448 algorithm is not supported.");

                default:
                    throw new System.ArgumentOutOfRangeException("algorithm");
            }
        }

        private static HashingAlgorithmId GetHashAlgorithm(allxv algorithm)
        {
            // The hash follows each scheme's group: bvusr and xsgnp SHA1, then SHA256, SHA384 and
            // SHA512 groups of four, with vtwdq also SHA512.
            switch (algorithm)
            {
                case allxv.bvusr:
                case allxv.xsgnp:
                    return HashingAlgorithmId.SHA1;

                case allxv.rpnvu:
                case allxv.nbxdr:
                case allxv.gtvll:
                case allxv.pvmkz:
                    return HashingAlgorithmId.SHA256;

                case allxv.addts:
                case allxv.jbtal:
                case allxv.glfck:
                case allxv.cjqrl:
                    return HashingAlgorithmId.SHA384;

                case allxv.uzhdf:
                case allxv.uxumc:
                case allxv.zmimn:
                case allxv.adwsy:
                    return HashingAlgorithmId.SHA512;

                case allxv.vtwdq:
                    return HashingAlgorithmId.SHA512;

                case allxv.fgmad:
                    throw CreateUnsupportedException("ED448 algorithm is not supported.");

                default:
                    throw new System.ArgumentOutOfRangeException("algorithm");
            }
        }

        private static lskat CreateCertificateEntry(Certificate cert)
        {
            // Each entry is built with type zarvh, the certificate's raw data, and pklaw for both
            // the second argument and the extensions.
            dzieq<byte> cert_data = cert.GetRawCertData();
            dzieq<vdxbb> cert_extensions = dzieq<vdxbb>.pklaw;

            return new lskat(exmrs.zarvh, dzieq<byte>.pklaw, cert_data, cert_extensions);
        }

        private static imftc CreateUnsupportedException(string message)
        {
            return CreateTlsException(message, jlldc.emxfj);
        }

        private static imftc CreateTlsException(string message, jlldc description)
        {
            // Every TLS error built here carries (tdwbk)2 with the given jlldc description;
            // CreateUnsupportedException fixes that description to emxfj.
            return new imftc(message, new khlec((tdwbk)2, description));
        }

        private static string GetKeyAlgorithmOid(Certificate cert)
        {
            // The OID is read as a dotted string, which the switches in dqtvn and vhexz compare
            // against.
            return cert.zkcyf().Oid.Value;
        }

        private static string GetSignatureAlgorithmOid(Certificate cert)
        {
            return cert.ybdxm().Oid.Value;
        }

        /// <summary>
        /// Determines the cryptographic capabilities of the corresponding certificate.
        /// </summary>
        /// <param name="forHandshake">Is signed primarily with a public key in a certificate used to perform handshake?</param>
        protected static allxv[] dqtvn(Certificate cert, bool forHandshake)
        {
            // Each recognised key OID returns one of the shared static arrays, not a copy.
            switch (GetKeyAlgorithmOid(cert))
            {
                case "1.2.840.10045.2.1":
                    return ecdsaSchemes;

                case "1.2.840.113549.1.1.1":
                    return rsaeSchemes;

                case "1.2.840.113549.1.1.10":
                    // An RSASSA-PSS key, like an unrecognised one below, throws during a handshake
                    // and otherwise returns zgpch.
                    if (forHandshake) throw CreateUnsupportedException("Certificate has RSASSA-PSS key, which is not supported yet.");
                    return zgpch;

                case "1.3.101.112":
                    return ed25519Schemes;

                default:
                    if (forHandshake) throw CreateUnsupportedException(UnknownKeyAlgorithmMessage);
                    return zgpch;
            }
        }

        /// <summary>
        /// Determines signature scheme of the signature on child certificate.
        /// </summary>
        /// <param name="child">Child certificate of the chain whose signature we are parsing.</param>
        /// <param name="issuer">Issuer of this child certificate of the chain whose signature we are parsing (can be null if for instance root certificate is the child).</param>
        /// <returns>Signature scheme of the signature on child certificate, or geprn if the scheme could not have been determined.</returns>
        protected static allxv vhexz(Certificate child, Certificate issuer)
        {
            string sig_oid = GetSignatureAlgorithmOid(child);

            // A null signature OID gives geprn before the table is touched.
            if (sig_oid == null) return allxv.geprn;

            // The lookup table is built on the first call, stored in the static lxtaj.xonfx and
            // reused by later calls; its values index the switch below.
            if ((lxtaj.xonfx == null))
            {
                Dictionary<string, int> lookup = new Dictionary<string, int>(10)
                {
                    { "1.3.101.112", 0 }, // id-Ed25519
                    { "1.2.840.10045.4.1", 1 }, // ecdsa-with-SHA1
                    { "1.2.840.10045.4.3.2", 2 }, // ecdsa-with-SHA256
                    { "1.2.840.10045.4.3.3", 3 }, // ecdsa-with-SHA384
                    { "1.2.840.10045.4.3.4", 4 }, // ecdsa-with-SHA512
                    { "1.2.840.113549.1.1.5", 5 }, // sha1WithRSAEncryption
                    { "1.2.840.113549.1.1.11", 6 }, // sha256WithRSAEncryption
                    { "1.2.840.113549.1.1.12", 7 }, // sha384WithRSAEncryption
                    { "1.2.840.113549.1.1.13", 8 }, // sha512WithRSAEncryption
                    { "1.2.840.113549.1.1.10", 9 } // id-RSASSA-PSS 
                };

                lxtaj.xonfx = lookup;
            }

            // An OID missing from the table falls through to geprn at the end.
            if (lxtaj.xonfx.TryGetValue(sig_oid, out int value))
            {
                switch (value)
                {
                    case 0: // ed25519
                        return allxv.vtwdq;

                    case 1: // ecdsa-sha1
                        return allxv.xsgnp;

                    case 2: // ecdsa-sha256
                        return allxv.nbxdr;

                    case 3: // ecdsa-sha384
                        return allxv.jbtal;

                    case 4: // ecdsa-sha512
                        return allxv.uxumc;

                    case 5: // rsa-pkcs1-sha1
                        return allxv.bvusr;

                    case 6: // rsa-pkcs1-sha256
                        return allxv.rpnvu;

                    case 7: // rsa-pkcs1-sha384
                        return allxv.addts;

                    case 8: // rsa-pkcs1-sha512
                        return allxv.uzhdf;

                    case 9: // rsa-pss
                        // For an RSASSA-PSS signature the result depends on the issuer: an issuer
                        // with an RSASSA-PSS key gives pvmkz, cjqrl or adwsy by hash and geprn for
                        // MD5, SHA1 or others, while a null issuer or any other key gives gtvll,
                        // glfck or zmimn, e.g. SHA384 gives glfck.
                        if (issuer != null && GetKeyAlgorithmOid(issuer) == "1.2.840.113549.1.1.10")
                        {
                            switch (child.GetSignatureHashAlgorithm())
                            {
                                case SignatureHashAlgorithm.MD5:
                                    break;
                                case SignatureHashAlgorithm.SHA1:
                                    break;
                                case SignatureHashAlgorithm.SHA256:
                                    return allxv.pvmkz;

                                case SignatureHashAlgorithm.SHA384:
                                    return allxv.cjqrl;
                                case SignatureHashAlgorithm.SHA512:
                                    return allxv.adwsy;
                                default:
                                    break;
                            }
                            return allxv.geprn;
                        }

                        // A null issuer reaches this branch too, so a self-standing certificate
                        // with an RSASSA-PSS signature gets an rsae scheme.
                        switch (child.GetSignatureHashAlgorithm())
                        {
                            case SignatureHashAlgorithm.SHA256:
                                return allxv.gtvll;
                            case SignatureHashAlgorithm.SHA384:
                                return allxv.glfck;
                            case SignatureHashAlgorithm.SHA512:
                                return allxv.zmimn;
                            default:
                                break;
                        }
                        return allxv.geprn;
                }
            }

            return allxv.geprn;
        }

        protected static bool vtmdb(allxv algorithm)
        {
            // True only for bvusr and xsgnp, the two schemes GetHashAlgorithm maps to SHA1.
            switch (algorithm)
            {
                case allxv.bvusr:
                case allxv.xsgnp:
                    return true;

                default:
                    return false;
            }
        }
        #endregion protected helper methods
    }
}
