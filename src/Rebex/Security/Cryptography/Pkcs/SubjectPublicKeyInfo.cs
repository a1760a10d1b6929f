using System.Security.Cryptography;
using System.ComponentModel;
using System;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Represents a subject public key info.
    /// Deprecated, use <seealso cref="PublicKeyInfo"/> class.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public class SubjectPublicKeyInfo : PublicKeyInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubjectPublicKeyInfo"/> class.
        /// Deprecated, use <seealso cref="PublicKeyInfo"/> class.
        /// </summary>
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SubjectPublicKeyInfo()
        {
        }

        /// <summary>
        /// Internal code calls this constructor because the public one is marked obsolete with the
        /// error flag, and any call to it fails to compile. The bool only tells the overloads apart
        /// and is ignored. No key is set, so the caller must fill the instance before use.
        /// </summary>
        internal SubjectPublicKeyInfo(bool dummy)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SubjectPublicKeyInfo class using the specified RSAParameters.
        /// Deprecated, use <seealso cref="PublicKeyInfo"/> class.
        /// </summary>
        /// <param name="parameters">An RSAParameters object containing the RSA public key.</param>
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public SubjectPublicKeyInfo(RSAParameters parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SubjectPublicKeyInfo class using the specified DSAParameters.
        /// Deprecated, use <seealso cref="PublicKeyInfo"/> class.
        /// </summary>
        /// <param name="parameters">A DSAParameters object containing the DSA public key.</param>
        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SubjectPublicKeyInfo(DSAParameters parameters)
            : base(parameters)
        {
        }
    }
}
