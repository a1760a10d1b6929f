namespace Rebex.IO.FileSystem
{
    using Rebex;

	partial class NodePath
	{
		/// <summary>
		/// Determines if <paramref name="path"/> is null or empty path.
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="path"/> is considered null; otherwise <c>false</c>
		/// </returns>
		public static bool IsNullOrEmpty(NodePath path)
        {
			// The == here goes through object.Equals, so a null path never calls IsEmpty.
			return path == null || path.IsEmpty;
        }
	}
}
