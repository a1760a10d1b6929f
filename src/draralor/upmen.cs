using System;
using System.Text;

namespace draralor
{
	/// <summary>
	/// Path string helpers of <see cref="Rebex.IO.FileSystem.NodePath"/>.
	/// </summary>
	internal static class upmen
	{
		private static readonly char[] separators = new char[] { '/', '\\' };

		/// <summary>
		/// Whether <paramref name="path"/> is an absolute path: it starts with a separator ('/' or '\')
		/// and its parts hold no invalid character.
		/// </summary>
		public static bool dlbnq(string path)
		{
			if (string.IsNullOrEmpty(path) || Array.IndexOf(separators, path[0]) < 0)
				return false;

			foreach (string part in path.Split(separators))
			{
				if (part.IndexOfAny(dxtkw.gexeu) >= 0)
					return false;
			}
			return true;
		}

		/// <summary>Turns the backslashes into '/'.</summary>
		public static string fubzf(string path)
		{
			return path.Replace('\\', '/');
		}

		/// <summary>Removes the trailing separators; the root stays "/".</summary>
		public static string cxrxt(string path)
		{
			string trimmed = path.TrimEnd('/');
			return trimmed.Length == 0 ? "/" : trimmed;
		}

		/// <summary>The key of a path that ignores case.</summary>
		public static string upidl(string path)
		{
			return path.ToUpperInvariant();
		}

		/// <summary>Joins the parts into one absolute path string; empty parts are skipped.</summary>
		public static string eovxj(string[] pathParts)
		{
			if (pathParts == null)
				throw new ArgumentNullException("pathParts");

			StringBuilder sb = new StringBuilder();
			foreach (string part in pathParts)
			{
				if (part == null)
					throw new ArgumentNullException("pathParts");

				string name = part.Trim(separators);
				if (name.Length > 0)
					sb.Append('/').Append(name);
			}
			return sb.Length == 0 ? "/" : sb.ToString();
		}
	}
}
