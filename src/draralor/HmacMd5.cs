/*
 * Computes HMAC-MD5 with a 64-byte block. The key is XORed into an inner pad (0x36) and an outer
 * pad (0x5c), the data is hashed behind the inner pad, and that 16-byte digest is hashed behind
 * the outer pad.
 */
using System;
using Rebex.Security.Cryptography;

namespace draralor {
internal class HmacMd5 {
	private readonly byte[] key;

	public HmacMd5(byte[] key) {
		if (key == null)
			throw new ArgumentNullException("key");
		// A key longer than 64 bytes becomes its 16-byte MD5 digest. Shorter keys leave the rest
		// of the pad unchanged, which is the same as zero-padding the key.
		if (key.Length > 64)
			key = HashingAlgorithm.ComputeHash(HashingAlgorithmId.MD5, key);

		this.key = key;
	}

	public byte[] ComputeHash(byte[] data) {
		var hashing = new HashingAlgorithm(HashingAlgorithmId.MD5);
		var buffer = new byte[64 + data.Length];
		var outerPad = new byte[64 + hashing.HashSize / 8];

		for (int i = 0; i < 64; i++) {
			buffer[i] = 0x36;
			outerPad[i] = 0x5c;
		}

		for (int i = 0; i < key.Length; i++)
		{
			buffer[i] ^= key[i];
			outerPad[i] ^= key[i];
		}

		data.CopyTo(buffer, 64);
		data = hashing.ComputeHash(buffer);
		data.CopyTo(outerPad, 64);

		return hashing.ComputeHash(outerPad);
	}
}
}
