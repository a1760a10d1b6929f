using System;

namespace Rebex.IO
{
	/// <summary>
	/// A checksum: its algorithm and value. As a string it is the value in lowercase hexadecimal, so checksums
	/// made locally and by a server compare equal as strings.
	/// </summary>
	public struct Checksum
	{
		private readonly ChecksumAlgorithm algorithm;
		private readonly byte[] value;

		/// <summary>
		/// Initializes a checksum from its algorithm and value.
		/// </summary>
		public Checksum(ChecksumAlgorithm algorithm, byte[] value)
		{
			this.algorithm = algorithm;
			this.value = value;
		}

		/// <summary>Gets the algorithm.</summary>
		public ChecksumAlgorithm Algorithm
		{
			get { return algorithm; }
		}

		/// <summary>Gets the value in lowercase hexadecimal.</summary>
		public string Value { get { return ToString(); } }

		/// <summary>Returns the value in lowercase hexadecimal.</summary>
		public override string ToString()
		{
			return value == null ? "" : Convert.ToHexString(value).ToLowerInvariant();
		}

		/// <summary>Returns the value in lowercase hexadecimal.</summary>
		public static explicit operator string(Checksum checksum)
		{
			return checksum.ToString();
		}
	}
}
