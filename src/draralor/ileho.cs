using System;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// DistributionPointName ::= CHOICE { fullName [0] GeneralNames, nameRelativeToCRLIssuer [1] RelativeDistinguishedName }.
	/// Keeps the URI (xzsfj) and the directory name (garwd) of fullName.
	/// </summary>
	internal class ileho : yxqtu
	{
		private const int UriTag = 6;
		private const int DirectoryNameTag = 4;

		private aqmmx uri;
		private qraoa directoryName;

		public string xzsfj { get; set; }

		public DistinguishedName garwd { get; private set; }

		public void qprjn(qliey type, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.vruzx, type, isConstructed);
		}

		public yxqtu rxaer(qliey type, bool isConstructed, int index)
		{
			switch (index - mmqvf.ContextSpecificIndex)
			{
				case UriTag:
					uri = new aqmmx();
					return new rjvwe(uri, UriTag, qliey.vyujs);
				case DirectoryNameTag:
					directoryName = new qraoa();
					return new yidjr(directoryName, DirectoryNameTag);
				default:
					return null;
			}
		}

		public void dgiwg(byte[] buffer, int offset, int count)
		{
		}

		public void bzrvn()
		{
			if (uri != null && xzsfj == null)
				xzsfj = Encoding.ASCII.GetString(uri.Value);
			if (directoryName != null && garwd == null)
				garwd = new DistinguishedName(directoryName.nyaba);
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			// fullName [0] holding the one GeneralName uniformResourceIdentifier [6]
			byte[] url = Encoding.ASCII.GetBytes(xzsfj ?? "");
			var name = new byte[2 + url.Length];
			name[0] = 0x80 | UriTag;
			name[1] = (byte)url.Length;
			url.CopyTo(name, 2);
			if (url.Length > 127)
				throw new NotSupportedException("URL is too long.");
			var full = new byte[2 + name.Length];
			full[0] = 0xA0;
			full[1] = (byte)name.Length;
			name.CopyTo(full, 2);
			writer.hmbps(full);
		}
	}
}
