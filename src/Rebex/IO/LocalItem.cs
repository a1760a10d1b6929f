using System;
using System.IO;
using System.IO.Hashing;
using System.Security.Cryptography;

namespace Rebex.IO
{
	/// <summary>
	/// A file or directory of the local file system.
	/// </summary>
	public class LocalItem : FileSystemItem
	{
		private readonly string path;
		private readonly FileSystemInfo info;

		/// <summary>
		/// Initializes an item for the local path.
		/// </summary>
		public LocalItem(string path)
		{
			this.path = path;
			info = Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
		}

		/// <summary>Gets the name.</summary>
		public override string Name
		{
			get { return info.Name; }
		}

		/// <summary>Gets the path as given.</summary>
		public override string Path
		{
			get { return path; }
		}

		/// <summary>Gets the absolute path.</summary>
		public string FullPath
		{
			get { return info.FullName; }
		}

		internal void SetLastWriteTime(DateTime time) { info.LastWriteTime = time; }

		/// <summary>Gets the length of a file; 0 for a directory.</summary>
		public override long Length
		{
			get { return IsFile ? ((FileInfo)info).Length : 0; }
		}

		/// <summary>Gets whether the item is an existing file.</summary>
		public override bool IsFile
		{
			get { return info is FileInfo && info.Exists; }
		}

		/// <summary>Gets whether the item is a directory.</summary>
		public override bool IsDirectory
		{
			get { return info is DirectoryInfo; }
		}

		/// <summary>Gets whether the item is a symbolic link.</summary>
		public override bool IsLink
		{
			get { return info.LinkTarget != null; }
		}

		protected override DateTime? GetLastWriteTime()
		{
			return info.Exists ? info.LastWriteTime : (DateTime?)null;
		}

		protected override DateTime? GetLastAccessTime()
		{
			return info.Exists ? info.LastAccessTime : (DateTime?)null;
		}

		protected override DateTime? GetCreationTime()
		{
			return info.Exists ? info.CreationTime : (DateTime?)null;
		}

		/// <summary>
		/// Calculates the checksum of a local file.
		/// </summary>
		public static Checksum GetChecksum(string path, ChecksumAlgorithm algorithm)
		{
			using (FileStream stream = File.OpenRead(path))
				return CalculateChecksum(stream, algorithm, -1);
		}

		/// <summary>
		/// Calculates the checksum of the next bytes of the stream (all that remain when length is negative).
		/// </summary>
		public static Checksum CalculateChecksum(Stream stream, ChecksumAlgorithm algorithm, long length)
		{
			NonCryptographicHashAlgorithm crc = null;
			IncrementalHash hash = null;
			switch (algorithm)
			{
				case ChecksumAlgorithm.CRC32: crc = new Crc32(); break;
				case ChecksumAlgorithm.MD5: hash = IncrementalHash.CreateHash(HashAlgorithmName.MD5); break;
				case ChecksumAlgorithm.SHA1: hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA1); break;
				default: throw new ArgumentOutOfRangeException("algorithm", algorithm, "Unsupported checksum algorithm.");
			}
			byte[] buffer = new byte[65536];
			while (length != 0)
			{
				int n = stream.Read(buffer, 0, length < 0 || length > buffer.Length ? buffer.Length : (int)length);
				if (n == 0)
					break;
				if (crc != null)
					crc.Append(new ReadOnlySpan<byte>(buffer, 0, n));
				else
					hash.AppendData(buffer, 0, n);
				if (length > 0)
					length -= n;
			}
			// CRC32 values are given most significant byte first, as servers report them
			byte[] value = crc != null ? BitConverter.GetBytes(((Crc32)crc).GetCurrentHashAsUInt32()) : hash.GetHashAndReset();
			if (crc != null && BitConverter.IsLittleEndian)
				Array.Reverse(value);
			return new Checksum(algorithm, value);
		}
	}
}
