/*
 * Builds a tdkyh descriptor from fixed literal values.
 */
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace draralor
{
	internal static class qgfko
	{
		public static tdkyh xtvwt()
		{
			return new tdkyh(kuoxf.agwru, "Common", 7733, "R5.1", ".NET 4.0-4.8", xcqkq.qijne);
		}
	}
}
