using System.Collections.Generic;

namespace draralor
{
	/// <summary>
	/// A node of the tree a batch operation walks: an item, its path (wdkaq), the item source it comes from
	/// (iofix), and, for a directory, the items listed in it.
	/// </summary>
	internal class giivp
	{
		public giivp(wqgfl item, umxrb source, giivp parent)
		{
			Item = item;
			wdkaq = item.Path;
			iofix = source;
			Parent = parent;
		}

		public wqgfl Item { get; private set; }

		public string wdkaq { get; private set; }

		public umxrb iofix { get; private set; }

		public giivp Parent { get; private set; }

		public readonly List<giivp> Children = new List<giivp>();
	}
}
