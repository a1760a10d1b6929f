namespace Rebex.IO.FileSystem
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using Rebex;

	/// <summary>
	/// Abstraction of the filesystem location - starts with slash
	/// ('<c>/</c>').  Absolute path represents a location in a file system
	/// or another service supported by <see cref="Node"/>s.
	/// </summary>
	public sealed partial class NodePath : IEnumerable<string>, IEquatable<NodePath>
	{
		/// <summary>
		/// Directory separator char
		/// </summary>
		public const char DirectorySeparator = '/';


		/// <summary>
		/// Root path directory name -  "<c>/</c>".
		/// </summary>
		public const string RootDirectoryName = "/";

		/// <summary>
		/// Shared by all instances. GetInvalidFileNameChars returns a copy from ToArray, so callers
		/// cannot change this array.
		/// </summary>
		private static readonly char[] invalidPathChars = draralor.dxtkw.gexeu;

		/// <summary>
		/// The empty path
		/// </summary>
		public static readonly NodePath Empty = new NodePath(string.Empty);

		/// <summary>
		/// A single stateless instance, shared by every caller of Comparer.
		/// </summary>
		private static readonly IEqualityComparer<NodePath> customComparer = new CustomComparer();

		private const string placeHolder = "placeholder";

		private draralor.dxtkw _path = null;

		
		/// <summary>
		/// Initializes a new instance of the <see cref="NodePath"/> class
		/// Resulting path will be normalized. Occurrences of directory and file names
		/// consisting entirely of '<c>.</c>' (dot) or '<c>..</c>' (dot dot) enclosed between
		/// directory separators '<c>/</c>' will be handled (i.e. removed in case of a single dot
		/// or by navigating to a parent directory in case of a double dot).
		/// </summary>
		/// <param name="stringPath">
		/// A valid path string
		/// </param>
		public NodePath(string stringPath)
        {
			// Null is rejected outright. Only the empty string gets the special case below.
			if (stringPath == null)
				throw new ArgumentNullException(nameof(stringPath));

			// The empty string skips LoadPath validation and maps to njbtq. The static Empty field
			// is built this way.
			if (string.Empty.Equals(stringPath))
            {
				_path = draralor.dxtkw.njbtq;
				return;
            }

			LoadPath(stringPath);
        }

		/// <summary>
		/// Wraps the given instance as it is, without running LoadPath, so no validation happens
		/// here.
		/// </summary>
		internal NodePath(draralor.dxtkw absolutePath)
		{
			if (absolutePath == null)
				throw new ArgumentNullException(nameof(absolutePath));

			_path = absolutePath;
		}

		/// <summary>
		/// Common path comparer.
		/// <para>
		/// Compares normalized string representations of the paths, case is ignored.
		/// </para>
		/// </summary>
		public static IEqualityComparer<NodePath> Comparer { get { return customComparer; } }

		/// <summary>
		/// Returns the path file name without separator or <see cref="string.Empty"/> for
		/// the root path.
		/// </summary>
		public string FileName { get { return IsRootPath ? string.Empty : _path.dsogn; } }

		/// <summary>
		/// Returns the path file name without separator and extension.
		/// For the root path <see cref="string.Empty"/> is returned.
		/// </summary>
		/// <returns>File name part of path</returns>
		public string FileNameWithoutExtension { get { return IsRootPath ? string.Empty : _path.bxgac; } }

		/// <summary>
		/// Determines if actual path has extension.
		/// </summary>
		public bool HasExtension { get { return _path.mqxec; } }

		/// <summary>
		/// Returns <see cref="IEnumerable{T}"/> of <see cref="string"/> where
		/// each element is one part of path.
		/// </summary>
		public IEnumerable<string> PathParts { get { return _path.dqbzm.Skip(1); } }

		/// <summary>
		/// Returns parent path.
		/// </summary>
		/// <returns>
		/// Parent path
		/// </returns>
		public NodePath ParentPath { get { return new NodePath(_path.mcnph); } }

		/// <summary>
		/// Returns the path extension name.
		/// </summary>
		public string Extension { get { return _path.giizb; } }

		/// <summary>
		/// Determines if actual <see cref="NodePath"/> points to nothing.
		/// </summary>
		public bool IsEmpty { get { return _path.mmgzg; } }

		/// <summary>
		/// Returns the absolute path as separated <see cref="string"/>.
		/// </summary>
		public string StringPath { get { return _path.zjrsv; } }

		/// <summary>
		/// Determines if actual path points to the rot path.
		/// </summary>
		public bool IsRootPath { get { return _path.nrota; } }

		/// <summary>
		/// Gets the path part at defined index.
		/// </summary>
		/// <value>
		/// The path part.
		/// </value>
		public string this[int index] => PathParts.ElementAt(index);

		/// <summary>
		/// Gets the invalid file name chars.
		/// </summary>
		public static char[] GetInvalidFileNameChars() => invalidPathChars.ToArray();

		/// <summary>
		/// Returns the number of instances in <see cref="PathParts"/>.
		/// </summary>
		public int PathPartsCount
        {
			get
			{
				// One less than qjbtf(), but never negative: 0 stays 0 and 3 gives 2. This lines
				// up with PathParts skipping its first element.
				return _path.qjbtf() == 0 ? 0 : _path.qjbtf() - 1;
			}
		}

		/// <summary>
		/// Returns a new instance of <see cref="NodePath"/> following path part - if there
		/// is already an ending directory separator ('<c>/</c>') only <paramref name="pathPart"/> is added.
		/// </summary>
		/// <param name="pathPart">
		/// Path part to add
		/// </param>
		/// <returns>New instance of path with added path part</returns>
		public NodePath AddPathPart(string pathPart)
        {
			// Returns a new instance, and this one is left unchanged.
			return new NodePath(InnerPath.keqdo(pathPart));
        }

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator{T}" /> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<string> GetEnumerator()
		{
			return PathParts.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator" /> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Normalized key shared by Equals, GetHashCode, StartsWith and CustomComparer. An empty
		/// path yields "" and the root yields "/". Other paths go through cxrxt and then upidl.
		/// </summary>
		private string ComparablePath
        {
			get
			{
				if (IsEmpty)
					return string.Empty;

				if (InnerPath.nrota)
					return RootDirectoryName;

				return draralor.upmen.upidl(draralor.upmen.cxrxt(StringPath));
			}
        }

		/// <summary>
		/// The setter is used only by LoadPath during construction, so instances do not change
		/// afterwards.
		/// </summary>
		private draralor.dxtkw InnerPath
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}

		/// <summary>
		/// Both the dlbnq check failing and oanko throwing NodePathException end in FixPath. The
		/// caller therefore always sees a NodePathException that includes the input string.
		/// </summary>
		void LoadPath(string stringPath)
        {
			if (!draralor.upmen.dlbnq(stringPath))
				FixPath(stringPath);

			try
			{
				// The argument is passed through fubzf before oanko parses it.
				InnerPath = draralor.dxtkw.oanko(placeHolder, new string[] { draralor.upmen.fubzf(stringPath) });
			}
			catch(NodePathException)
            {
				FixPath(stringPath);
            }
		}

		/// <summary>
		/// Always throws. It never returns to LoadPath.
		/// </summary>
		static void FixPath(string stringPath)
        {
			throw new NodePathException($"{"Invalid Path - "}{stringPath}.");
		}
    }
}
