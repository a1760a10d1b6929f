using System;
using System.Security;

namespace draralor
{
    /// <summary>
    /// Represents the BCrypt implementation of authenticated cryptographic transformations
    /// for symmetric block cipher algorithms (such as AES in GCM mode).
    /// </summary>
    [SecuritySafeCritical]
    internal class bzist : jyfvh, ioimn, blxyy, iousi
    {
        #region Fields

        #region Private Constants

        private const string CryptoTransformIsNotCompletedMsg
            = "Crypto transformation is not completed.";

        private const string UnexpectedTagSizeMsg
            = "Unexpected size of the AuthTag.";

        #endregion

        #region Private Fields

        private readonly int preferredTagSize;

        private byte[] associatedData;
        private lgwmd authInfo;
        private dzieq<byte> authTag;

        private readonly int maxTagSize;
        private byte[] chainingBuffer;
        private bool completed;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="bzist" /> class.
        /// </summary>
        /// <param name="bCryptAesGcmTransformParams">Authenticated BCrypt transform parameters.</param>
        public bzist(dmkaa bCryptAesGcmTransformParams) : base(bCryptAesGcmTransformParams)
        {
            if (bCryptAesGcmTransformParams == null)
            {
                throw new ArgumentNullException(nameof(bCryptAesGcmTransformParams));
            }

            associatedData = bCryptAesGcmTransformParams.alnyh;
            // 16 bytes is the largest tag size accepted by IsValidTag.
            maxTagSize = 16;
            preferredTagSize = bCryptAesGcmTransformParams.qyele;
            // A missing tag becomes the empty value pklaw, which EnsureAuthTag replaces when
            // encrypting.
            this.authTag = bCryptAesGcmTransformParams.zylqw == null
            ? dzieq<byte>.pklaw
            : (dzieq<byte>)bCryptAesGcmTransformParams.zylqw;

            // When encrypting, an empty or out-of-range tag becomes a zero-filled buffer of the
            // preferred size for the tag to be written into.
            EnsureAuthTag(ref authTag);

            // The transform starts in the completed state so that the tag, IV and associated data
            // can be set before the first block.
            qqhxo();
        }

        #endregion

        #region Public Methods and Properties

        #region IAuthenticatedSymmetricTransform Members

        /// <summary>
        /// Gets the maximum size of the authentication tag in bytes.
        /// </summary>
        /// <value>
        /// The maximum size of the authentication tag in bytes.
        /// </value>
        public int hqgto
        {
            get
            {
                muhtw();
                return maxTagSize;
            }
        }

