using System;

namespace Rebex.IO
{
	/// <summary>
	/// The date and time values of an item, as flags.
	/// </summary>
	[Flags]
	public enum ItemDateTimes
	{
		None = 0,
		LastWriteTime = 1,
	}
}
