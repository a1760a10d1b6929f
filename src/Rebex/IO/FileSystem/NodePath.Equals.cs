namespace Rebex.IO.FileSystem
{
	using System;
	using Rebex;

	public sealed partial class NodePath
    {
		/// <summary>
		/// Compares <see cref="NodePath"/> instance with <paramref name="other"/> instance.
		/// The instances are equal if given <paramref name="other"/> instance is not <c>null</c> and
		/// if their normalized paths are equal, case is ignored.
		/// </summary>
		/// <param name="other">
		/// <see cref="NodePath"/> to compare with - can be <c>null</c>
		/// </param>
		/// <returns>
		/// <c>true</c> when paths are equal; otherwise <c>false</c>
		/// </returns>
		public bool Equals(NodePath other)
        {
			// Here != goes through object.Equals, which returns false for a null argument before
			// calling Equals, so there is no recursion.
			return other != null && this.ComparablePath.Equals(other.ComparablePath, StringComparison.OrdinalIgnoreCase);
        }

		/// <summary>
		/// Returns instance of <see cref="NodePath"/>, containing path parts
		/// up to <paramref name="subPathEndIndex"/>.
		/// </summary>
		/// <param name="subPathEndIndex">
		/// End of path used to create new <see cref="NodePath"/>
		/// </param>
		/// <returns>
		/// New <see cref="NodePath"/> instance
		/// </returns>
		public NodePath GetSubPath(int subPathEndIndex)
        {
			// subPathEndIndex is inclusive. Index 0 keeps one part, so libhu receives 1.
			int end = subPathEndIndex + 1;
			return new NodePath(InnerPath.libhu(end));
        }

		/// <summary>
		/// Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			//check for null
			if (ReferenceEquals(null, obj))
				return false;
			//if reference equals
			if (ReferenceEquals(this, obj))
				return true;
			//check types
			if (obj.GetType() != GetType())
				return false;
			//call strongly-typed equals
			return Equals((NodePath) obj);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance.
		/// </returns>
		public override int GetHashCode()
		{
			// Used together with Equals, which compares ComparablePath ignoring case.
			return ComparablePath.GetHashCode();
		}
    }
}
