using draralor;
namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Represents the KeyDerivationFunc and EncryptionScheme structures.
    /// </summary>
    /// <remarks>
    /// <code>PBES2-params ::= SEQUENCE {
    ///   keyDerivationFunc AlgorithmIdentifier {{PBES2-KDFs}},
    ///   encryptionScheme AlgorithmIdentifier {{PBES2-Encs}}
    ///   }</code>
    /// </remarks>
	internal class Pbes2Parameters : yxqtu
    {
        /// <summary>
        /// Both stay null until they are decoded or passed to the constructor, which is why the
        /// properties can return null.
        /// </summary>
        private AlgorithmIdentifier _keyDerivationAlgorithm;
        private AlgorithmIdentifier _encryptionAlgorithm;

        /// <summary>
        /// Initializes a new instance of the Pbes2Parameters class.
        /// </summary>
        public Pbes2Parameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Pbes2Parameters class with the given parameters.
        /// </summary>
        /// <param name="keyDerivationAlgorithm">The KeyDerivationAlgorithm identifier used to initialize the Pbes2Parameters.</param>
        /// <param name="encryptionAlgorithm">The EncryptionAlgorithm identifier used to initialize the Pbes2Parameters.</param>
        public Pbes2Parameters(
            AlgorithmIdentifier keyDerivationAlgorithm,
            AlgorithmIdentifier encryptionAlgorithm)
        {
            _keyDerivationAlgorithm = keyDerivationAlgorithm;
            _encryptionAlgorithm = encryptionAlgorithm;
        }

        /// <summary>
        /// Gets the KeyDerivationAlgorithm identifier of the Pbes2Parameters. This property can be null.
        /// </summary>
        /// <value>
        /// The KeyDerivationAlgorithm identifier of the Pbes2Parameters.
        /// </value>
        public AlgorithmIdentifier KeyDerivationAlgorithm => _keyDerivationAlgorithm;

        /// <summary>
        /// Gets the EncryptionAlgorithm identifier of the Pbes2Parameters. This property can be null.
        /// </summary>
        /// <value>
        /// The EncryptionAlgorithm identifier of the Pbes2Parameters.
        /// </value>
        public AlgorithmIdentifier EncryptionAlgorithm => _encryptionAlgorithm;

        void yxqtu.qprjn(qliey tag, bool constructed, int level)
        {
            draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
        }

        /// <summary>
        /// Returns the element that reads the child at the given position.
        /// </summary>
		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index) {
			switch (index) {
				case 0:
					// Each decode creates fresh identifiers, so nothing from earlier contents
					// carries over.
					_keyDerivationAlgorithm = new AlgorithmIdentifier();
					return _keyDerivationAlgorithm;
				case 1:
					_encryptionAlgorithm = new AlgorithmIdentifier();
					return _encryptionAlgorithm;
				default:
					return null;
			}
		}

        void yxqtu.dgiwg(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Validates that the PBES2 structure is consistent.
        /// </summary>
		void yxqtu.bzrvn() {
			// Both identifiers are required. A sequence with only the key derivation function is
			// rejected here. Extra elements were already ignored by ReadElement.
			if (_keyDerivationAlgorithm == null) {
				throw new System.Security.Cryptography.CryptographicException("Key derivation algorithm not found in PBES2Parameters.");
			}
			if (_encryptionAlgorithm == null) {
				throw new System.Security.Cryptography.CryptographicException("Key encryption algorithm not found in PBES2Parameters.");
			}
		}

		/// <summary>
        /// Writes the top-level elements this structure is composed of.
        /// </summary>
        void yxqtu.tofpd(gxcsx writer)
        {
            // The key derivation function is written before the encryption scheme, as PBES2-params
            // requires.
            writer.gftyv(qliey.xhsvy, new yxqtu[] { _keyDerivationAlgorithm, _encryptionAlgorithm });
        }
    }
}
