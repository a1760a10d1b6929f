using System;
using System.IO;

namespace draralor
{
	/// <summary>
	/// Local file helpers.
	/// </summary>
	internal static class yqtvm
	{
		/// <summary>The local path of a file stream; null for any other stream.</summary>
		public static string huhoj(Stream stream)
		{
			FileStream file = stream as FileStream;
			return file == null ? null : file.Name;
		}

		/// <summary>Whether a local directory exists at the path.</summary>
		public static bool qiyur(string path)
		{
			return Directory.Exists(path);
		}

		/// <summary>Opens a local file for reading.</summary>
		public static Stream uyspg(string path)
		{
			return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		/// <summary>The absolute form of a local path.</summary>
		public static string biuoe(string path)
		{
			return Path.GetFullPath(path);
		}

		/// <summary>Opens a local file; a failure is reported through the caller's exception factory.</summary>
		public static FileStream deesm(string path, FileMode mode, FileAccess access, FileShare share, Func<string, Exception, Exception> onError)
		{
			try
			{
				return new FileStream(path, mode, access, share);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				throw onError(ex.Message, ex);
			}
		}

		/// <summary>
		/// Sets the chosen times of a local file from an item (the times it has).
		/// </summary>
		public static void qvlds(string path, Rebex.IO.FileSystemItem item, Rebex.IO.ItemDateTimes times)
		{
			if ((times & Rebex.IO.ItemDateTimes.LastWriteTime) != 0 && item != null && item.LastWriteTime != null)
				File.SetLastWriteTime(path, item.LastWriteTime.Value);
		}

		/// <summary>
		/// The exception of a stream operation that cannot be done (a bad seek).
		/// </summary>
		public static Exception lasbj(string message)
		{
			return new IOException(message);
		}
	}
}
