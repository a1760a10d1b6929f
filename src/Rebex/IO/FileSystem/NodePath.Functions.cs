/*
 * Gives assembly-internal code direct access to the wrapped inner path object.
 */
namespace Rebex.IO.FileSystem
{
	using Rebex;

	partial class NodePath
	{
		internal draralor.dxtkw gyhye()
        {
			return InnerPath;
        }
	}
}
