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

		/// <summary>The absolute form of a local path.</summary>
		public static string biuoe(string path)
		{
			return Path.GetFullPath(path);
		}
	}
}
