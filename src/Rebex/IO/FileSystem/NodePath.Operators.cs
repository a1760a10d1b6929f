namespace Rebex.IO.FileSystem
{
	using Rebex;

	partial class NodePath
	{
		/// <summary>
		/// Compares two paths - checks for equality.
		/// </summary>
		/// <param name="left">Left-side of the comparison</param>
		/// <param name="right">Right-side of the comparison</param>
		/// <returns>
		/// <c>true</c> if paths are equal; otherwise <c>false</c>
		/// </returns>
		public static bool operator ==(NodePath left, NodePath right)
        {
			// object.Equals returns true when both are null and false when only one is null.
			// Otherwise it calls the virtual Equals, which compares ComparablePath ignoring case.
			return object.Equals(left, right);
        }

		/// <summary>
		/// Compares two paths - checks for inequality. 
		/// </summary>
		/// <param name="left">Left-side of the comparison</param>
		/// <param name="right">Right-side of the comparison</param>
		/// <returns>
		/// <c>true</c> if paths are not equal; otherwise <c>false</c>
		/// </returns>
		public static bool operator !=(NodePath left, NodePath right)
        {
			// This is the exact negation of ==, so the null rules are the same.
			return !object.Equals(left, right);
        }

		/// <summary>
		/// Returns absolute path as <see cref="string"/>
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents actual <see cref="NodePath"/>
		/// </returns>
		public override string ToString()
        {
			return StringPath;
        }

		/// <summary>
		/// Performs explicit cast from <see cref="NodePath"/> to <see cref="string"/>
		/// </summary>
		/// <param name="path">Path to cast</param>
		public static explicit operator string(NodePath path)
        {
			return path.StringPath;
        }

		/// <summary>
		/// Performs implicit conversion from <see cref="string"/> to <see cref="NodePath"/>
		/// </summary>
		/// <param name="path">Path to cast</param>
		public static implicit operator NodePath(string path)
        {
			// A null string throws ArgumentNullException and an invalid one throws
			// NodePathException. This implicit conversion can therefore throw wherever a string is
			// used as a NodePath.
			return new NodePath(path);
        }
	}
}
