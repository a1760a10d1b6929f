namespace Rebex.IO.FileSystem
{
	using Rebex;

	public sealed partial class NodePath
	{
		/// <summary>
		/// Returns a new instance of <see cref="NodePath"/> with given <paramref name="extension"/>.
		/// If <paramref name="extension"/> is <c>null</c> or <see cref="string.Empty"/> instance
		/// without extension is returned.
		/// </summary>
		/// <param name="extension">
		/// Extension of a file - <c>null</c> for no extension
		/// </param>
		/// <returns>Path with  the extension</returns>
		public NodePath AddExtension(string extension)
        {
			// Each call returns a new NodePath, and this instance is left unchanged. Handling of
			// null or empty extension is left to rekex.
			return new NodePath(InnerPath.rekex(extension));
        }

		/// <summary>
		/// Returns a new instance of <see cref="NodePath"/> with given <paramref name="extension"/>.
		/// If <paramref name="extension"/> is <c>null</c> or <see cref="string.Empty"/> instance
		/// without extension is returned.
		/// </summary>
		/// <param name="extension">
		/// Extension of a file - <c>null</c> for no extension
		/// </param>
		/// <returns>Path with  the extension</returns>
		public NodePath ChangeExtension(string extension)
        {
			// The old extension is removed first, so an existing extension is replaced rather than
			// appended to.
			return RemoveExtension().AddExtension(extension);
        }

		/// <summary>
		/// Removes extension from <see cref="NodePath"/>. If actual <see cref="NodePath"/>
		/// is the root path current instance is returned.
		/// </summary>
		/// <returns>Path without extension</returns>
		public NodePath RemoveExtension()
        {
			// This is the same test as IsRootPath. The root has no extension to strip, so the same
			// instance comes back.
			if (InnerPath.nrota)
				return this;
			return new NodePath(InnerPath.yysyo());
        }
	}
}
