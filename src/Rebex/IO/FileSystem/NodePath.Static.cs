namespace Rebex.IO.FileSystem
{
	using Rebex;

	partial class NodePath
	{
		/// <summary>
		///Combines path parts and returns new instance of <see cref="NodePath"/>.
		/// </summary>
		/// <param name="pathParts">
		/// Parts of absolute path to combine
		/// </param>
		/// <returns>
		/// Instance of <see cref="NodePath"/> consisting of combined <paramref name="pathParts"/>
		/// </returns>
		public static NodePath Combine(params string[] pathParts)
		{
			// Each call builds a new instance from the combined parts.
			return (NodePath)draralor.upmen.eovxj(pathParts);
		}
	}
}
