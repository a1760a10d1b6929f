using System;

namespace draralor
{
    /// <summary>
    /// Specifies additional encryption/decryption parameters specific to
    /// Counter and Galois Counter Mode (CCM/GCM) encrypted messages.
    /// </summary>
    internal class dmkaa
    {
        #region Fields

        /// <summary>
        /// The base transform parameters are handed on; see the implicit conversion at the end.
        /// </summary>
        private txkod transformParams;
        private int preferredTagSize;
        private byte[] authTag;
        private byte[] associatedData;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="dmkaa"/> class.
        /// </summary>
        /// <param name="bCryptTransformParams">The BCrypt transform parameters.</param>
        /// <param name="authTag">The authentication tag.</param>
        /// <param name="preferredAuthTagSize">The preferred size of authentication tag.</param>
        /// <param name="associatedData">The associated data.</param>
        public dmkaa
        (txkod bCryptTransformParams, byte[] authTag,
        int preferredAuthTagSize, byte[] associatedData)
        {
            if (bCryptTransformParams == null)
            {
                throw new ArgumentNullException(nameof(bCryptTransformParams));
            }

            ksfjp = bCryptTransformParams;
            qyele = preferredAuthTagSize;
            // The tag is passed through kifgr.zpzfg before it is stored; a null tag stays null, so
            // the transform applies its own default.
            zylqw = authTag != null
            ? kifgr.zpzfg(authTag) : null;

            // Null associated data becomes an empty array, so this property is never null.
            alnyh = associatedData != null
            ? kifgr.zpzfg(associatedData) : new byte[0];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the BCrypt transform parameters.
        /// </summary>
        /// <value>
        /// The BCrypt transform parameters.
        /// </value>
        public txkod ksfjp
        {
            get
            {
                return transformParams;
            }
            private set
            {
                transformParams = value;
            }
        }

        /// <summary>
        /// Gets the size of the preferred authentication tag.
        /// </summary>
        /// <value>
        /// The size of the preferred authentication tag.
        /// </value>
        public int qyele
        {
            get
            {
                return preferredTagSize;
            }
            private set
            {
                preferredTagSize = value;
            }
        }

        /// <summary>
        /// Gets the authentication tag.
        /// </summary>
        /// <value>
        /// The authentication tag.
        /// </value>
        public byte[] zylqw
        {
            get
            {
                return authTag;
            }
            private set
            {
                authTag = value;
            }
        }

        /// <summary>
        /// Gets the associated data.
        /// </summary>
        /// <value>
        /// The associated data.
        /// </value>
        public byte[] alnyh
        {
            get
            {
                return associatedData;
            }
            private set
            {
                associatedData = value;
            }
        }

        #endregion

        /// <summary>
        /// Performs an implicit conversion from <see cref="dmkaa"/> to <see cref="txkod"/>.
        /// </summary>
        /// <param name="aesGcm">The aes GCM.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator txkod(dmkaa aesGcm)
        {
            // Lets this object be passed where the plain transform parameters are expected, as in
            // the bzist base constructor.
            return aesGcm.ksfjp;
        }
    }
}
