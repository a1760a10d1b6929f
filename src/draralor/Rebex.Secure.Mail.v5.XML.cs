/*
 * Models certificate-related structures that are decoded from and encoded back to bytes through
 * the yxqtu interface: algorithm identifier lists, cffor parameters, a signer, a signed
 * certificate with its validity period, object identifier lists, a key identifier and a
 * flag-plus-length pair. During decoding, qprjn checks the incoming tag, rxaer returns a fresh
 * child object for each element index (or null for indexes it ignores), and bzrvn runs after the
 * children to reject missing parts. tofpd writes the same fields back through a gxcsx writer. The
 * isnrq certificate ties them together: odhwk signs the encoded cfwxu body, and parsing rebuilds
 * that body from the stored bytes and checks its algorithm against the outer one.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

#pragma warning disable CS0419, CS0419, CS1570

using draralor;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
    /// <summary>
    /// Collection of algorithm identifiers filled while decoding: each element index yields a new
    /// empty identifier that is added to the list before being handed back, so elements end up in
    /// the order they arrive.
    /// </summary>
    internal class fbukb : Rebex.Security.Cryptography.CryptographicCollection<Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier>, yxqtu
    {
        #region constructors

        public fbukb()
            : base(qliey.qqncg)
        {
        }

        #endregion

        #region yxqtu Members

        /// <summary>
        /// The tag and index are ignored, so every element, whatever its position, becomes one more
        /// list entry.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier identifier = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
            plotf.Add(identifier);
            return identifier;
        }

        #endregion yxqtu Members
    }
}

namespace draralor
{
    internal class cffor : yxqtu
    {
        private dafis version { get; }

        private aqmmx iv { get; }

        public cffor()
        {
            version = new dafis();
            iv = new aqmmx();
        }

        /// <summary>
        /// Maps the decoded version value to a key length in bits, e.g. a stored 58 yields 128 and
        /// a stored 160 yields 40; any other value throws, so callers must be ready for a
        /// CryptographicException.
        /// </summary>
        public int tkpji
        {
            get
            {
                int parameterVersion = version.ivhoe();
                switch (parameterVersion)
                {
                    case 120:
                        return 64;
                    case 58:
                        return 128;
                    case 160:
                        return 40;
                    default:
                        throw new System.Security.Cryptography.CryptographicException("Invalid RC2 key length encountered.");
                }
            }
        }

        public byte[] gcavs
        {
            get
            {
                return iv.pjqyl;
            }
        }

        #region yxqtu Members

        void yxqtu.qprjn(qliey tag, bool constructed, int index)
        {
            mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Index 0 is filled into the version field and index 1 into the iv field; other indexes
        /// get null.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            int position = index;
            switch (position)
            {
                case 0:
                    return version;

                case 1:
                    return iv;
            }
            return default(yxqtu);
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        void yxqtu.bzrvn()
        {
        }

        /// <summary>
        /// Writes version then iv between btenx and ovuek, the same order rxaer expects them when
        /// reading.
        /// </summary>
        void yxqtu.tofpd(gxcsx writer)
        {
            writer.btenx();
            writer.bfwbq(version, iv);
            writer.ovuek();
        }

        #endregion yxqtu Members
    }
}

namespace Rebex.Security.Cryptography.Pkcs
{
    using Rebex;
    using Rebex.Security;
    using Rebex.Security.Certificates;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;
    using System;

    /// <summary>
    /// Extended key usage (EKU) purpose OID strings for X.509 certificates.
    /// </summary>
    public sealed class ExtendedUsageOids
    {
        /// <summary>
        /// Every OID in this class is kept as a dotted-decimal string constant, so it can be
        /// compared directly with decoded identifier values.
        /// </summary>
        public const string AnyPurpose = "2.5.29.37.0";

        public const string ServerAuthentication = "1.3.6.1.5.5.7.3.1";

        public const string ClientAuthentication = "1.3.6.1.5.5.7.3.2";
        public const string CodeSigning = "1.3.6.1.5.5.7.3.3";
        public const string EmailProtection = "1.3.6.1.5.5.7.3.4";
        public const string TimeStamping = "1.3.6.1.5.5.7.3.8";
        public const string OcspSigning = "1.3.6.1.5.5.7.3.9";

        /// <summary>
        /// The private constructor keeps the class from being instantiated; only its constants are
        /// meant to be used.
        /// </summary>
        private ExtendedUsageOids()
        {
        }
    }
}
namespace draralor
{
    /// <summary>
    /// Produces signatures either with a bare key algorithm or with a certificate authority's
    /// certificate; each constructor sets exactly one of the two, and phvkn picks whichever is
    /// non-null.
    /// </summary>
    internal class odhwk : jdnvb
    {
        private Rebex.Security.Certificates.Certificate certificate { get; }

        private Rebex.Security.Cryptography.AsymmetricKeyAlgorithm keyAlgorithm { get; }

        private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier signatureAlgorithm { get; }

        private Rebex.Security.Cryptography.SignatureFormat signatureFormat { get; }

        
        /// <summary>
        /// The signature algorithm chosen at construction, which isnrq copies into the certificate
        /// body before signing.
        /// </summary>
        public Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier vajav
        {
            get
            {
                return signatureAlgorithm;
            }
        }

        /// <summary>
        /// EdDsa keys sign in Ietf format, every other key algorithm in Pkcs format.
        /// </summary>
        public odhwk(Rebex.Security.Cryptography.AsymmetricKeyAlgorithm algorithm, Rebex.Security.Certificates.SignatureHashAlgorithm? signatureHashAlgorithm)
        {
            keyAlgorithm = algorithm;
            signatureAlgorithm = algorithm.dlknf(signatureHashAlgorithm);
            signatureFormat = algorithm.Algorithm == Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.EdDsa ? Rebex.Security.Cryptography.SignatureFormat.Ietf : Rebex.Security.Cryptography.SignatureFormat.Pkcs;
        }

        /// <summary>
        /// The algorithm is derived from the certificate's key via zkcyf and the optional hash
        /// choice; ED25519 certificates get Ietf format and all others Pkcs.
        /// </summary>
        public odhwk(Rebex.Security.Certificates.Certificate certificationAuthority, Rebex.Security.Certificates.SignatureHashAlgorithm? signatureHashAlgorithm)
        {
            certificate = certificationAuthority;
            signatureAlgorithm = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier.hlapa(certificationAuthority.zkcyf(), signatureHashAlgorithm);
            signatureFormat = certificationAuthority.KeyAlgorithm == Rebex.Security.Certificates.KeyAlgorithm.ED25519 ? Rebex.Security.Cryptography.SignatureFormat.Ietf : Rebex.Security.Cryptography.SignatureFormat.Pkcs;
        }

        /// <summary>
        /// The hash algorithm comes from the stored signature algorithm, so the signature always
        /// matches the identifier reported by vajav.
        /// </summary>
        public byte[] phvkn(byte[] data)
        {
            var hashAlgorithm = signatureAlgorithm.dlici(true);

            var parameters = new Rebex.Security.Cryptography.SignatureParameters
            {
                HashAlgorithm = hashAlgorithm,
                Format = signatureFormat,
            };

            if (certificate != null)
            {
                return certificate.SignMessage(data, parameters);
            }
            else
            {
                return keyAlgorithm.SignMessage(data, parameters);
            }
        }
    }
}
namespace draralor
{
    /// <summary>
    /// Certificate made of three parts: the encoded body bytes (tbsCertificate), the outer
    /// signature algorithm and the signature; certificateInfo holds the decoded body that the
    /// getters read from.
    /// </summary>
    internal class isnrq : yxqtu
    {
        private qraoa tbsCertificate;

        private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier signatureAlgorithm;

        private lumge signature;

        private cfwxu certificateInfo;

        private bool skipped;

        /// <summary>
        /// Builds a new certificate: the body is assembled from the arguments, extensions are
        /// copied into it, then it is encoded and signed, so any change to certificateInfo after
        /// this point is not covered by the signature.
        /// </summary>
        internal isnrq(jdnvb signer, Rebex.Security.Certificates.DistinguishedName authority,
            byte[] serialNumber,
            Rebex.Security.Certificates.DistinguishedName subject,
            Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKey,
            Rebex.Security.Certificates.CertificateExtensionCollection extensions,
            System.DateTime effectiveDate,
            System.DateTime expirationDate)
        {
            signatureAlgorithm = signer.vajav;
            certificateInfo = new cfwxu(authority, serialNumber, subject, publicKey, signatureAlgorithm, new evtcm(effectiveDate, expirationDate));

            foreach (var extension in extensions)
            {
                certificateInfo.wkhmc.Add(extension);
            }

            // Encoding must happen after the extensions are added, because these exact bytes are
            // both signed and stored as the body.
            var encoded = kkkxa();
            var signatureBytes = signer.phvkn(encoded);

            tbsCertificate = new qraoa(encoded);
            // The second argument 0 is passed to lumge together with the raw signature bytes.
            signature = new lumge(signatureBytes, 0);
        }

        /// <summary>
        /// Encodes certificateInfo to a fresh byte array; rylhc runs before ToArray, after the body
        /// is written.
        /// </summary>
        internal byte[] kkkxa()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                var writer = new gxcsx(stream);
                writer.btenx();
                writer.kmhcy(certificateInfo);
                writer.ovuek();
                writer.rylhc();

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Decodes a certificate from bytes; any failure propagates as an exception.
        /// </summary>
        public isnrq(byte[] data)
        {
            mmqvf.dqtyf(this, data);
        }

        private isnrq()
        {
        }

        /// <summary>
        /// Like the byte constructor, but returns null instead of throwing when the first element
        /// carried the ynxqy tag: rxaer sets skipped and returns null, tbsCertificate stays null,
        /// bzrvn then throws, and that exception is swallowed here.
        /// </summary>
        public static isnrq vwydx(byte[] data)
        {
            var certificate = new isnrq();
            try
            {
                mmqvf.dqtyf(certificate, data);
                return certificate;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                if (certificate.skipped)
                {
                    return null;
                }
                throw;
            }
        }

        public byte[] qvacc()
        {
            return kifgr.zpzfg(certificateInfo.llljc);
        }

        public Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier vipmj
        {
            get
            {
                return signatureAlgorithm;
            }
        }

        public Rebex.Security.Certificates.DistinguishedName osoex
        {
            get
            {
                return certificateInfo.bmhor;
            }
        }

        public Rebex.Security.Certificates.DistinguishedName acedt
        {
            get
            {
                return certificateInfo.mudkm;
            }
        }

        public Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier zdxjd
        {
            get
            {
                return certificateInfo.olkih.Algorithm;
            }
        }

        public byte[] uhyck()
        {
            return certificateInfo.olkih.ToBytes();
        }

        public System.DateTime ynzdp
        {
            get
            {
                return certificateInfo.szggz.vmakk;
            }
        }

        public System.DateTime luvcb
        {
            get
            {
                return certificateInfo.szggz.qfntz;
            }
        }

        public Rebex.Security.Certificates.CertificateExtensionCollection taspm
        {
            get
            {
                return certificateInfo.wkhmc;
            }
        }

        /// <summary>
        /// Hashes the raw body bytes with the hash named by the outer signature algorithm.
        /// </summary>
        public byte[] rvfaz()
        {
            var hashAlgorithm = signatureAlgorithm.dlici(true);

            return HashingAlgorithm.ComputeHash(hashAlgorithm, tbsCertificate.nyaba);
        }

        /// <summary>
        /// Verifies the stored signature over the raw body bytes with the issuer's key, always
        /// using Pkcs signature format.
        /// </summary>
        public bool srujx(Rebex.Security.Certificates.Certificate issuer)
        {
            var parameters = new Rebex.Security.Cryptography.SignatureParameters
            {
                HashAlgorithm = signatureAlgorithm.dlici(true),
                Format = Rebex.Security.Cryptography.SignatureFormat.Pkcs
            };
            return issuer.VerifyMessage(tbsCertificate.nyaba, signature.czjkt, parameters);
        }

        public byte[] nyqzh()
        {
            return kifgr.zpzfg(signature.czjkt);
        }

        public int njnbk()
        {
            return certificateInfo.xbhcd();
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int index)
        {
            mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Each new child object is also stored in its field, so bzrvn can check afterwards which
        /// parts arrived.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    if (tag == qliey.ynxqy)
                    {
                        skipped = true;
                        return null;
                    }
                    tbsCertificate = new qraoa();
                    return tbsCertificate;

                case 1:
                    signatureAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
                    return signatureAlgorithm;

                case 2:
                    signature = new lumge();
                    return signature;
            }
            return default(yxqtu);
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Runs once all children are read: all three parts must be present, then the body bytes
        /// are decoded a second time into certificateInfo.
        /// </summary>
        void yxqtu.bzrvn()
        {
            if (tbsCertificate == null)
            {
                throw new System.Security.Cryptography.CryptographicException("TBSCertificate not found in certificate.");
            }
            if (signatureAlgorithm == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Signature algorithm not found in certificate.");
            }
            if (signature == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Signature not found in certificate.");
            }

            certificateInfo = new cfwxu();
            mmqvf.dqtyf(certificateInfo, tbsCertificate.nyaba);

            // Both identifiers are compared in encoded form, so the outer algorithm and the one
            // inside the body must encode to equivalent bytes, not merely be the same object.
            if (dafis.ckyrb(gxcsx.jbwia(signatureAlgorithm), gxcsx.jbwia(certificateInfo.idfny)) == false)
            {
                throw new System.Security.Cryptography.CryptographicException("Signature algorithms do not match.");
            }
        }

        /// <summary>
        /// Writes body, algorithm and signature in the same order rxaer reads them (indexes 0, 1,
        /// 2).
        /// </summary>
        void yxqtu.tofpd(gxcsx writer)
        {
            writer.bfwbq(tbsCertificate, signatureAlgorithm, signature);
        }
    }

    /// <summary>
    /// Validity period of a certificate: two zeyew values for the first and last moment the
    /// certificate is valid.
    /// </summary>
    internal class evtcm : yxqtu
    {
        private zeyew notBefore { get; set; }

        private zeyew notAfter { get; set; }

        /// <summary>
        /// Used when decoding; both fields stay null until rxaer fills them, so vmakk and qfntz
        /// must not be read before a successful decode.
        /// </summary>
        internal evtcm()
        {
        }

        internal evtcm(System.DateTime effectiveDate,
            System.DateTime expirationDate)
        {
            notBefore = new zeyew(effectiveDate);
            notAfter = new zeyew(expirationDate);
        }

        public System.DateTime vmakk
        {
            get
            {
                return notBefore.xgphn();
            }
        }

        public System.DateTime qfntz
        {
            get
            {
                return notAfter.xgphn();
            }
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int index)
        {
            mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Index 0 becomes the start date and index 1 the end date; other indexes are ignored.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    notBefore = new zeyew();
                    return notBefore;

                case 1:
                    notAfter = new zeyew();
                    return notAfter;
            }
            return default(yxqtu);
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Rejects input that ended before both dates were read.
        /// </summary>
        void yxqtu.bzrvn()
        {
            if (notBefore == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Effective date not found in certificate.");
            }
            if (notAfter == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Expiration date not found in certificate.");
            }
        }

        void yxqtu.tofpd(gxcsx writer)
        {
            writer.bfwbq(notBefore, notAfter);
        }
    }
}

namespace draralor
{
    /// <summary>
    /// List of pcuik entries built while decoding, with an indexer that exposes each entry as its
    /// ObjectIdentifier.
    /// </summary>
    internal class mxnld : Rebex.Security.Cryptography.CryptographicCollection<pcuik>, yxqtu
    {
        #region constructors

        internal mxnld()
            : base(qliey.xhsvy)
        {
        }

        #endregion

        #region yxqtu Members

        /// <summary>
        /// Every element, regardless of tag or index, is appended as a new pcuik.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            pcuik item = new pcuik();
            plotf.Add(item);
            return item;
        }

        #endregion yxqtu Members

        /// <exclude/>
        public new Rebex.Security.Cryptography.ObjectIdentifier this[int index]
        {
            get
            {
                return base[index].malhf;
            }
            // A null value throws; otherwise the identifier is wrapped in a new pcuik, replacing
            // the old entry at that index.
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                base[index] = new pcuik(value);
            }
        }
    }
}

namespace draralor
{
    /// <summary>
    /// Holds a single key identifier, stored as an aqmmx and read and written through an rjvwe
    /// wrapper with tag vyujs.
    /// </summary>
    internal class ixvhb : yxqtu
    {
        private aqmmx keyIdentifier;

        /// <summary>
        /// Returns null when no identifier was decoded or given.
        /// </summary>
        public byte[] ukhao
        {
            get
            {
                if (keyIdentifier != null)
                {
                    return keyIdentifier.pjqyl;
                }
                return null;
            }
        }

        internal ixvhb()
        {
        }

        public ixvhb(byte[] ski)
        {
            keyIdentifier = new aqmmx(ski);
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int index)
        {
            mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Only the element at index 0x10000 fills the identifier; any other element is ignored and
        /// gets null.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0x10000:
                    keyIdentifier = new aqmmx();
                    return new rjvwe(keyIdentifier, 0, qliey.vyujs);
            }
            return default(yxqtu);
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        void yxqtu.bzrvn()
        {
        }

        /// <summary>
        /// Writes the identifier through the same rjvwe wrapper rxaer uses, so encoding and
        /// decoding stay symmetric.
        /// </summary>
        void yxqtu.tofpd(gxcsx writer)
        {
            writer.bfwbq(new rjvwe(keyIdentifier, 0, qliey.vyujs));
        }
    }
}

namespace draralor
{
    /// <summary>
    /// Pair of an optional knpuq flag and an optional dafis length; either may be missing in the
    /// decoded data.
    /// </summary>
    internal class thfej : yxqtu
    {
        private knpuq isAuthority;

        private dafis pathLength;

        /// <summary>
        /// A missing flag counts as false.
        /// </summary>
        public bool nwqdh
        {
            get
            {
                if (isAuthority != null)
                {
                    return isAuthority.qjnnp();
                }
                return false;
            }
        }

        /// <summary>
        /// A missing length reads as int.MaxValue, so a comparison such as depth &lt;= soeaq passes
        /// for any depth.
        /// </summary>
        public int soeaq
        {
            get
            {
                if (pathLength != null)
                {
                    return pathLength.ivhoe();
                }
                return int.MaxValue;
            }
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int index)
        {
            mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Index 0 fills the flag and index 1 the length; other indexes are ignored.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    isAuthority = new knpuq();
                    return isAuthority;

                case 1:
                    pathLength = new dafis();
                    return pathLength;
            }
            return default(yxqtu);
        }

        void yxqtu.bzrvn()
        {
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Passes both fields to bfwbq, including ones that were never decoded and are still null.
        /// </summary>
        void yxqtu.tofpd(gxcsx writer)
        {
            writer.bfwbq(isAuthority, pathLength);
        }
    }
}
