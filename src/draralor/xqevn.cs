namespace draralor
{
	/// <summary>
	/// The obfuscated name of Rebex.Net.Activation, used by Sftp.
	/// </summary>
	internal static class xqevn
	{
		public static tdkyh uoatj()
		{
			return Rebex.Net.Activation.GetKey();
		}
	}
}
