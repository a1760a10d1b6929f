using System;
using System.Collections.Generic;
using Rebex.IO.FileSystem;

namespace draralor
{
	/// <summary>
	/// An absolute path of a virtual file system: the root ("/") followed by the names of the
	/// directories and the item. It holds no parts when empty. Instances do not change; "." and ".."
	/// are resolved when a path is parsed.
	/// </summary>
	internal sealed class dxtkw
	{
		private const string Root = "/";

		/// <summary>Characters a part of a path cannot hold.</summary>
		public static readonly char[] gexeu = vcxwq.piagq();

		/// <summary>The empty path.</summary>
		public static readonly dxtkw njbtq = new dxtkw(new string[0]);

		private readonly string[] parts;

		private dxtkw(string[] parts)
		{
			this.parts = parts;
		}

		/// <summary>
		/// Parses <paramref name="paths"/> as one absolute path, each string following the one
		/// before. <paramref name="name"/> names the owner of the path and is not a part of it.
		/// </summary>
		/// <exception cref="NodePathException">A part holds an invalid character or ".." goes above the root.</exception>
		public static dxtkw oanko(string name, string[] paths)
		{
			if (paths == null)
				throw new ArgumentNullException("paths");

			List<string> list = new List<string>();
			list.Add(Root);
			foreach (string path in paths)
			{
				if (path == null)
					throw new ArgumentNullException("paths");

				foreach (string part in path.Split(NodePath.DirectorySeparator))
				{
					switch (part)
					{
						case "":
						case ".":
							break;
						case "..":
							if (list.Count == 1)
								throw new NodePathException("Path goes above the root directory.");
							list.RemoveAt(list.Count - 1);
							break;
						default:
							CheckName(part);
							list.Add(part);
							break;
					}
				}
			}
			return new dxtkw(list.ToArray());
		}

		private static void CheckName(string name)
		{
			if (name.IndexOfAny(gexeu) >= 0)
				throw new NodePathException("Invalid character in path part '" + name + "'.");
		}

		/// <summary>Name of the item; empty for the root and the empty path.</summary>
		public string dsogn
		{
			get { return parts.Length > 1 ? parts[parts.Length - 1] : string.Empty; }
		}

		/// <summary>Extension of the name with its dot, or empty. A leading dot alone starts no extension.</summary>
		public string giizb
		{
			get
			{
				string name = dsogn;
				int dot = name.LastIndexOf('.');
				return dot > 0 && dot < name.Length - 1 ? name.Substring(dot) : string.Empty;
			}
		}

		/// <summary>Name of the item without its extension.</summary>
		public string bxgac
		{
			get { return dsogn.Substring(0, dsogn.Length - giizb.Length); }
		}

		/// <summary>Whether the name has an extension.</summary>
		public bool mqxec
		{
			get { return giizb.Length > 0; }
		}

		/// <summary>The parts: the root first, then the names.</summary>
		public IEnumerable<string> dqbzm
		{
			get { return Array.AsReadOnly(parts); }
		}

		/// <summary>The parent path; the parent of the root is the empty path.</summary>
		public dxtkw mcnph
		{
			get { return parts.Length <= 1 ? njbtq : new dxtkw(Take(parts.Length - 1)); }
		}

		/// <summary>Whether the path is empty.</summary>
		public bool mmgzg
		{
			get { return parts.Length == 0; }
		}

		/// <summary>The path as a string: "" when empty, "/" for the root, else "/a/b".</summary>
		public string zjrsv
		{
			get
			{
				if (parts.Length <= 1)
					return parts.Length == 0 ? string.Empty : Root;
				return Root + string.Join(Root, parts, 1, parts.Length - 1);
			}
		}

		/// <summary>Whether the path is the root.</summary>
		public bool nrota
		{
			get { return parts.Length == 1; }
		}

		/// <summary>Number of parts, the root included.</summary>
		public int qjbtf()
		{
			return parts.Length;
		}

		/// <summary>Returns the path followed by <paramref name="pathPart"/> (parsed like a path).</summary>
		public dxtkw keqdo(string pathPart)
		{
			if (pathPart == null)
				throw new ArgumentNullException("pathPart");
			return oanko(null, new string[] { zjrsv, pathPart });
		}

		/// <summary>Returns the path with <paramref name="extension"/> added to the name ("txt" or ".txt").</summary>
		public dxtkw rekex(string extension)
		{
			if (string.IsNullOrEmpty(extension) || parts.Length <= 1)
				return this;
			string name = dsogn + (extension[0] == '.' ? extension : "." + extension);
			CheckName(name);
			return WithName(name);
		}

		/// <summary>Returns the path with the extension removed from the name.</summary>
		public dxtkw yysyo()
		{
			return mqxec ? WithName(bxgac) : this;
		}

		/// <summary>Returns the root followed by the first <paramref name="count"/> names.</summary>
		public dxtkw libhu(int count)
		{
			if (count < 0 || count > parts.Length - 1)
				throw new ArgumentOutOfRangeException("count", count, "Argument is out of range of valid values.");
			return new dxtkw(Take(count + 1));
		}

		private dxtkw WithName(string name)
		{
			string[] copy = (string[])parts.Clone();
			copy[copy.Length - 1] = name;
			return new dxtkw(copy);
		}

		private string[] Take(int count)
		{
			string[] copy = new string[count];
			Array.Copy(parts, copy, count);
			return copy;
		}
	}
}
