/*
 * Supplies the case-insensitive NodePath equality comparer exposed through the static Comparer
 * property, matching on normalized comparable path strings.
 */
using System;

namespace Rebex.IO.FileSystem
{
    public sealed partial class NodePath
	{
		sealed class CustomComparer : System.Collections.Generic.IEqualityComparer<NodePath>
		{
			/// <summary>
			/// Two null references count as equal through the first reference check; exactly one
			/// null gives false.
			/// </summary>
			public bool Equals(NodePath firstPath, NodePath secondPath)
			{
				//if reference equals
				if (ReferenceEquals(firstPath, secondPath))
					return true;
				//check for null
				if (ReferenceEquals(firstPath, null))
					return false;
				if (ReferenceEquals(secondPath, null))
					return false;
				//check types
				if (firstPath.GetType() != secondPath.GetType())
					return false;

				return string.Equals(firstPath.ComparablePath, secondPath.ComparablePath, StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(NodePath obj)
			{
				return obj.ComparablePath.GetHashCode();
			}
		}
	}
}
