namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The input of HKDF-Extract: the salt, the input key material and the hash.
	/// </summary>
	internal sealed class phcfq
	{
		public phcfq(dmopn salt, ciqvx inputKeyMaterial, ykcia hashSize, HashingAlgorithm hashingAlgorithm)
		{
			if (hashingAlgorithm == null)
			{
				throw new ArgumentNullException("hashingAlgorithm");
			}
			Salt = salt;
			InputKeyMaterial = inputKeyMaterial;
			HashSize = hashSize;
			Algorithm = hashingAlgorithm;
		}

		public dmopn Salt { get; private set; }

		public ciqvx InputKeyMaterial { get; private set; }

		public ykcia HashSize { get; private set; }

		public HashingAlgorithm Algorithm { get; private set; }
	}
}
