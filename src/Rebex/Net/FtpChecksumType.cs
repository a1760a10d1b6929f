namespace Rebex.Net
{
	/// <summary>
	/// A checksum the server computes: XCRC, XMD5 or XSHA1.
	/// </summary>
	public enum FtpChecksumType
	{
		Crc,
		MD5,
		SHA1,
	}
}
