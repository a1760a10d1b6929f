using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Gives the product descriptor that the SSH sessions (Sftp, Scp) are activated for.
	/// </summary>
	internal static class Activation
	{
		public static tdkyh GetKey()
		{
			return SftpProductInfo.Create();
		}
	}
}