        /// <summary>
        /// Gets the authentication tag.
        /// </summary>
        /// <value>
        /// The authentication tag.
        /// </value>
        /// <exception cref="InvalidOperationException">Crypto transformation is not completed.</exception>
        public dzieq<byte> svfzu
        {
            get
            {
                muhtw();
                // The tag can be read only between transformations, not while one is in progress.
                EnsureCompleted();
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
        public byte[] dytqx
        {
            get
            {
                muhtw();
                return associatedData;
            }

            private set
            {
                associatedData = value;
            }
        }

        /// <summary>
        /// Sets the authentication tag from the given part of a buffer.
        /// </summary>
        /// <param name="buffer">The buffer holding the tag.</param>
        /// <param name="offset">Offset of the tag.</param>
        /// <param name="count">Size of the tag.</param>
        public virtual void gkykt(byte[] buffer, int offset, int count)
        {
            muhtw();
            // The tag, IV and associated data may be replaced only while no transformation is in
            // progress.
            EnsureCompleted();
            vcxwq.tsqes(buffer, offset, count);

            var tag = supcr.wckdr<byte>(buffer, offset, count);

            // An empty tag or one longer than 16 bytes is rejected.
            if (!IsValidTag(tag))
            {
                throw new ArgumentException(UnexpectedTagSizeMsg, "buffer");
            }

            svfzu = tag;
        }

        /// <summary>
        /// Sets the initialization vector.
        /// </summary>
        /// <param name="rgbIV">The initialization vector.</param>
        public virtual void zbxls(byte[] rgbIV)
        {
            muhtw();
            EnsureCompleted();

            if (rgbIV == null)
            {
                throw new ArgumentNullException(nameof(rgbIV));
            }

            ezqlm = rgbIV;
        }

        /// <summary>
        /// Sets the associated data.
        /// </summary>
        /// <param name="buffer">The data.</param>
        public virtual void xudlt(byte[] buffer)
        {
            muhtw();
            EnsureCompleted();

            dytqx = buffer;
        }

        /// <summary>
        /// Transforms the input buffer to the output buffer and completes the transformation.
        /// </summary>
        /// <param name="inputBuffer">The byte array to transform.</param>
        /// <param name="inputOffset">The array input offset.</param>
        /// <param name="inputCount">The number of bytes to transform.</param>
        /// <param name="outputBuffer">The output array.</param>
        /// <param name="outputOffset">The output offset.</param>
        /// <returns>
        /// The number of bytes written.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">outputBuffer</exception>
        public virtual int hyoqa(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            muhtw();

            if (outputBuffer == null)
            {
                throw new ArgumentNullException(nameof(outputBuffer));
            }

            vcxwq.xlkrw
            (inputBuffer, nameof(inputBuffer), inputOffset, nameof(inputOffset), inputCount, nameof(inputCount));
            vcxwq.tsqes(outputBuffer, outputOffset, outputBuffer.Length - outputOffset);

            try
            {
                // Resets or creates the auth info from the current IV, tag and associated data,
                // and marks the transformation as in progress.
                PrepareAuthInfo();
                // Calls kynyn on the auth info before this final call to TransformCore.
                authInfo.kynyn();

                var bytesWritten = TransformCore(inputBuffer, inputOffset, inputCount,
                    outputBuffer, outputOffset);

                // When encrypting, the tag produced by the final call is copied into authTag.
                FinishTag();
                return bytesWritten;
            }
            finally
            {
                // Sets completed even when the transformation throws, so the object can be set up
                // again.
                qqhxo();
            }
        }

        /// <summary>
        /// Copies the given part of a buffer into the authentication tag.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The number of tag bytes read.</returns>
        public virtual int braut(byte[] buffer, int offset)
        {
            muhtw();
            EnsureCompleted();

            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }

            var remainingSpaceInBuffer = buffer.Length - offset;

            // Reads at most the preferred tag size, fewer when the buffer ends sooner; for example
            // 10 bytes left with a preferred size of 16 gives 10.
            int readTagBytes = Math.Min(remainingSpaceInBuffer,
                preferredTagSize);

            svfzu.nfxdp(supcr.wckdr<byte>(buffer, offset, readTagBytes));
            return readTagBytes;
        }

        #endregion

        #region Base Overrides

        /// <exclude />
        protected override int yvxwj
        (byte[] inputBuffer, int inputOffset, int inputCount,
        byte[] outputBuffer, int outputOffset)
        {
            // The chaining buffer is created on the first block and stays, with InputBlockSize
            // bytes.
            EnsureChainingBuffer();

            int bytesWritten = TransformCore(inputBuffer, inputOffset, inputCount,
                outputBuffer, outputOffset);

            return bytesWritten;
        }

        /// <exclude />
        protected override byte[] utpop
        (byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // The output has the same length as the input, since the tag is kept apart from the
            // data.
            var outputBuffer = new byte[inputCount];
            hyoqa(inputBuffer, inputOffset, inputCount,
                    outputBuffer, 0);

            return outputBuffer;
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether crypto transformation is completed.
        /// </summary>
        /// <returns></returns>
        protected bool okggq()
        {
            return completed;
        }

        /// <summary>
        /// Crypto transformation is completed.
        /// </summary>
        protected void qqhxo()
        {
            completed = true;
        }

        /// <summary>
        /// Crypto transformation is not completed.
        /// </summary>
        protected void gfjtg()
        {
            completed = false;
        }

        /// <summary>
        /// Determines whether crypto transformation is not completed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if crypto transformation is not completed; otherwise, <c>false</c>.
        /// </returns>
        protected bool pcnsk()
        {
            return !completed;
        }

        /// <summary>
        /// Releases the resources used by the transform.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c>
        ///             to release only unmanaged resources.
        /// </param>
        protected override void szgyf(bool disposing)
        {
            if (disposing && authInfo != null)
            {
                authInfo.Dispose();
            }

            base.szgyf(disposing);
        }

        private int TransformCore
        (byte[] inputBuffer, int inputOffset, int inputCount,
        byte[] outputBuffer, int outputOffset)
        {
            dzieq<byte> output = ebzoh
            (inputBuffer, inputOffset, inputCount,
                outputBuffer, outputOffset);

            byte[] outputArray = output.uwori;
            int outputArrayOffset = output.ymzvh;

            var inputSegment = new xsylt(inputBuffer, inputOffset, inputCount);
            var outputSegment = new xsylt(outputArray, outputArrayOffset);

            try
            {
                var bytesWritten = Crypt(ref inputSegment, ref outputSegment);

                // The output went to the scratch buffer, so the written bytes are copied to where
                // the caller asked.
                if (!ReferenceEquals(outputArray, outputBuffer))
                {
                    Buffer.BlockCopy(
                        outputArray, outputArrayOffset,
                        outputBuffer, outputOffset, bytesWritten);
                }

                return bytesWritten;
            }
            finally
            {
                // Both segments are released even if the crypt call throws.
                inputSegment.uvgbj();
                outputSegment.uvgbj();
            }
        }

        /// <summary>
        /// Writes the authentication tag after encryption.
        /// </summary>
        private void FinishTag()
        {
            // When decrypting, the tag is given by the caller and is not read back.
            if (meldd())
            {
                return;
            }

            // An empty tag is replaced before cpbjb is called, so cpbjb always receives a buffer
            // of valid size.
            if (authTag.hgfpu)
            {
                EnsureAuthTag(ref authTag);
            }

            authInfo.cpbjb(ref authTag);
        }

        /// <summary>
        /// Encrypts/Decrypts the input segment into the output segment.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="output">The output.</param>
        /// <returns>Size of data written to the output</returns>
        private int Crypt(ref xsylt input, ref xsylt output)
        {
            PrepareAuthInfo();

            int bytesWritten;
            // Each block call passes the auth info and the shared chaining buffer, which carry the
            // GCM state across calls.
            uint status = rpskv(pmryb, input.eazgd(), input.hcndh, (jnrsv.bgc)authInfo,
                chainingBuffer, GetChainingBufferLength(), output.eazgd(), output.hcndh, out bytesWritten, 0u);

            // A non-success status from the encrypt or decrypt call is turned into an exception
            // here.
            jnrsv.usxkn(status);

            return bytesWritten;
        }

        private int GetChainingBufferLength()
        {
            if (chainingBuffer != null)
            {
                return chainingBuffer.Length;
            }

            return 0;
        }

        private void EnsureChainingBuffer()
        {
            if (chainingBuffer == null)
            {
                chainingBuffer = CreateChainingBuffer();
            }
        }

        /// <summary>
        /// When encrypting, replaces a tag of unacceptable size with an empty tag of the preferred size.
        /// </summary>
        /// <param name="value">The authentication tag.</param>
        private void EnsureAuthTag(ref dzieq<byte> value)
        {
            // Decryptor tags are kept exactly as supplied.
            if (meldd())
            {
                return;
            }

            if (IsValidTag(value))
            {
                return;
            }

            value = supcr.yhtgy<byte>(new byte[preferredTagSize]);
        }

        /// <summary>
        /// Checks whether provided authentication tag has a correct size.
        /// </summary>
        /// <param name="value">The authentication tag.</param>
        /// <returns>
        ///   <c>true</c> if tha authentication tag is acceptable; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidTag(dzieq<byte> value)
        {
            return !value.hgfpu
            && IsValidTagLength(value.pgxxk);
        }

        private bool IsValidTagLength(int length)
        {
            return length > 0 && length <= hqgto;
        }

        private byte[] CreateChainingBuffer()
        {
            return new byte[InputBlockSize];
        }

        /// <summary>
        /// Creates or resets the authenticated cipher mode information before a transformation.
        /// </summary>
        private void PrepareAuthInfo()
        {
            // The first call after completion rebuilds the auth info from the current values;
            // later calls in the same transformation keep the existing state.
            if (okggq())
            {
                gfjtg();

                if (authInfo != null)
                {
                    authInfo.kpmjc(ezqlm, authTag, hqgto, dytqx);
                }
            }

            // On first use no auth info exists yet, so it is created here.
            if (authInfo == null)
            {
                authInfo = new lgwmd(ezqlm, authTag, hqgto, dytqx);
            }
        }

        /// <summary>
        /// Ensures that the current crypto transformation is completed.
        /// </summary>
        /// <exception cref="InvalidOperationException">Crypto transformation is not completed.</exception>
        private void EnsureCompleted()
        {
            if (pcnsk())
            {
                throw new InvalidOperationException(CryptoTransformIsNotCompletedMsg);
            }
        }

        #endregion
    }
}
