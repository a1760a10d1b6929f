namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The input of HKDF-Expand-Label (RFC 8446 7.1): the secret, the label, the context and the
	/// output length; without a length, the output is as long as the hash.
	/// </summary>
	internal sealed class utumy
	{
		public utumy(vidak secret, ogvxn label, nkjey context, HashingAlgorithm hashingAlgorithm)
			: this(secret, label, context, (int)ofjvg.ofcnk(hashingAlgorithm), hashingAlgorithm)
		{
		}

		public utumy(vidak secret, ogvxn label, nkjey context, int length, HashingAlgorithm hashingAlgorithm)
		{
			if (hashingAlgorithm == null)
			{
				throw new ArgumentNullException("hashingAlgorithm");
			}
			if (length <= 0)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			Secret = secret;
			Label = label;
			Context = context;
			Length = length;
			Algorithm = hashingAlgorithm;
		}

		public vidak Secret { get; private set; }

		public ogvxn Label { get; private set; }

		public nkjey Context { get; private set; }

		public int Length { get; private set; }

		public HashingAlgorithm Algorithm { get; private set; }
	}
}
