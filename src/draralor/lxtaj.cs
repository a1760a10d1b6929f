using System.Collections.Generic;

namespace draralor
{
	/// <summary>
	/// Lookup tables the TLS 1.3 engine builds once and keeps for the process.
	/// </summary>
	internal static class lxtaj
	{
		/// <summary>Signature algorithm OIDs to the cases of nvvkm's scheme switch; built lazily by nvvkm.</summary>
		public static Dictionary<string, int> xonfx;
	}
}
