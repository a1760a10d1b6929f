using draralor;
using Integer = draralor.dafis;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Represents the RSAPublicKey structure.
    /// </summary>
    /// <remarks>
    /// <code>RSAPublicKey ::= SEQUENCE {
    ///	 modulus INTEGER, -- n
    ///	 publicExponent INTEGER }  -- e </code>
    /// </remarks>
    internal class RsaPublicKey : yxqtu
    {
        private bool _readElements;
        /// <summary>
        /// The fields are decoded and written in ASN.1 order: modulus, then public exponent.
        /// </summary>
        private readonly Integer _modulus = new Integer();
        private readonly Integer _publicExponent = new Integer();

        /// <summary>
        /// Initializes a new instance of the RsaPublicKey class.
        /// </summary>
        public RsaPublicKey()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RsaPublicKey class with the public parameters of an RSA object.
        /// </summary>
        /// <param name="rp">The RSA parameters used to initialize the RsaPublicKey.</param>
        public RsaPublicKey(RSAParameters rp)
        {
            _modulus = new Integer(rp.Modulus, false);
            _publicExponent = new Integer(rp.Exponent, false);
        }

        /// <summary>
        /// Gets the standard System.Security.Cryptography.RSAParameters structure representing this RsaPublicKey.
        /// </summary>
        /// <returns>An System.Security.Cryptography.RSAParameters structure.</returns>
        public RSAParameters ToParameters () {
	        RSAParameters rp = default(RSAParameters);

	        // Public values have no required length in RSAParameters, so no target length is
	        // given, unlike in the private key.
	        rp.Modulus = Integer.ToUnsigned (_modulus.Value);
	        rp.Exponent = Integer.ToUnsigned (_publicExponent.Value);

	        return rp;
        }

        void yxqtu.qprjn(qliey tag, bool constructed, int level)
        {
            draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Returns the element that reads the child at the given position.
        /// </summary>
        /// <param name="tag">Tag of the child element.</param>
        /// <param name="constructed">Whether the child element is constructed.</param>
        /// <param name="index">Position of the child element.</param>
        /// <returns>The element that reads the child, or <b>null</b> if there is none.</returns>
		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index) {
			switch (index) {
				case 0:
					return _modulus;
				case 1:
					// The flag is set only when the exponent is reached. A sequence holding only
					// the modulus is rejected in EndRead, and extra elements are ignored.
					_readElements = true;
					return _publicExponent;
				default:
					return null;
			}
		}

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Validates that the RSAPublicKey structure is consistent.
        /// </summary>
		void yxqtu.bzrvn() {
			if (!_readElements) {
				throw new CryptographicException("Invalid RsaPublicKey.");
			}
		}

		/// <summary>
        /// Writes the top-level elements this structure is composed of.
        /// </summary>
        public void tofpd(gxcsx writer)
        {
            // The modulus must precede the exponent to match RSAPublicKey.
            writer.gftyv(qliey.xhsvy, new yxqtu[] { _modulus, _publicExponent });
        }
    }
}
