using System;
using System.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Base class of symmetric block ciphers that use BCrypt built-in transformations.
    /// </summary>
    internal abstract class lzcws : geobu
    {
        /// <summary>
        /// Every key, IV and transform of this instance is built from this descriptor; it never
        /// changes after construction.
        /// </summary>
        private readonly pubjo descriptor;
        private byte[] currentIV;
        private byte[] currentKey;
        private int keySize;

        /// <summary>
        /// Initializes a new instance of the <see cref="lzcws"/> class.
        /// </summary>
        /// <param name="algName">Name of the algorithm.</param>
        /// <param name="cipherMode">The cipher mode.</param>
        internal lzcws(rfucv algName, CipherMode cipherMode)
        {
            if (algName == null)
            {
                throw new ArgumentNullException("algName");
            }

            // A null result means the algorithm and mode pair has no descriptor, reported as a bad
            // argument rather than a null one.
            descriptor = pubjo.ctpsb(algName, cipherMode);
            if (descriptor == null)
            {
                throw new ArgumentException("algName");
            }

            // The key size starts at the descriptor's default, so a key can be generated before
            // any key or size is set.
            InitializeKeySize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="lzcws"/> class.
        /// </summary>
        /// <param name="bCryptSymmetricAlgorithmDescriptor">Descriptor of the underlying symmetric algorithm.</param>
        internal lzcws(pubjo bCryptSymmetricAlgorithmDescriptor)
        {
            if (bCryptSymmetricAlgorithmDescriptor == null)
            {
                throw new ArgumentNullException("bCryptSymmetricAlgorithmDescriptor");
            }

            descriptor = bCryptSymmetricAlgorithmDescriptor;
            InitializeKeySize();
        }

        /// <summary>
        /// Gets the block sizes supported by the algorithm.
        /// </summary>
        public virtual KeySizes[] mfjcj
        {
            get
            {
                return descriptor.opflh;
            }
        }

        /// <summary>
        /// Gets the descriptor of the underlying algorithm.
        /// </summary>
        public virtual pubjo tgddq
        {
            get
            {
                return descriptor;
            }
        }

        /// <summary>
        /// Gets or sets the secret key; a key is generated when none is set.
        /// </summary>
        public virtual byte[] itysx
        {
            get
            {
                // Reading the key with none set generates and keeps a new one, so later reads
                // return the same key.
                EnsureKey();
                return currentKey;
            }

            set
            {
                // Setting the key also sets the key size from the key's byte length, and that
                // setter passes the size to the descriptor first, so an unsupported key length
                // fails here.
                if (value != null)
                {
                    oscfm = skbaf.sinra(value.Length);
                }

                // A null key is stored as is; the next read then generates a fresh key.
                currentKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the key size.
        /// </summary>
        public virtual int oscfm
        {
            get
            {
                return keySize;
            }

            set
            {
                // The descriptor sees the size before it is stored, so a size it rejects leaves
                // the old value in place.
                descriptor.lrmcl(value);
                keySize = value;
            }
        }

        /// <summary>
        /// Gets or sets the initialization vector; one is generated when none is set.
        /// </summary>
        public virtual byte[] fhnkj
        {
            get
            {
                // Reading the IV with none set generates and keeps one, so encryptor and decryptor
                // created afterwards share it.
                EnsureIV();
                return currentIV;
            }

            set
            {
                // Null passes this check, which clears the IV so that the next read generates a
                // new one.
                if (!vhsje(value))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                currentIV = value;
            }
        }

        /// <summary>
        /// Gets the key sizes supported by the algorithm.
        /// </summary>
        public virtual KeySizes[] ttigt
        {
            get
            {
                return descriptor.exswo;
            }
        }

        /// <summary>
        /// Creates a decryptor with the current key and initialization vector.
        /// </summary>
        public virtual ICryptoTransform qmbjg()
        {
            // Reading the properties here may generate a key and IV on first use.
            return tnlgi(itysx, fhnkj);
        }

        /// <summary>
        /// Creates a decryptor with the given key and initialization vector.
        /// </summary>
        public virtual ICryptoTransform tnlgi(byte[] rgbKey, byte[] rgbIV)
        {
            return uonhx(curvx.wqshs, rgbKey, rgbIV);
        }

        /// <summary>
        /// Creates an encryptor with the current key and initialization vector.
        /// </summary>
        public virtual ICryptoTransform tudpx()
        {
            return pedcm(itysx, fhnkj);
        }

        /// <summary>
        /// Creates an encryptor with the given key and initialization vector.
        /// </summary>
        public virtual ICryptoTransform pedcm(byte[] rgbKey, byte[] rgbIV)
        {
            return uonhx(curvx.racbv, rgbKey, rgbIV);
        }

        /// <summary>
        /// Generates a new initialization vector.
        /// </summary>
        public virtual void loqsb()
        {
            fhnkj = descriptor.xbqsx();
        }

        /// <summary>
        /// Generates a new secret key.
        /// </summary>
        public virtual void qcxty()
        {
            // The stored key size goes through skbaf.chqan before the descriptor makes the key, so
            // the argument is a converted form of that size.
            itysx = descriptor.dgsuq(skbaf.chqan(oscfm));
        }

        /// <summary>
        /// Checks whether the initialization vector has an acceptable size.
        /// </summary>
        protected virtual bool vhsje(byte[] value)
        {
            // Null is accepted so a caller can clear the IV; any other length must equal the
            // descriptor's zugir.
            return value == null || value.Length == descriptor.zugir;
        }

        /// <summary>
        /// Creates a BCrypt transform for the given mode, key and initialization vector.
        /// </summary>
        internal virtual ICryptoTransform uonhx(curvx mode, byte[] key, byte[] iv)
        {
            // A new transform is made on each call, and the key length passed is the array length,
            // so the key size property is not used here.
            return new fyxmv(new txkod(descriptor.pitly(), mode, key, key.Length, iv, descriptor.zugir));
        }

        private void InitializeKeySize()
        {
            keySize = descriptor.yyskg();
        }

        private void EnsureKey()
        {
            if (currentKey == null)
            {
                qcxty();
            }
        }

        private void EnsureIV()
        {
            if (currentIV == null)
            {
                loqsb();
            }
        }
    }

    /// <summary>
    /// Specifies the symmetric block cipher that supports cipher mode CBC, and uses BCrypt built-in stream transformations.
    /// </summary>
    internal class jeghe : lzcws
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="jeghe"/> class.
        /// </summary>
        internal jeghe() : base(rfucv.xlhkf, CipherMode.CBC) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="jeghe"/> class.
        /// </summary>
        /// <param name="bCryptSymmetricAlgorithmDescriptor">Descriptor of the underlying symmetric algorithm.</param>
        internal jeghe(pubjo bCryptSymmetricAlgorithmDescriptor) : base(bCryptSymmetricAlgorithmDescriptor) { }
    }

    /// <summary>
    /// Specifies the symmetric block cipher that supports cipher mode ECB, and uses BCrypt built-in stream transformations.
    /// </summary>
    internal class qlpje : lzcws
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="qlpje"/> class.
        /// </summary>
        internal qlpje() : base(rfucv.xlhkf, CipherMode.ECB) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="qlpje"/> class.
        /// </summary>
        /// <param name="bCryptSymmetricAlgorithmDescriptor">Descriptor of the underlying symmetric algorithm.</param>
        internal qlpje(pubjo bCryptSymmetricAlgorithmDescriptor) : base(bCryptSymmetricAlgorithmDescriptor) { }

        /// <summary>
        /// Creates a symmetric BCrypt transform with the specified key; the initialization vector is not used.
        /// </summary>
        /// <param name="iv">The initialization vector (IV), ignored in ECB mode.</param>
        /// <param name="key">The secret key to use for the symmetric algorithm.</param>
        /// <param name="mode">Encryption or decryption.</param>
        /// <returns>A symmetric transform that uses the given key.</returns>
        internal override ICryptoTransform uonhx(curvx mode, byte[] key, byte[] iv)
        {
            // The IV is dropped so an ECB transform never receives one, whatever the caller
            // passes.
            return base.uonhx(mode, key, null);
        }
    }

    /// <summary>
    /// Represents the BCrypt implementation of the Advanced Encryption Standard (AES)
    /// algorithm that uses Galois/Counter Mode (GCM) chaining mode.
    /// </summary>
    internal class bimsw : lzcws, sfegj
    {
        #region Fields
    
        #region Internal Constants

        /// <summary>
        /// Error message when if nonce (initialization vector) is not 12 bytes.
        /// </summary>
        public const string okuwx = "AesGcmBcryptAlgorithm  - Nonce (IV) should have size 12 bytes.";

        #endregion

        #region Private Fields

        /// <summary>
        /// The tag size is kept between 1 and 16 by the jnhco setter.
        /// </summary>
        private int tagSize;
        /// <summary>
        /// Despite its name this field is what fplnr gets and sets, and it is passed to transforms
        /// as their authentication tag.
        /// </summary>
        private byte[] nonce;
        private byte[] associatedData;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="bimsw"/> class.
        /// </summary>
        public bimsw()
            : base(pubjo.yofdz(rfucv.xlhkf, "ChainingModeGCM"))
        {
            // Sets the tag size to 16 and clears fplnr.
            InitializeDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="bimsw"/> class.
        /// </summary>
        /// <param name="descriptor">Descriptor of the underlying symmetric algorithm.</param>
        public bimsw(pubjo descriptor)
            : base(descriptor)
        {
            InitializeDefaults();
        }

        #endregion

        #region Public Methods and Properties

        #region IAuthenticatedSymmetricAlgorithm Members

        /// <summary>
        /// Gets or sets the value handed to created transforms as their authentication tag.
        /// When not set, encryptors get a random 16 byte value.
        /// </summary>
        public virtual byte[] fplnr
        {
            get
            {
                return nonce;
            }

            set
            {
                nonce = value;
            }
        }

        /// <summary>
        /// Gets or sets the expected size of the authentication tag in bytes, from 1 to 16.
        /// </summary>
        /// <value>
        /// The expected size of the authentication tag in bytes.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">value</exception>
        public virtual int jnhco
        {
            get
            {
                return tagSize;
            }

            set
            {
                // Allowed range is 1 to 16 bytes; 0, negative values and anything over 16 throw.
                if (value <= 0 || value > 16)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                tagSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the associated data handed to created transforms.
        /// </summary>
        /// <value>
        /// The associated data.
        /// </value>
        public virtual byte[] nquce
        {
            get
            {
                return associatedData;
            }

            set
            {
                associatedData = value;
            }
        }

        /// <summary>
        /// Creates a Galois/Counter Mode (GCM) authenticated encryptor.
        /// </summary>
        /// <param name="rgbKey">
        /// Secret key used by symmetric algorithm.
        /// </param>
        /// <param name="parameters">
        /// Additional algorithm-specific parameters for authenticated encryption operation.
        /// </param>
        /// <returns>
        /// Instance of authenticated symmetric encryptor.
        /// </returns>
        public virtual ioimn vzpth(byte[] rgbKey, gfzld parameters)
        {
            // Only the tag size in parameters is used; no IV, tag value or associated data is
            // passed from here.
            return CreateAuthenticatedTransform(curvx.racbv, rgbKey, parameters);
        }

        /// <summary>
        /// Creates a Galois/Counter Mode (GCM) authenticated decryptor.
        /// </summary>
        /// <param name="rgbKey">
        /// Secret key used by symmetric algorithm.
        /// </param>
        /// <param name="parameters">
        /// Additional algorithm-specific parameters for authenticated decryption operation.
        /// </param>
        /// <returns>
        /// Instance of authenticated symmetric decryptor.
        /// </returns>
        public virtual blxyy xxunz(byte[] rgbKey, gfzld parameters)
        {
            return CreateAuthenticatedTransform(curvx.wqshs, rgbKey, parameters);
        }

        #endregion

        #region Base Overrides

        /// <exclude />
        public override void loqsb()
        {
            // GCM IVs here are always 12 bytes, not the descriptor's block-sized IV.
            fhnkj = tgddq.eyknb(12);
        }

        /// <exclude />
        protected override bool vhsje(byte[] value)
        {
            // Matches loqsb: the only accepted non-null IV length is 12 bytes.
            return value == null || value.Length == 12;
        }

        internal override ICryptoTransform uonhx(curvx mode, byte[] key, byte[] iv)
        {
            // When fplnr is not set, encryptors get a random 16-byte tag buffer and decryptors get
            // null.
            byte[] nonceData = fplnr ?? CreateNonce(mode);

            // Unlike the authenticated path, this passes the instance's IV, tag size and
            // associated data.
            return CreateTransform(mode, key, iv, jnhco, nonceData, nquce);
        }

        #endregion

        #endregion

        #region Private Methods

        private byte[] CreateNonce(curvx mode)
        {
            // With fplnr set, or when decrypting, fplnr is returned; in the decrypt case that
            // value is null.
            if (fplnr != null || mode == curvx.wqshs)
            {
                return fplnr;
            }

            return tgddq.afxie(16);
        }

        private void InitializeDefaults()
        {
            fplnr = null;
            // Sets 16 through the checked setter, the largest allowed tag size.
            jnhco = 16;
        }

        private bzist CreateAuthenticatedTransform(curvx mode, byte[] rgbKey, gfzld parameters)
        {
            if (rgbKey == null)
            {
                throw new ArgumentNullException("rgbKey");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Passes the size derived from the key's length to the descriptor so that a key of
            // unsupported length fails before a key handle is made.
            tgddq.lrmcl(skbaf.sinra(rgbKey.Length));
            // The IV, tag and associated data are null here; they are set later on the transform
            // itself.
            return CreateTransform(mode, rgbKey, null, parameters.yjjld, null, null);
        }

        private bzist CreateTransform(curvx mode, byte[] rgbKey, byte[] iv, int tagSize, byte[] authTag, byte[] associatedData)
        {
            // The last argument is fixed at 16 here rather than taken from the descriptor.
            txkod transformParams = new txkod(tgddq.pitly(), mode, rgbKey, rgbKey.Length, iv, 16);

            return new bzist(new dmkaa(transformParams, authTag, tagSize, associatedData));
        }

        #endregion
    }
}
