using System;

namespace draralor
{
	/// <summary>
	/// Access to an opened file; the values are those of <see cref="System.IO.FileAccess"/>.
	/// </summary>
	[Flags]
	internal enum gqgip
	{
		/// <summary>Read.</summary>
		lmejo = 1,
		/// <summary>Write.</summary>
		fwctn = 2,
		/// <summary>Read and write.</summary>
		opdfu = 3,
	}
}
