using System;
using System.Security;
using System.Text;

namespace draralor
{
    /// <summary>
    /// Represents a handle to a BCrypt built-in cryptographic algorithm.
    /// </summary>
    /// <remarks>
    /// This object is used by the cryptography system and should not be called directly.
    /// </remarks>
    [SecuritySafeCritical]
    internal sealed class jxslv : IDisposable
    {
        //
        // Private members.
        //
        private readonly jnrsv.bfz algorithmHandle;
        private readonly rfucv algorithmName;
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="jxslv"/> class.
        /// </summary>
        /// <param name="algorithmName">Name of the algorithm.</param>
        public jxslv(rfucv algorithmName) : this(algorithmName, 0u) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="jxslv"/> class.
        /// </summary>
        /// <param name="algorithmName">Name of the algorithm.</param>
        /// <param name="flags">Flags that modify the behavior of this function.</param>
        public jxslv(rfucv algorithmName, uint flags)
        {
            this.algorithmName = algorithmName;
            // Opens the provider by the name's nzzfn value with no implementation name; a
            // non-success status throws in the next step.
            uint status = jnrsv.BCryptOpenAlgorithmProvider(out algorithmHandle, algorithmName.nzzfn, null, flags);
            jnrsv.usxkn(status);

            // Must follow opening, since the property is set on the new handle.
            SetCurveName();

            disposed = false;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            Dispose(true);
            disposed = true;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="jxslv"/> to <see cref="jnrsv.bfz"/>.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator jnrsv.bfz(jxslv algorithm)
        {
            return algorithm.algorithmHandle;
        }

        private void SetCurveName()
        {
            // Only names for which dgfbo returns true get a curve name; for the rest nothing is
            // set.
            if (!algorithmName.dgfbo())
            {
                return;
            }

            // The curve name is sent as UTF-16 bytes, the encoding the string property expects.
            byte[] curveName = Encoding.Unicode.GetBytes(algorithmName.lojsq);
            uint status = jnrsv.BCryptSetProperty(algorithmHandle, "ECCCurveName", curveName, curveName.Length, 0u);
            jnrsv.usxkn(status);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the explicit dispose path closes the handle; nothing here runs from a
                // finalizer.
                algorithmHandle.Dispose();
            }
        }
    }
}
