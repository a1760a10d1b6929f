using System;

namespace draralor
{
	/// <summary>
	/// The revocation reasons of an issuing distribution point (ReasonFlags, RFC 5280 5.2.5): reason n is the flag 1 &lt;&lt; n.
	/// </summary>
	[Flags]
	internal enum okkip
	{
	}
}
