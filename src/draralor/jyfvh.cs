/*
 * Base for BCrypt-backed symmetric transforms. The constructor reads the mode, key, IV, algorithm
 * object and optional block size from a txkod, picks BCryptEncrypt or BCryptDecrypt as the crypt
 * delegate, sets the block sizes and creates the BCrypt key handle. TransformBlock and
 * TransformFinalBlock check their arguments and hand the work to the abstract yvxwj and utpop.
 * Every accessor goes through muhtw, so any use after Dispose throws ObjectDisposedException.
 * Disposal releases both the key handle and the algorithm object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Base class of BCrypt symmetric crypto transforms.
    /// </summary>
    [SecuritySafeCritical]
    internal abstract class jyfvh : ICryptoTransform
    {
        /// <summary>
        /// Taken from the parameters and disposed by szgyf together with the key handle, so the
        /// transform owns it once constructed.
        /// </summary>
        private readonly jxslv algorithm;
        /// <summary>
        /// BCryptEncrypt when the mode is racbv, otherwise BCryptDecrypt; derived classes invoke it
        /// through rpskv.
        /// </summary>
        private readonly jnrsv.bfh cryptFunction;
        private readonly byte[] keyBytes;
        private readonly int keyLength;
        private readonly curvx transformMode;

        private bool disposed = false;
        private int inputBlockSize;
        private byte[] iv;
        /// <summary>
        /// Created by GenerateKey during construction and released by szgyf.
        /// </summary>
        private jnrsv.bga keyHandle;
        private int outputBlockSize;
        /// <summary>
        /// Scratch output area for calls whose input and output share one array; GetTempBuffer
        /// reuses and grows it.
        /// </summary>
        private byte[] tempBuffer;

        protected abstract int yvxwj(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract byte[] utpop(byte[] inputBuffer, int inputOffset, int inputCount);

        protected jyfvh(txkod bCryptTransformParams)
        {
            if (bCryptTransformParams == null)
            {
                throw new ArgumentNullException(nameof(bCryptTransformParams));
            }

            transformMode = bCryptTransformParams.jxuvs;
            // Any mode other than racbv, including wqshs, gets the decrypt function, which matches
            // how meldd and cytgj classify the mode.
            cryptFunction = bCryptTransformParams.jxuvs == curvx.racbv ?
                new jnrsv.bfh(jnrsv.BCryptEncrypt) : new jnrsv.bfh(jnrsv.BCryptDecrypt);
            keyBytes = bCryptTransformParams.qeske;
            keyLength = bCryptTransformParams.dxtjq;
            iv = bCryptTransformParams.qnmqb;
            disposed = false;
            algorithm = bCryptTransformParams.hpfbv;

            // Both calls read the algorithm through zmfvr, so the algorithm field has to be
            // assigned before them.
            InitializeBlockSizes(bCryptTransformParams.baens);
            GenerateKey();
        }

        public jnrsv.bfh rpskv
        {
            get
            {
                muhtw();
                return cryptFunction;
            }
        }

        public jxslv zmfvr
        {
            get
            {
                muhtw();
                return algorithm;
            }
        }

        public byte[] uujmt
        {
            get
            {
                muhtw();
                return keyBytes;
            }
        }

        public int lltuj
        {
            get
            {
                muhtw();
                return keyLength;
            }
        }

        /// <summary>
        /// Settable after construction, so a derived class can replace the IV between
        /// transformations, as bzist does through zbxls.
        /// </summary>
        public byte[] ezqlm
        {
            get
            {
                muhtw();
                return iv;
            }

            set
            {
                muhtw();
                iv = value;
            }
        }

        public jnrsv.bga pmryb
        {
            get
            {
                muhtw();
                return keyHandle;
            }
        }

        public curvx vptkx
        {
            get
            {
                muhtw();
                return transformMode;
            }
        }

        public int InputBlockSize
        {
            get
            {
                muhtw();
                return inputBlockSize;
            }

            [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Extended property")]
            private set
            {
                muhtw();
                inputBlockSize = value;
            }
        }

        public int OutputBlockSize
        {
            get
            {
                muhtw();
                return outputBlockSize;
            }

            [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Extended property")]
            private set
            {
                muhtw();
                outputBlockSize = value;
            }
        }

        public bool CanTransformMultipleBlocks
        {
            get
            {
                muhtw();
                return true;
            }
        }

        public bool CanReuseTransform
        {
            get
            {
                muhtw();
                return true;
            }
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount,
                              byte[] outputBuffer, int outputOffset)
        {
            muhtw();
            vcxwq.xlkrw
            (inputBuffer, nameof(inputBuffer), inputOffset, nameof(inputOffset), inputCount, nameof(inputCount));
            // Validates the output range from outputOffset to the end of the array, not a range
            // sized to inputCount.
            vcxwq.tsqes(outputBuffer, outputOffset, outputBuffer.Length - outputOffset);

            return yvxwj(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            muhtw();
            vcxwq.xlkrw
            (inputBuffer, nameof(inputBuffer), inputOffset, nameof(inputOffset), inputCount, nameof(inputCount));

            // No output buffer is passed in here; utpop allocates and returns the result itself.
            return utpop(inputBuffer, inputOffset, inputCount);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            // szgyf runs before disposed is set, so overrides can still use accessors that call
            // muhtw while releasing their own resources; a second Dispose returns early.
            szgyf(disposing: true);
            disposed = true;
        }

        /// <summary>
        /// True in decrypt mode (wqshs), the mode the constructor pairs with BCryptDecrypt.
        /// </summary>
        public bool meldd()
        {
            muhtw();
            return vptkx == curvx.wqshs;
        }

        public bool cytgj()
        {
            muhtw();
            return vptkx == curvx.racbv;
        }

        protected virtual void szgyf(bool disposing)
        {
            // With disposing false nothing is released; the key handle and algorithm object are
            // freed only on an explicit Dispose.
            if (!disposing)
            {
                return;
            }

            if (keyHandle != null)
            {
                keyHandle.Dispose();
            }

            if (algorithm != null)
            {
                algorithm.Dispose();
            }
        }

        protected void muhtw()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Chooses where the crypt call should write. Separate input and output arrays give a
        /// segment of outputBuffer at outputOffset. For a shared array, skbaf.aisgh decides between
        /// writing in place and writing to the temp buffer at offset 0; in the second case the
        /// caller must copy the result back, as bzist.TransformCore does when the returned array
        /// differs from outputBuffer.
        /// </summary>
        protected dzieq<byte> ebzoh(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            if (!ReferenceEquals(inputBuffer, outputBuffer))
            {
                return supcr.yvchb<byte>(outputBuffer, outputOffset);
            }

            bool useTempBuffer = skbaf.aisgh(inputOffset, inputCount, outputOffset);
            byte[] buffer = useTempBuffer ? GetTempBuffer(inputCount) : outputBuffer;
            int offset = useTempBuffer ? 0 : outputOffset;
            return supcr.yvchb<byte>(buffer, offset);
        }

        private void InitializeBlockSizes(int? blockSizeInBits)
        {
            // A block size given in the parameters takes precedence; otherwise the algorithm's
            // BlockLength property is read through skbaf.sltin.
            int blockSize = blockSizeInBits.HasValue ? blockSizeInBits.GetValueOrDefault() : skbaf.sltin("BlockLength", zmfvr);

            // Input and output block sizes are always set to the same value.
            InputBlockSize = OutputBlockSize = blockSize;
        }

        private void GenerateKey()
        {
            Tuple<jnrsv.bgc, int> keyObject = skbaf.qhqsu(zmfvr);
            try
            {
                jnrsv.bfz algorithmHandle = zmfvr;
                // skbaf.qhqsu may return null; then skbaf.bqnmn and a length of 0 are passed to
                // BCryptGenerateSymmetricKey in place of a key object buffer.
                jnrsv.bgc keyObjectBuffer = keyObject != null ? keyObject.Item1 : skbaf.bqnmn;
                int keyObjectLength = keyObject != null ? keyObject.Item2 : 0;

                uint status = jnrsv.BCryptGenerateSymmetricKey
                (algorithmHandle, out keyHandle, keyObjectBuffer, keyObjectLength, uujmt, lltuj, 0u);
                jnrsv.usxkn(status);

                if (keyObject != null)
                {
                    // The key object buffer is handed to the new key handle through odtqp only
                    // after the status check has passed.
                    keyHandle.odtqp(keyObject.Item1);
                }
            }
            finally
            {
                // Item1 is disposed here whether key generation succeeded or threw.
                if (keyObject != null)
                {
                    keyObject.Item1.Dispose();
                }
            }
        }

        /// <summary>
        /// The buffer only grows: after a 64 byte request, a later 16 byte request gets the same 64
        /// byte array, so callers must use only the length they asked for.
        /// </summary>
        private byte[] GetTempBuffer(int length)
        {
            if (tempBuffer == null || tempBuffer.Length < length)
            {
                tempBuffer = new byte[length];
            }

            return tempBuffer;
        }
    }
}
