using System;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// Represents a (possibly specialized) BCrypt algorithm name.
    /// </summary>
    internal class rfucv : IEquatable<rfucv>
    {
        private const char NullTerminator = '\0';
        readonly private string algorithm;
        readonly private string specializedAlgorithm;
        private string uniqueName;
        private string algorithmIdNullTerminated;
        private string implementationNullTerminated;
        /// <summary>
        /// Initializes an instance from the specified <see cref="Algorithm"/> and <see cref="SpecializedAlgorithm"/> properties.
        /// </summary>
        /// <param name="algorithm">The base algorithm that the specialized algorithm depends on (<see cref="Algorithm"/>).</param>
        /// <param name="specializedAlgorithm">The value of the <see cref="SpecializedAlgorithm"/> property.</param>
        /// <exception cref="ArgumentException"><paramref name="algorithm"/> is <see langword="null"/> or an empty <see cref="String"/>.</exception>
        public rfucv(string algorithm, string specializedAlgorithm)
        {
            // Only the base name is required; a missing specialized name is allowed and becomes
            // the base name.
            if (String.IsNullOrEmpty(algorithm))
            {
                // The exception message is the parameter name, and no paramName argument is set.
                throw new ArgumentException("algorithm");
            }

            this.algorithm = algorithm;
            // The trailing '\0' lets the string be passed as a null-terminated UTF-16 name to
            // BCrypt calls such as pszAlgId without copying it into a new buffer.
            nzzfn = algorithm + NullTerminator;
            // A null or empty specialized name falls back to the base name, so
            // SpecializedAlgorithm is never empty and dgfbo can compare the two directly.
            this.specializedAlgorithm = !String.IsNullOrEmpty(specializedAlgorithm) ? specializedAlgorithm : algorithm;
            lojsq = this.specializedAlgorithm + NullTerminator;
            // This must run after both fields are set, because BuildUniqueName reads Algorithm and
            // SpecializedAlgorithm through dgfbo.
            uunbx = BuildUniqueName();
        }

        /// <summary>
        /// Initializes an instance from the specified algorithm name.
        /// </summary>
        /// <param name="algorithm">The value of the <see cref="Algorithm"/> property.</param>
        /// <exception cref="ArgumentException"><paramref name="algorithm"/> is <see langword="null"/> or an empty <see cref="String"/>.</exception>
        public rfucv(string algorithm) : this(algorithm, String.Empty)
        {

        }

        /// <summary>
        /// Gets the unique BCrypt algorithm name.
        /// </summary>
        /// <remarks>
        /// This property returns the same value as the <see cref="Algorithm"/> property unless the <see cref="SpecializedAlgorithm"/>
        /// property has a non-null and non-empty value.
        /// </remarks>
        public string uunbx
        {
            get { return uniqueName; }
            private set { uniqueName = value; }
        }

        /// <summary>
        /// Gets the BCrypt algorithm name, which can be used as <c>pszAlgId</c> parameter in <c>BCrypt</c> API functions, in a null-terminated UTF-16 <see cref="String"/> representation. 
        /// </summary>
        public string nzzfn
        {
            get { return algorithmIdNullTerminated; }
            private set { algorithmIdNullTerminated = value; }
        }

        /// <summary>
        /// Gets the specialized algorithm name, which can be used as <c>pszImplementation</c> parameter in <c>BCrypt</c> API functions, in a null-terminated UTF-16 <see cref="String"/> .
        /// </summary>
        public string lojsq
        {
            get { return implementationNullTerminated; }
            private set { implementationNullTerminated = value; }
        }

        /// <summary>
        /// Gets the name of the base algorithm that the specialized algorithm depends on. For example, if the <see cref="SpecializedAlgorithm"/> property
        /// has a value of <c>brainpoolP256r1</c>, this property may have a value of <c>ECDSA</c>.
        /// </summary>
        public string Algorithm
        {
            get { return algorithm; }
        }

        /// <summary>
        /// Gets identifier of the specialized algorithm. The specialized algorithm depends on the base algorithm reported by the <see cref="Algorithm"/> property.
        /// </summary>
        public string SpecializedAlgorithm
        {
            get { return specializedAlgorithm; }
        }



        /// <summary>
        /// Gets a value that specifies ECDH on the 256-bit secp256r1 elliptic curve.
        /// </summary>
        public static rfucv xcqcn { get; } = new rfucv("ECDH_P256");

        /// <summary>
        /// Gets a value that specifies ECDH on the 384-bit secp384r1 elliptic curve.
        /// </summary>
        public static rfucv ntema { get; } = new rfucv("ECDH_P384");

        /// <summary>
        /// Gets a value that specifies ECDH on the 521-bit secp521r1 elliptic curve.
        /// </summary>
        public static rfucv bxaxy { get; } = new rfucv("ECDH_P521");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 256-bit secp256r1 elliptic curve.
        /// </summary>
        public static rfucv ewzhk { get; } = new rfucv("ECDSA_P256");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 384-bit secp384r1 elliptic curve.
        /// </summary>
        public static rfucv irzgc { get; } = new rfucv("ECDSA_P384");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 521-bit secp521r1 elliptic curve.
        /// </summary>
        public static rfucv peogc { get; } = new rfucv("ECDSA_P521");

        /// <summary>
        /// Gets a value that specifies a secure hash algorithm that produces a 256-bit hash.
        /// </summary>
        public static rfucv Sha256 { get; } = new rfucv("SHA256");

        /// <summary>
        /// Gets a value that specifies a secure hash algorithm that produces a 384-bit hash.
        /// </summary>
        public static rfucv Sha384 { get; } = new rfucv("SHA384");

        /// <summary>
        /// Gets a value that specifies a secure hash algorithm that produces a 512-bit hash.
        /// </summary>
        public static rfucv Sha512 { get; } = new rfucv("SHA512");



        /// <summary>
        /// Gets a value specifying ECDH over a 256-bit brainpoolP256r1 elliptic curve.
        /// </summary>
        public static rfucv qzbhj { get; } = new rfucv("ECDH", "brainpoolP256r1");

        /// <summary>
        /// Gets a value specifying ECDH over a 384-bit brainpoolP384r1 elliptic curve.
        /// </summary>
        public static rfucv vjzqj { get; } = new rfucv("ECDH", "brainpoolP384r1");

        /// <summary>
        /// Gets a value specifying ECDH over a 512-bit brainpoolP512r1 elliptic curve.
        /// </summary>
        public static rfucv gdjzy { get; } = new rfucv("ECDH", "brainpoolP512r1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 256-bit brainpoolP256r1 elliptic curve.
        /// </summary>
        public static rfucv ieykp { get; } = new rfucv("ECDSA", "brainpoolP256r1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 384-bit brainpoolP384r1 elliptic curve.
        /// </summary>
        public static rfucv nlqxw { get; } = new rfucv("ECDSA", "brainpoolP384r1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 512-bit brainpoolP512r1 elliptic curve.
        /// </summary>
        public static rfucv veres { get; } = new rfucv("ECDSA", "brainpoolP512r1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 256-bit secp256k1 elliptic curve.
        /// </summary>
        public static rfucv zuhrm { get; } = new rfucv("ECDSA", "secP256k1");

        /// <summary>
        /// Gets a value that specifies ECDH on the 256-bit secp256k1 elliptic curve.
        /// </summary>
        public static rfucv pchwg { get; } = new rfucv("ECDH", "secP256k1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 256-bit secp256r1 elliptic curve.
        /// </summary>
        public static rfucv EcdsaSecP256R1 { get; } = new rfucv("ECDSA", "secP256r1");

        /// <summary>
        /// Gets a value that specifies ECDH on the 256-bit secp256r1 elliptic curve.
        /// </summary>
        public static rfucv EcdhSecP256R1 { get; } = new rfucv("ECDH", "secP256r1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 384-bit secp384r1 elliptic curve.
        /// </summary>
        public static rfucv EcdsaSecP384R1 { get; } = new rfucv("ECDSA", "secP384r1");

        /// <summary>
        /// Gets a value that specifies ECDH on the 384-bit secp384r1 elliptic curve.
        /// </summary>
        public static rfucv EcdhSecP384R1 { get; } = new rfucv("ECDH", "secP384r1");

        /// <summary>
        /// Gets a value that specifies ECDSA over the 521-bit secp521r1 elliptic curve.
        /// </summary>
        public static rfucv EcdsaSecP521R1 { get; } = new rfucv("ECDSA", "secP521r1");

        /// <summary>
        /// Gets a value that specifies ECDH on the 521-bit secp521r1 elliptic curve.
        /// </summary>
        public static rfucv EcdhSecP521R1 { get; } = new rfucv("ECDH", "secP521r1");

        /// <summary>
        /// Gets a value that specifies ECDH on the 255-bit Curve25519 elliptic curve.
        /// </summary>
        public static rfucv ohepg { get; } = new rfucv("ECDH", "curve25519");
        
        /// <summary>
        /// Gets a value that specifies ECDSA over the 255-bit Curve25519 elliptic curve.
        /// </summary>
        public static rfucv gywip { get; } = new rfucv("ECDSA", "curve25519");


        
        /// <summary>
        /// Gets a value that specifies the Rivest-Shamir-Adelman (RSA) algorithm.
        /// </summary>
        public static rfucv fxbdn { get; } = new rfucv("RSA");

        /// <summary>
        /// Gets a value that specifies the Digital Signature Algorithm (DSA).
        /// </summary>
        public static rfucv aqqew { get; } = new rfucv("DSA");
        
        /// <summary>
        /// Gets a value that specifies the Advanced Encryption Standard (AES).
        /// </summary>
        public static rfucv xlhkf { get; } = new rfucv("AES");

        /// <summary>
        /// Gets a value that specifies the Diffie-Hellman (DH) algorithm.
        /// </summary>
        public static rfucv jrwqh { get; } = new rfucv("DH");
        
        /// <summary>
        /// Determines whether two <see cref="rfucv"/> instances are equal.
        /// </summary>
        /// <param name="other">BCrypt algorithm identifier.</param>
        /// <returns><see langword="true"/> if the current instance represents the same algorithm as <paramref name="other"/>; otherwise, <see langword="false"/>.</returns>
        public bool Equals(rfucv other)
        {
            // A null argument is never equal, so Equals never reaches uunbx on a null
            // reference.
            if (ReferenceEquals(null, other)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            // Equality rests only on uunbx, so two instances built separately from the same
            // names are equal. The comparison is ordinal and case-sensitive: "secP256r1" and
            // "secp256r1" are different names.
            return String.Equals(uunbx, other.uunbx);
        }

        /// <summary>
        /// Gets a value that indicates whether the <see cref="SpecializedAlgorithm"/> property differs from the <see cref="Algorithm"/> property.
        /// </summary>
        /// <returns><see langword="true"/> if <see cref="SpecializedAlgorithm"/> has a value other than <see cref="Algorithm"/>; otherwise, <see langword="false"/>.</returns>
        public bool dgfbo()
        {
            // This relies on the constructor's fallback: new rfucv("RSA") has
            // SpecializedAlgorithm "RSA", so it is not specialized. The comparison is ordinal, so
            // new rfucv("ECDH", "ecdh") counts as specialized.
            return !(SpecializedAlgorithm.Equals(Algorithm));
        }

        #region overrides

        /// <summary>
        /// Determines whether the current instance and the specified object are equal.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns><see langword="true"/> if the current instance represents the same BCrypt algorithm as <paramref name="obj"/>; otherwise, <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            // Exact type matching keeps a derived type from comparing equal to this base type, so
            // Equals stays symmetric.
            if (obj.GetType() != GetType()) { return false; }
            return Equals((rfucv)obj);
        }


        /// <summary>
        /// Creates a unique hash code for the current <see cref="rfucv"/> instance.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same uunbx as Equals, so equal instances hash alike. The
            // constructor always sets uunbx, which makes the null branch a guard only.
            return (uunbx != null ? uunbx.GetHashCode() : 0);
        }

        /// <summary>
        /// Determines whether two <see cref="rfucv"/> instances are equal.
        /// </summary>
        /// <param name="left">BCrypt algorithm identifier.</param>
        /// <param name="right">BCrypt algorithm identifier.</param>
        /// <returns>Returns <see langword="true"/> if <paramref name="left"/> represents the same algorithm as <paramref name="right"/>; otherwise, it returns <see langword="false"/>.</returns>
        public static bool operator ==(rfucv left, rfucv right)
        {
            // This calls the static object.Equals, which handles null on either side and then
            // dispatches to the override. Calling == here instead would recurse into this
            // operator.
            return Equals(left, right);
        }


        /// <summary>
        /// Determines whether two <see cref="rfucv"/> instances are not equal.
        /// </summary>
        /// <param name="left">BCrypt algorithm identifier.</param>
        /// <param name="right">BCrypt algorithm identifier.</param>
        /// <returns>Returns <see langword="true"/> if <paramref name="left"/> does not represent the same algorithm as <paramref name="right"/>; otherwise, it returns <see langword="false"/>.</returns>
        public static bool operator !=(rfucv left, rfucv right)
        {
            // This is defined as the exact negation of ==, so the two operators always agree,
            // including when either side is null.
            return !Equals(left, right);
        }


        #endregion


        #region privates


        /// <summary>
        /// For a plain name the result is the name itself, such as "SHA256". For a specialized name
        /// the two parts are joined with a hyphen, such as "ECDSA-brainpoolP256r1". Because of
        /// this, ECDH and ECDSA on the same curve get distinct unique names.
        /// </summary>
        private string BuildUniqueName()
        {
            if (!this.dgfbo())
            {
                return this.Algorithm;
            }

            return licmh.cubxy("{0}-{1}", new object[] { this.Algorithm, this.SpecializedAlgorithm });
        }


        #endregion
    }
}
