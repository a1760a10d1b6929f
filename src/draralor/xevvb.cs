namespace draralor
{
	/// <summary>
	/// The magic value that begins a BCrypt elliptic curve key blob, read as a big-endian number ("ECS1" = 0x45435331). On
	/// the NIST curves (fvvzy ECDSA, qxalg ECDH) the low byte holds the curve's parameter number ('1' to '6'); the other
	/// curves use the generic blobs. khqjs marks a key that has no elliptic curve blob (RSA, DSA).
	/// </summary>
	internal enum xevvb
	{
		khqjs = 0,
		fvvzy = 0x45435300,     // "ECS" + number: ECDSA on a NIST curve
		qxalg = 0x45434B00,     // "ECK" + number: ECDH on a NIST curve
		mqzwl = 0x45434453,     // "ECDS": ECDSA on a named curve
		azpuv = 0x4543444B,     // "ECDK": ECDH on a named curve
		zbblf = 0x45434450,     // "ECDP": ECDSA public key, generic curve
		tqcjh = 0x45435356,     // "ECSV": ECDSA private key, generic curve
		gwxby = 0x45434B50,     // "ECKP": ECDH public key, generic curve
		qhwgq = 0x45434B56,     // "ECKV": ECDH private key, generic curve
	}
}
