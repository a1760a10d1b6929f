namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Specifies an algorithm for deriving a cryptographic key from passwords or passphrases.
	/// </summary>
	public class KeyDerivationParameters
	{
		/// <summary>
		/// No public property exposes the salt, derivation data or iteration count; being internal,
		/// they are reachable only within this assembly.
		/// </summary>
		internal byte[] pfbrq;

		internal byte[] vbglk;

		internal int pjfgi;

		private string keyDerivationFunction;

		private HashingAlgorithmId hashAlgorithm;

		private byte[] hmacKey;

		private byte[] secretAppend;

		private byte[] secretPrepend;

		/// <summary>
		/// Gets or sets a password-based key derivation method.
		/// </summary>
		/// <value>A string value indicating the key derivation method.</value>
		public string KeyDerivationFunction
		{
			get
			{
				return keyDerivationFunction;
			}
			set
			{
				keyDerivationFunction = value;
			}
		}

		/// <summary>
		/// Gets or sets the hashing algorithm used in key derivation process.
		/// </summary>
		/// <value>A <see cref="T:Rebex.Security.Cryptography.HashingAlgorithmId"></see>.</value>
		public HashingAlgorithmId HashAlgorithm
		{
			get
			{
				return hashAlgorithm;
			}
			set
			{
				hashAlgorithm = value;
			}
		}

		/// <summary>
		/// Gets or sets a cryptographic key for the HMAC calculation.
		/// </summary>
		/// <value>A regular cryptographic key for the HMAC calculation.</value>
		public byte[] HmacKey
		{
			get
			{
				return hmacKey;
			}
			set
			{
				// The caller's array is kept by reference, not copied, so later edits to it show
				// through this property; nothing is checked, so null is stored as given.
				hmacKey = value;
			}
		}

		/// <summary>
		/// Gets or sets a data buffer that will be appended to the key derivation algorithm input secret.
		/// </summary>
		/// <value>A data buffer that will be appended to the key derivation algorithm input secret.</value>
		public byte[] SecretAppend
		{
			get
			{
				return secretAppend;
			}
			set
			{
				// Stored by reference, unchecked, like HmacKey.
				secretAppend = value;
			}
		}

		/// <summary>
		/// Gets or sets a data buffer that will be prepended before the key derivation algorithm input secret.
		/// </summary>
		/// <value>A data buffer that will be prepended before the key derivation algorithm input secret.</value>
		public byte[] SecretPrepend
		{
			get
			{
				return secretPrepend;
			}
			set
			{
				// Stored by reference, unchecked, like HmacKey.
				secretPrepend = value;
			}
		}
	}
}
