namespace draralor
{
	/// <summary>
	/// The first byte of the signature scheme codes that are not a hash/signature pair.
	/// </summary>
	internal enum eivpd : byte
	{
		/// <summary>The intrinsic schemes (RSA-PSS, RFC 8446 4.2.3), 0x08nn.</summary>
		psddr = 8,
	}
}
