namespace Rebex.IO
{
	/// <summary>
	/// A checksum algorithm. None, the default, means that no checksum is possible.
	/// </summary>
	public enum ChecksumAlgorithm
	{
		None,
		CRC32,
		MD5,
		SHA1,
	}
}
