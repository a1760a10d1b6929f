/*
 * Returns a new tdkyh built from fixed constants, including the "Sftp" label.
 */
using System.Security.Cryptography.X509Certificates;

namespace draralor
{
	internal static class SftpProductInfo
	{
		public static tdkyh Create()
		{
			return new tdkyh(kuoxf.ojgck, "Sftp", 7733, "R5.1", ".NET 4.0-4.8", xcqkq.qijne);
		}
	}
}
