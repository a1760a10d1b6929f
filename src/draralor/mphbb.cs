using System;

namespace draralor
{
	/// <summary>
	/// Which fields of an <see cref="iazol"/> hold a value.
	/// </summary>
	[Flags]
	internal enum mphbb
	{
		NodeType = 1,
		NodeFlag = 2,
		Name = 4,
		/// <summary>File size.</summary>
		polxq = 8,
		/// <summary>Creation time.</summary>
		cyerr = 16,
		/// <summary>Last write time.</summary>
		uusex = 32,
		/// <summary>Last access time.</summary>
		ucpsb = 64,
	}
}
