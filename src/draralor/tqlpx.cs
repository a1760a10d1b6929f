/*
 * A yxqtu that ignores every call. Its rxaer returns the same instance, so nested content is
 * discarded too. mudmm is the one shared instance, since the constructor is private.
 */
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace draralor
{
	internal sealed class tqlpx : yxqtu
	{
		private tqlpx()
		{
		}

		public void qprjn(qliey type, bool indefinite, int length)
		{
		}

		public yxqtu rxaer(qliey type, bool indefinite, int length)
		{
			return this;
		}

		public void dgiwg(byte[] value, int offset, int length)
		{
		}

		public void bzrvn()
		{
		}

		void yxqtu.tofpd(gxcsx serializer)
		{
		}

		public static readonly tqlpx mudmm = new tqlpx();
	}
}
