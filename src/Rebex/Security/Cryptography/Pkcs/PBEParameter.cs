using draralor;
using Integer = draralor.dafis;
using System.Security.Cryptography;
using OctetString = draralor.aqmmx;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
	/// Represents the PBEParameter structure.
	/// </summary>
	/// <remarks>
	/// <code>PBEParameter ::= SEQUENCE {
	///	 salt OCTET STRING (SIZE(8)),
	///	 iterationCount INTEGER }</code>
	/// </remarks>
	internal class PbeParameter : yxqtu
    {
        /// <summary>
        /// These start empty for the parameterless constructor, which is used for decoding. The
        /// other constructor replaces them.
        /// </summary>
        private readonly OctetString _salt = new OctetString();
        private readonly Integer _iterationCount = new Integer();
        private bool _readElements;

        /// <summary>
        /// Initializes a new instance of the PbeParameter class.
        /// </summary>
        public PbeParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PbeParameter class with the given parameters.
        /// </summary>
        /// <param name="salt">Specifies a salt to initialize the PbeParameter class with.</param>
        /// <param name="iterationCount">Specifies the iteration count to initialize the PbeParameter class with.</param>
        public PbeParameter(byte[] salt, int iterationCount)
        {
            _salt = new OctetString(salt);
            _iterationCount = new Integer(iterationCount);
        }

        /// <summary>
        /// Gets the salt of the PbeParameter.
        /// </summary>
        /// <returns>
        /// A copy of the salt of the PbeParameter.
        /// </returns>
        public byte[] GetSalt() {
	        // A copy is returned so callers cannot change the stored salt.
	        return (byte[])_salt.Value.Clone();
        }

        /// <summary>
        /// Gets the iteration count of the PbeParameter.
        /// </summary>
        /// <value>
        /// The iteration count of the PbeParameter.
        /// </value>
        public int IterationCount => _iterationCount.ToInt32();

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
        yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
        {
	        switch (index) {
		        case 0:
			        return _salt;
		        case 1:
			        // The flag is set only when the second element is reached. A sequence holding
			        // just the salt therefore fails in EndRead. Elements past the second are
			        // ignored.
			        _readElements = true;
			        return _iterationCount;
		        default:
			        return null;
	        }
		}

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Validates that the PBEParameter structure is consistent.
        /// </summary>
		void yxqtu.bzrvn() {
			if (!_readElements) {
				throw new CryptographicException("Invalid PBEParameter.");
			}
		}

        /// <summary>
        /// Writes all top-level elements (in correct order) this structure is made of.
        /// </summary>
        void yxqtu.tofpd(gxcsx writer)
        {
            // The order must match the ASN.1 definition: salt first, then iteration count.
            writer.gftyv(qliey.xhsvy, new yxqtu[] { _salt, _iterationCount });
        }
    }
}
