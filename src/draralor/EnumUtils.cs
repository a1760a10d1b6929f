using System;
using Rebex.IO;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// Methods simplifying mutual conversions between members of FTP checksum
	/// enumerations and members of checksum algorithm enumeration from Rebex for .NET.
	/// </summary>
	internal static class leokt
	{
		/// <summary>
		/// Ensures that the value of enum is valid.
		/// </summary>
		public static void nnnfx(FtpChecksumType value, string valueName)
		{
			// Only Crc, MD5 and SHA1 pass; any other member or undefined cast value throws, naming
			// valueName as the parameter.
			switch (value)
			{
				case FtpChecksumType.Crc: break;
				case FtpChecksumType.MD5: break;
				case FtpChecksumType.SHA1: break;
				default: throw new ArgumentOutOfRangeException(valueName, value, "Unsupported checksum type.");
			}
		}

		/// <summary>
		/// Ensures that the value of enum is valid.
		/// </summary>
		public static void djbfm(ChecksumAlgorithm value, string valueName)
		{
			// Accepts the same three algorithms the FTP conversion maps to, so a value passing
			// this check always converts.
			switch (value)
			{
				case ChecksumAlgorithm.CRC32: break;
				case ChecksumAlgorithm.MD5: break;
				case ChecksumAlgorithm.SHA1: break;
				default: throw new ArgumentOutOfRangeException(valueName, value, "Unsupported checksum algorithm.");
			}
		}

		/// <summary>
		/// Converts <b>FtpChecksumType</b> enumeration member value to <b>ChecksumAlgorithm</b>
		/// enumeration member value if its corresponding non-FTP value. Throws an exception
		/// if there is no 1to1 mapping.
		/// </summary>
		public static ChecksumAlgorithm wvcqz(FtpChecksumType type)
		{
			// Crc maps to CRC32; the other two keep their names, and this stays the exact inverse
			// of the reverse conversion.
			switch (type)
			{
				case FtpChecksumType.Crc: return ChecksumAlgorithm.CRC32;
				case FtpChecksumType.MD5: return ChecksumAlgorithm.MD5;
				case FtpChecksumType.SHA1: return ChecksumAlgorithm.SHA1;
				default: throw new ArgumentOutOfRangeException("type", type, "Argument is out of range of valid values.");
			}
		}

		/// <summary>
		/// Converts <b>ChecksumAlgorithm</b> enumeration member value to <b>FtpChecksumType</b>
		/// enumeration member value if its corresponding FTP value. Throws an exception
		/// if there is no 1to1 mapping.
		/// </summary>
		public static FtpChecksumType ConvertFromChecksumAlgorithmToFtpChecksumType(ChecksumAlgorithm algorithm)
		{
			// Any algorithm outside these three throws rather than picking a nearest FTP type,
			// since the server side has no match.
			switch (algorithm)
			{
				case ChecksumAlgorithm.CRC32: return FtpChecksumType.Crc;
				case ChecksumAlgorithm.MD5: return FtpChecksumType.MD5;
				case ChecksumAlgorithm.SHA1: return FtpChecksumType.SHA1;
				default: throw new ArgumentOutOfRangeException("algorithm", algorithm, "Argument is out of range of valid values.");
			}
		}
	}
}
