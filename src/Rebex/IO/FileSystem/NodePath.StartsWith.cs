namespace Rebex.IO.FileSystem
{
	using System;
	using Rebex;

	partial class NodePath
	{
		/// <summary>
		/// Determines whether actual <see cref="NodePath"/> starts with
		/// <paramref name="otherPath"/>.
		/// </summary>
		/// <param name="otherPath">
		/// <see cref="NodePath"/> to compare with actual <see cref="NodePath"/>
		/// </param>
		/// <returns>
		///   <c>true</c> if the actual path starts with <paramref name="otherPath"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool StartsWith(NodePath otherPath)
        {
			// Two empty paths count as a match, while an empty path and a non-empty one never do.
			if (otherPath == null)
				throw new ArgumentNullException(nameof(otherPath));

			if (IsEmpty && otherPath.IsEmpty)
                return IsEmpty;

			if (IsEmpty || otherPath.IsEmpty)
                return false;

			// This is a plain string prefix test on the normalized forms, with case ignored.
			return this.ComparablePath.StartsWith(otherPath.ComparablePath, StringComparison.OrdinalIgnoreCase);
        }
	}
}
