/*
 * Wraps a native asymmetric key handle for one algorithm described by a kwwqv, and drives the
 * Windows CNG BCrypt calls exposed through jnrsv to import, export, generate, sign, verify,
 * encrypt, decrypt and derive shared key material. A key is either imported once, since a second
 * import throws, or generated lazily by axwps the first time an operation needs one. Two flags
 * record whether a key is loaded and whether it includes the private part, and qnivq and axwps
 * consult them before each native call. Every native output of unknown length is read with two
 * calls: one to learn the size, then one to fill a buffer of that size. Static helpers report
 * per-algorithm support through supportCache and run a one-time probe of key derivation.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor {
    [SecuritySafeCritical]
    internal abstract class hchpu : IDisposable, gliiv {
        /// <summary>
        /// Native key handle, filled through out parameters by import or generation and disposed in
        /// gixfi; bofee nulls this field on a temporary instance to take over its handle.
        /// </summary>
        private jnrsv.bga keyHandle;
        private readonly int keySize;
        private readonly string algorithmName;
        /// <summary>
        /// DetermineSupport wrapped by qsgsb.dfnof; mknxu calls it with a key made of the algorithm
        /// name and the current FIPS setting, so both take part in the lookup.
        /// </summary>
        private static readonly Func<CacheKey, gfant> supportCache = qsgsb.dfnof<gfant, CacheKey>(DetermineSupport);
        /// <summary>
        /// ExecutionAndPublication runs the probe at most once even with concurrent callers, and
        /// every later read returns that first result.
        /// </summary>
        private static readonly Lazy<bool> keyDerivationSupported = new Lazy<bool>(IsKeyDerivationSupported, LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// Empty handle passed as the import or export key argument of the BCrypt blob calls, so no
        /// second key is used to protect the blob.
        /// </summary>
        private static readonly jnrsv.bga nullHandle = new jnrsv.bga();
        private bool disposed;
        /// <summary>
        /// True only when the loaded key includes its private part; a public-only import leaves it
        /// false while hasKey is true.
        /// </summary>
        private bool hasPrivateKey;
        private bool hasKey;
        /// <summary>
        /// Copy of the private blob given to rrjht; gfhan clears it, and generated keys leave it
        /// unset.
        /// </summary>
        private byte[] privateKeyBlob;
        private kwwqv descriptor;
        private readonly dywdu keyFormatter;

        public abstract bool zewda(cyshb parameters);

        /// <summary>
        /// Lookup key for supportCache; equality and hashing cover both the name and the FIPS flag.
        /// </summary>
        private class CacheKey : IEquatable<CacheKey> {
            private string algorithmName;
            private bool useFipsAlgorithmsOnly;
            
            public CacheKey(string algorithmName, bool useFipsAlgorithmsOnly) {
                this.AlgorithmName = algorithmName;
                this.UseFipsAlgorithmsOnly = useFipsAlgorithmsOnly;
            }

            public string AlgorithmName {
                get { return algorithmName; }
                set { algorithmName = value; }
            }

            public bool UseFipsAlgorithmsOnly {
                get { return useFipsAlgorithmsOnly; }
                set { useFipsAlgorithmsOnly = value; }
            }
            
            public bool Equals(CacheKey other) {
                if (ReferenceEquals(null, other)) {
                    return false;
                }

                if (ReferenceEquals(this, other)) {
                    return true;
                }

                // string.Equals compares ordinally, so names differing only in case are different
                // keys, and two null names are equal.
                return string.Equals(AlgorithmName, other.AlgorithmName) && UseFipsAlgorithmsOnly == other.UseFipsAlgorithmsOnly;
            }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) {
                    return false;
                }

                if (ReferenceEquals(this, obj)) {
                    return true;
                }

                // Exact type comparison, so an instance of a derived type never equals a CacheKey.
                if (obj.GetType() != this.GetType()) {
                    return false;
                }

                return Equals((CacheKey) obj);
            }

            public override int GetHashCode() {
                // Example: for a name hashing to h with FIPS on, the result is (h * 397) ^ 1; with
                // FIPS off it is h * 397, and a null name gives 0 or 1.
                return ((AlgorithmName != null ? AlgorithmName.GetHashCode() : 0) * 397) ^ UseFipsAlgorithmsOnly.GetHashCode();
            }

            public static bool operator ==(CacheKey left, CacheKey right) {
                return Equals(left, right);
            }

            public static bool operator !=(CacheKey left, CacheKey right) {
                return !Equals(left, right);
            }
        }

        /// <summary>
        /// Keeps the native padding structure alive while its pointer is passed to BCrypt, and
        /// frees it at the end of the using block.
        /// </summary>
        private class PaddingInfo : IDisposable {
            private uint flags;
            private IntPtr paddingInfoPointer;
            private IDisposable paddingInfoObject;

            public PaddingInfo(IDisposable paddingInfo, IntPtr paddingInfoPtr, uint flags) {
                this.PaddingInfoObject = paddingInfo;
                this.PaddingInfoPointer = paddingInfoPtr;
                this.Flags = flags;
            }

            public uint Flags {
                get { return flags; }
                private set { flags = value; }
            }

            public IntPtr PaddingInfoPointer {
                get { return paddingInfoPointer; }
                private set { paddingInfoPointer = value; }
            }

            private IDisposable PaddingInfoObject {
                get { return paddingInfoObject; }
                set { paddingInfoObject = value; }
            }

            /// <summary>
            /// With no padding object there is nothing to free, and the pointer is already zero as
            /// CreatePaddingInfo builds it.
            /// </summary>
            public void Dispose() {
                if (this.PaddingInfoObject == null) {
                    return;
                }

                this.PaddingInfoObject.Dispose();
                this.PaddingInfoObject = null;
                this.PaddingInfoPointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Name, key size and formatter are read once from the descriptor here; the descriptor
        /// itself stays reachable through qlmed for blob types and the provider.
        /// </summary>
        protected hchpu(kwwqv algorithmDescriptor) {
            if (algorithmDescriptor == null) {
                throw new ArgumentNullException("algorithmDescriptor");
            }

            this.descriptor = algorithmDescriptor;
            this.algorithmName = algorithmDescriptor.nutzx.voxqv;
            this.keySize = algorithmDescriptor.ruyaj.hbejr.pjggj;
            this.keyFormatter = algorithmDescriptor.ruyaj.gfain;
        }

        /// <summary>
        /// Every accessor below calls rsaxt first, so any use after Dispose throws
        /// ObjectDisposedException.
        /// </summary>
        public kwwqv qlmed {
            get {
                this.rsaxt();
                return this.descriptor;
            }

            private set {
                this.rsaxt();
                this.descriptor = value;
            }
        }

        public virtual AsymmetricKeyAlgorithmId yhlnp {
            get {
                this.rsaxt();
                return this.qlmed.jquqi;
            }
        }

        public virtual string jparr {
            get {
                this.rsaxt();
                return this.algorithmName;
            }
        }

        public virtual int KeySize {
            get {
                this.rsaxt();
                return this.keySize;
            }
        }

        public virtual dywdu usffi {
            get {
                this.rsaxt();
                return this.keyFormatter;
            }
        }

        protected virtual bool gnjns {
            get {
                this.rsaxt();
                return this.hasKey;
            }
            private set {
                this.rsaxt();
                this.hasKey = value;
            }
        }

        protected virtual bool mlerz {
            get {
                this.rsaxt();
                return this.hasPrivateKey;
            }
            private set {
                this.rsaxt();
                this.hasPrivateKey = value;
            }
        }

        protected virtual byte[] ccaed {
            get {
                this.rsaxt();
                return this.privateKeyBlob;
            }
            set {
                this.rsaxt();
                this.privateKeyBlob = value;
            }
        }

        /// <summary>
        /// Imports a raw public blob; throws through avwig if any key, public or private, is
        /// already loaded.
        /// </summary>
        public virtual void vfcsu(byte[] rgbPublicKey) {
            this.rsaxt();
            if (this.jixig()) {
                hchpu.avwig();
            }

            this.gfhan(rgbPublicKey);
        }

        /// <summary>
        /// Imports a raw private blob, keeps a copy and marks both flags. The import happens before
        /// the copy, so a rejected blob is never stored.
        /// </summary>
        public virtual void rrjht(byte[] rgbPrivateKey) {
            this.rsaxt();
            if (this.jixig()) {
                hchpu.avwig();
            }

            this.ddnog(rgbPrivateKey);
            // Cloned so later changes to the caller's array do not alter the stored blob.
            this.ccaed = (byte[]) rgbPrivateKey.Clone();
            this.MarkKeyPairPresent();
        }

        /// <summary>
        /// The formatter converts the structure to a raw blob; the duplicate-key check happens
        /// inside rrjht.
        /// </summary>
        public virtual void ffchl(PrivateKeyInfo privateKeyInfo) {
            this.rsaxt();
            var array = this.usffi.ntpzf(privateKeyInfo);
            this.rrjht(array);
        }

        public virtual bool xfczy(uunrr parameters) {
            return false;
        }

        /// <summary>
        /// gixfi runs before the flag is set, so the disposal guard does not block it.
        /// </summary>
        public void Dispose() {
            this.gixfi(true);
            this.disposed = true;
        }

        /// <summary>
        /// Same as vfcsu, but the public key arrives as a structure that the formatter turns into a
        /// raw blob first.
        /// </summary>
        public virtual void rlxix(PublicKeyInfo publicKeyInfo) {
            this.rsaxt();
            if (this.jixig()) {
                hchpu.avwig();
            }

            var array = this.usffi.xyoir(publicKeyInfo);
            this.gfhan(array);
        }

        /// <summary>
        /// Export goes through odbum, which generates a new key pair if none is loaded yet.
        /// </summary>
        public virtual PublicKeyInfo ycvxy() {
            this.rsaxt();
            var array = this.odbum();
            return this.usffi.ufhbc(array);
        }

        /// <summary>
        /// Export goes through qnivq, so a public-only key throws, while an empty instance first
        /// generates a key pair.
        /// </summary>
        public virtual PrivateKeyInfo saajq(bool getSeed) {
            this.rsaxt();
            var array = this.opmlr();
            return this.usffi.ufnqg(array);
        }

        public virtual System.Security.Cryptography.CspParameters bvwvw() {
            this.rsaxt();
            return null;
        }

        /// <summary>
        /// Loads a public-only key: the stored private blob is dropped and only hasKey is set.
        /// </summary>
        protected void gfhan(byte[] rgbPublicKey) {
            this.jtber(rgbPublicKey);
            this.ccaed = null;
            this.gnjns = true;
            this.mlerz = false;
        }

        /// <summary>
        /// Signs a precomputed hash with the private key, generating a key pair first if none is
        /// loaded; the padding comes from CreatePaddingInfo.
        /// </summary>
        protected virtual byte[] eqcec(byte[] rgbHash, cyshb signVerifyParameters) {
            if (rgbHash == null) {
                throw new ArgumentNullException("hash");
            }

            if ((signVerifyParameters == null ? 0 : 1) == 0) {
                throw new ArgumentNullException("signVerifyParameters");
            }

            this.qnivq();
            using (var padding = this.CreatePaddingInfo(signVerifyParameters)) {
                int num;
                // The first call passes a null output buffer to learn the signature size in num;
                // the second fills an array of exactly that size.
                var num2 = jnrsv.BCryptSignHash(this.keyHandle, padding.PaddingInfoPointer, rgbHash, rgbHash.Length, null, 0, out num,
                    padding.Flags);
                jnrsv.usxkn(num2);
                var array = new byte[num];
                num2 = jnrsv.BCryptSignHash(this.keyHandle, padding.PaddingInfoPointer, rgbHash, rgbHash.Length, array, array.Length,
                    out num,
                    padding.Flags);
                jnrsv.usxkn(num2);
                return array;
            }
        }

        /// <summary>
        /// Returns false for a signature that does not match; other native failures are passed on.
        /// </summary>
        protected virtual bool okibh(byte[] rgbHash, byte[] rgbSignature, cyshb signVerifyParameters) {
            if (rgbHash == null) {
                throw new ArgumentNullException("hash");
            }

            if ((rgbSignature == null ? 0 : 1) == 0) {
                throw new ArgumentNullException("signature");
            }

            if ((signVerifyParameters == null ? 0 : 1) == 0) {
                throw new ArgumentNullException("signVerifyParameters");
            }

            // Only the public part is needed, but with no key loaded a new pair is generated, so
            // the signature is checked against a fresh key.
            this.axwps();
            using (var padding = this.CreatePaddingInfo(signVerifyParameters)) {
                var num = jnrsv.BCryptVerifySignature(this.keyHandle, padding.PaddingInfoPointer, rgbHash, rgbHash.Length,
                    rgbSignature, rgbSignature.Length, padding.Flags);
                // These two status values mean the check failed and become false; any other status
                // goes to jnrsv.usxkn as after every native call here.
                if (num == 3221266432u || num == 3221225485u) {
                    return false;
                }

                jnrsv.usxkn(num);
            }

            return true;
        }

        protected virtual byte[] opmlr() {
            var array = this.ExportPrivateKeyBlob();
            return array;
        }

        /// <summary>
        /// Exports the public blob with the descriptor's public export type, using the two-call
        /// size pattern.
        /// </summary>
        protected virtual byte[] odbum() {
            this.axwps();
            var num = jnrsv.BCryptExportKey(this.keyHandle, hchpu.nullHandle, this.GetPublicExportBlobType(), null, 0u, out var num2, 0u);
            jnrsv.usxkn(num);
            var array = new byte[num2];
            num = jnrsv.BCryptExportKey(this.keyHandle, hchpu.nullHandle, this.GetPublicExportBlobType(), array, num2, out num2, 0u);
            jnrsv.usxkn(num);
            return array;
        }

        /// <summary>
        /// Only the managed path releases the handle; a finalizer-style call with false does
        /// nothing.
        /// </summary>
        protected virtual void gixfi(bool disposing) {
            if (!disposing) {
                return;
            }

            if (this.keyHandle != null) {
                this.keyHandle.Dispose();
            }
        }

        /// <summary>
        /// Opens the algorithm provider only for the duration of generation; the resulting key
        /// handle outlives it.
        /// </summary>
        protected virtual void qergw(object parameters = null) {
            using (var provider = new jxslv(this.GetAlgorithmProvider())) {
                var num = jnrsv.BCryptGenerateKeyPair(provider, out this.keyHandle, this.KeySize, 0u);
                jnrsv.usxkn(num);
                // qybep runs between generation and finalization, the only point where the pending
                // key can still be configured.
                this.qybep(this.keyHandle, parameters);
                num = jnrsv.BCryptFinalizeKeyPair(this.keyHandle, 0u);
                jnrsv.usxkn(num);

                this.MarkKeyPairPresent();
            }
        }

        /// <summary>
        /// Hook for derived types to set key properties before finalization; the base does nothing.
        /// </summary>
        protected virtual void qybep(jnrsv.bga keyPair, object parameters) {
        }

        /// <summary>
        /// Builds a deriver from this private key and a peer's raw public key; pgqsz must turn the
        /// raw bytes into an import blob.
        /// </summary>
        protected virtual KeyMaterialDeriver bofee(byte[] otherRawPublicKey) {
            if ((otherRawPublicKey == null ? 0 : 1) == 0) {
                throw new ArgumentNullException("otherRawPublicKey");
            }

            this.qnivq();
            var rgbPublicKey = this.pgqsz(otherRawPublicKey);
            jnrsv.bga otherHandle;
            // A temporary instance of the same algorithm imports the peer key so the usual import
            // path and blob type are reused.
            using (var other = this.qlmed.xhvfz()) {
                other.vfcsu(rgbPublicKey);
                otherHandle = other.keyHandle;
                // Nulling the field detaches the handle, so disposing the temporary instance
                // leaves it open for ftsec.
                other.keyHandle = null;
            }

            return new ftsec(this.keyHandle, otherHandle);
        }

        /// <summary>
        /// Encrypts with the loaded key through Transform; an empty input returns an empty array
        /// without any native call.
        /// </summary>
        protected virtual byte[] uwazx(byte[] rgb, uunrr parameters) {
            if (rgb == null) {
                throw new ArgumentNullException("rgb");
            }

            if ((rgb.Length == 0 ? 0 : 1) == 0) {
                return new byte[0];
            }

            var transform = new jnrsv.bfg(jnrsv.BCryptEncrypt);
            return this.Transform(rgb, parameters, transform);
        }

        /// <summary>
        /// Decrypts through Transform, with the same null and empty rules as uwazx.
        /// </summary>
        protected byte[] cymri(byte[] rgb, uunrr parameters) {
            if (rgb == null) {
                throw new ArgumentNullException("rgb");
            }

            if ((rgb.Length == 0 ? 0 : 1) == 0) {
                return new byte[0];
            }

            var transform = new jnrsv.bfg(jnrsv.BCryptDecrypt);
            return this.Transform(rgb, parameters, transform);
        }

        /// <summary>
        /// Imports a private blob using the descriptor's private import type; the handle is written
        /// straight into keyHandle.
        /// </summary>
        protected virtual void ddnog(byte[] rgbPrivateKey) {
            using (var provider = new jxslv(this.GetAlgorithmProvider())) {
                var num = jnrsv.BCryptImportKeyPair(provider, hchpu.nullHandle, this.GetPrivateImportBlobType(), out this.keyHandle,
                    rgbPrivateKey, rgbPrivateKey.Length, 0u);
                jnrsv.usxkn(num);
            }
        }

        /// <summary>
        /// Shared body of encryption and decryption: chooses padding, then runs the given BCrypt
        /// function twice to size and fill the output.
        /// </summary>
        private byte[] Transform(byte[] rgb, uunrr parameters, jnrsv.bfg transform) {
            // SHA-224 is rejected here whether or not the ohqzs padding is selected.
            switch (parameters.cinzm) {
                case HashingAlgorithmId.SHA224:
                    throw new CryptographicException(
                        "RSA/OAEP with SHA-224 is not supported for this key.");
            }

            // The ohqzs padding requires pvqnf and cinzm to match; any other padding passes a zero
            // pointer.
            var flag = parameters.vhiuh == kbjsl.ohqzs;
            slksf oaepPadding;
            if (flag) {
                if (parameters.pvqnf != parameters.cinzm) {
                    throw new CryptographicException(
                        "RSA/OAEP with mismatched hash algorithms is not supported for this key.");
                }

                oaepPadding = new slksf(parameters.cinzm, parameters.xwsgd);
            }
            else {
                oaepPadding = null;
            }

            // A using block on a null reference is allowed and simply disposes nothing.
            using (oaepPadding) {
                var num = oaepPadding == null ? new jnrsv.bgc(IntPtr.Zero) : (jnrsv.bgc) oaepPadding;
                // The flag value must match the padding structure passed in num.
                var num2 = flag ? 4u : 2u;
                int num3;
                var num4 = transform(this.keyHandle, rgb, rgb.Length, num, null, 0, null, 0, out num3, num2);
                jnrsv.usxkn(num4);
                var array = new byte[num3];
                num4 = transform(this.keyHandle, rgb, rgb.Length, num, null, 0, array, num3, out num3, num2);
                jnrsv.usxkn(num4);
                return array;
            }
        }

        /// <summary>
        /// Imports a public blob using the descriptor's public import type.
        /// </summary>
        protected virtual void jtber(byte[] rgbPublicKey) {
            using (var provider = new jxslv(this.GetAlgorithmProvider())) {
                var num = jnrsv.BCryptImportKeyPair(provider, hchpu.nullHandle, this.GetPublicImportBlobType(), out this.keyHandle,
                    rgbPublicKey, rgbPublicKey.Length, 0u);
                jnrsv.usxkn(num);
            }
        }

        /// <summary>
        /// Ensures a private key is available. An empty instance gets a freshly generated pair,
        /// while an instance holding only a public import throws.
        /// </summary>
        protected virtual void qnivq() {
            if (this.jixig() && this.mlerz) {
                return;
            }

            this.axwps();
            if (!this.mlerz) {
                throw new InvalidOperationException("Private key not available.");
            }
        }

        /// <summary>
        /// Generates a key pair only when no key of either kind is loaded.
        /// </summary>
        protected virtual void axwps() {
            this.rsaxt();
            if (!this.jixig()) {
                this.qergw();
            }
        }

        /// <summary>
        /// True when any key, public or private, is loaded.
        /// </summary>
        protected virtual bool jixig() {
            this.rsaxt();
            return this.gnjns || this.mlerz;
        }

        /// <summary>
        /// Disposal guard called at the start of nearly every member.
        /// </summary>
        protected virtual void rsaxt() {
            if (this.disposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        /// <summary>
        /// Support is computed for the name combined with the current FIPS setting, so changing
        /// that setting gives a different key.
        /// </summary>
        internal static gfant mknxu(string algorithmName) {
            return hchpu.supportCache(new CacheKey(algorithmName,
                CryptoHelper.UseFipsAlgorithmsOnly));
        }

        internal static bool irksu() {
            return hchpu.keyDerivationSupported.Value;
        }

        /// <summary>
        /// Always throws; called by import methods when a key is already loaded.
        /// </summary>
        protected static void avwig() {
            throw new InvalidOperationException("Key already present.");
        }

        private string GetPrivateExportBlobType() {
            return this.qlmed.ruyaj.zvdii;
        }

        private string GetPrivateImportBlobType() {
            return this.qlmed.ruyaj.pwssr;
        }

        /// <summary>
        /// Generated and private-imported keys both set the two flags together.
        /// </summary>
        private void MarkKeyPairPresent() {
            this.gnjns = true;
            this.mlerz = true;
        }

        private string GetPublicExportBlobType() {
            return this.qlmed.ruyaj.izkdm;
        }

        private string GetPublicImportBlobType() {
            return this.qlmed.ruyaj.giewn;
        }

        /// <summary>
        /// Uses qnivq first, so only a full key pair can be exported.
        /// </summary>
        private byte[] ExportPrivateKeyBlob() {
            this.qnivq();
            var num = jnrsv.BCryptExportKey(this.keyHandle, hchpu.nullHandle, this.GetPrivateExportBlobType(), null, 0u, out var num2, 0u);
            jnrsv.usxkn(num);
            var array = new byte[num2];
            num = jnrsv.BCryptExportKey(this.keyHandle, hchpu.nullHandle, this.GetPrivateExportBlobType(), array, num2, out num2, 0u);
            jnrsv.usxkn(num);
            return array;
        }

        /// <summary>
        /// Maps the parameters to a padding object, its native pointer and the flag value for the
        /// sign and verify calls.
        /// </summary>
        private PaddingInfo CreatePaddingInfo(cyshb signVerifyParameters) {
            var paddingMode = signVerifyParameters.owuht;
            var num = (int) paddingMode;
            // An owuht value of -1 means no padding: null object, zero pointer and flags 0.
            if (num != -1) {
                // SHA-224 is rejected before the branch, so it fails for the fviou mode as well as
                // the other modes.
                if (signVerifyParameters.zsldd == SignatureHashAlgorithm.SHA224) {
                    throw new CryptographicException(
                        "RSA/PSS with SHA-224 is not supported for this key.");
                }

                if (signVerifyParameters.owuht == tqgby.fviou) {
                    var pkcs1Padding = new abjsd(signVerifyParameters.zsldd);
                    return new PaddingInfo(pkcs1Padding, pkcs1Padding.dasga(), 2u);
                }

                // Outside fviou mode, zsldd and cgmmk must name the same hash, otherwise the
                // request throws.
                if (signVerifyParameters.zsldd != signVerifyParameters.cgmmk) {
                    throw new CryptographicException(
                        "RSA/PSS with mismatched hash algorithms is not supported for this key.");
                }

                var pssPadding = new ktzch(signVerifyParameters.zsldd,
                    signVerifyParameters.keqes);
                return new PaddingInfo(pssPadding, pssPadding.tbwpa(), 8u);
            }

            return new PaddingInfo(null, IntPtr.Zero, 0u);
        }

        private rfucv GetAlgorithmProvider() {
            return this.qlmed.tjzvr;
        }

        /// <summary>
        /// Returns cmnvg when CryptoHelper.clkoe is false or the descriptor is missing or lacks
        /// ocloa, lodwp for an "ecdh-" name when the derivation probe fails, and fetvu otherwise.
        /// </summary>
        private static gfant DetermineSupport(CacheKey key) {
            if (!CryptoHelper.clkoe) {
                return gfant.cmnvg;
            }

            var name = key.AlgorithmName;
            var algorithm = kwwqv.jdhzy(name);
            if (algorithm == null || !algorithm.ocloa) {
                return gfant.cmnvg;
            }

            // Ordinal prefix test, so an upper-case "ECDH-" name skips this check and yields
            // fetvu.
            if (name.StartsWith("ecdh-", StringComparison.Ordinal) && !hchpu.irksu()) {
                return gfant.lodwp;
            }

            return gfant.fetvu;
        }

        /// <summary>
        /// Probes derivation by creating two keys for ecdh-sha2-nistp256 and deriving with
        /// TRUNCATE; any CryptographicException, or a missing or unflagged descriptor, gives false.
        /// </summary>
        private static bool IsKeyDerivationSupported() {
            var algorithm = kwwqv.jdhzy("ecdh-sha2-nistp256");
            if (algorithm == null || !algorithm.ocloa) {
                return false;
            }

            try {
                using (var local = new igctc(algorithm)) {
                    using (var remote = new igctc(algorithm)) {
                        var remotePublicKey = remote.ycvxy().ToBytes();
                        using (var keyMaterialDeriver = local.fwldr(remotePublicKey)) {
                            var parameters = new KeyDerivationParameters();
                            parameters.KeyDerivationFunction = "TRUNCATE";
                            var keyDerivationParameters = parameters;
                            keyMaterialDeriver.DeriveKeyMaterial(keyDerivationParameters);
                            return true;
                        }
                    }
                }
            }
            catch (CryptographicException) {
                return false;
            }
        }
        
        /// <summary>
        /// Returns null when the derivation probe failed; otherwise derives with TRUNCATE from the
        /// peer's raw public key.
        /// </summary>
        protected virtual byte[] hrlda(byte[] otherRawPublicKey) {
            if (!hchpu.irksu()) {
                return null;
            }

            using (var keyMaterialDeriver = this.bofee(otherRawPublicKey)) {
                var parameters = new KeyDerivationParameters();
                parameters.KeyDerivationFunction = "TRUNCATE";
                var keyDerivationParameters = parameters;
                var array = keyMaterialDeriver.DeriveKeyMaterial(keyDerivationParameters);
                // Reversed in place, so the caller receives the bytes in the opposite order to
                // DeriveKeyMaterial's output.
                Array.Reverse(array);
                return array;
            }
        }

        /// <summary>
        /// Called by bofee to turn the peer's raw key into an import blob; here it always throws,
        /// so derivation fails unless a derived type overrides it.
        /// </summary>
        protected virtual byte[] pgqsz(byte[] rawPublicKey) {
            throw new CryptographicException("Key derivation is not supported by this algorithm.");
        }
    }
}
