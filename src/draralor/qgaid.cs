namespace draralor
{
	using System.Collections.Concurrent;
	using Rebex.Security.Cryptography.Pkcs;

	/// <summary>
	/// Key material registered for the groups whose keys are imported rather than generated
	/// (osunz.ojpdv); a group without registered material counts as unsupported.
	/// </summary>
	internal static class qgaid
	{
		private static readonly ConcurrentDictionary<hyeyu, PrivateKeyInfo> keys = new ConcurrentDictionary<hyeyu, PrivateKeyInfo>();

		/// <summary>
		/// True when key material is registered for the group.
		/// </summary>
		public static bool ptqnl(hyeyu group)
		{
			return keys.ContainsKey(group);
		}

		/// <summary>
		/// The key material registered for the group.
		/// </summary>
		public static PrivateKeyInfo pbkav(hyeyu group)
		{
			return keys[group];
		}
	}
}
