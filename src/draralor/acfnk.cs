/*
 * A logger that discards everything: the level is set to Off on construction, every write method
 * is empty, and qhrug is the one instance, since the constructor is private.
 */
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Rebex;

namespace draralor
{
	internal class acfnk : LogWriterBase, vujbm
	{
		private acfnk()
		{
			base.Level = LogLevel.Off;
		}

		public void dzmko(LogLevel level, string facility, string message)
		{
		}

		public void meykt(LogLevel level, string facility, string data_str, byte[] data, int offset, int count)
		{
		}

		protected override void WriteMessage(string message)
		{
		}

		public static readonly acfnk qhrug = new acfnk();
	}
}
