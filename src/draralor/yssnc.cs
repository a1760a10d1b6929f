/*
 * Reads and writes a content wrapper made of a content type identifier followed by a tagged
 * content element. Built with an expected type and a content object, it rejects any other type
 * while parsing and writes both parts. Built for detection, it reads the type and lets phldl
 * supply the content object. bzrvn fails unless the tagged content was reached.
 */
using Rebex.IO;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	internal class yssnc : yxqtu
	{
		public ObjectIdentifier brrgx
		{
			get
			{
				return this.contentTypeInfo.malhf;
			}
		}

		internal yssnc(bool detectOnly)
		{
			this.detectOnly = detectOnly;
			this.contentTypeInfo = new pcuik();
		}

		internal yssnc(yxqtu content, ObjectIdentifier expectedContentType)
		{
			this.contentTypeInfo = new pcuik(expectedContentType);
			this.expectedContentType = expectedContentType;
			this.content = content;
		}

		protected virtual yxqtu phldl()
		{
			return null;
		}

		void yxqtu.qprjn(qliey p0, bool p1, int p2)
		{
			mmqvf.sbzcg(qliey.xhsvy, p0, p1);
		}

		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			switch (p2)
			{
			case 0:
				return this.contentTypeInfo;
			case 65536:
				this.contentFound = true;
				if (this.expectedContentType == null)
				{
					// Without an expected type and outside detection, null is returned, so the
					// content element gets no target object.
					if (!this.detectOnly)
					{
						return null;
					}
					// The base phldl returns null; an override can choose a content object from
					// the type already parsed.
					this.content = this.phldl();
				}
				else if (this.expectedContentType.Value != this.contentTypeInfo.malhf.Value)
				{
					throw new System.Security.Cryptography.CryptographicException("Unexpected content type.");
				}
				return new yidjr(this.content, 0);
			}
			return null;
		}

		void yxqtu.dgiwg(byte[] p0, int p1, int p2)
		{
		}

		void yxqtu.bzrvn()
		{
			if (!this.contentFound)
			{
				throw new System.Security.Cryptography.CryptographicException("Content was not found.");
			}
		}

		void yxqtu.tofpd(gxcsx p0)
		{
			p0.bfwbq(new yxqtu[]
			{
				this.contentTypeInfo,
				new yidjr(this.content, 0)
			});
		}

		private readonly pcuik contentTypeInfo;

		private yxqtu content;

		private readonly bool detectOnly;

		private readonly ObjectIdentifier expectedContentType;

		private bool contentFound;
	}
}
