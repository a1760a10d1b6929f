using System;

namespace draralor
{
	/// <summary>
	/// Attributes of a file system item; the bits are those of <see cref="System.IO.FileAttributes"/>.
	/// </summary>
	[Flags]
	internal enum alkdw
	{
		ReadOnly = 0x1,
		Hidden = 0x2,
		System = 0x4,
		Archive = 0x20,
		SparseFile = 0x200,
		ReparsePoint = 0x400,
	}
}
