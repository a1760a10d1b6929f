using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// ECPrivateKey (RFC 5915): SEQUENCE { version INTEGER (1), privateKey OCTET STRING, parameters [0] namedCurve OPTIONAL,
	/// publicKey [1] BIT STRING OPTIONAL }.
	/// </summary>
	internal class xqtwb : yxqtu
	{
		private readonly dafis version = new dafis(1);
		private aqmmx privateKey = new aqmmx();
		private ObjectIdentifier curve;
		private lumge publicKey;

		public xqtwb()
		{
		}

		public xqtwb(byte[] d, byte[] q, ObjectIdentifier curve)
		{
			privateKey = new aqmmx(d);
			publicKey = new lumge(q);
			this.curve = curve;
		}

		/// <summary>
		/// The private key d.
		/// </summary>
		public aqmmx iieqe
		{
			get { return privateKey; }
		}

		/// <summary>
		/// The public key Q (an encoded point), or null when the structure has none.
		/// </summary>
		public lumge omutd
		{
			get { return publicKey; }
		}

		void yxqtu.qprjn(qliey type, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.xhsvy, type, isConstructed);
		}

		yxqtu yxqtu.rxaer(qliey type, bool isConstructed, int index)
		{
			switch (index)
			{
				case 0: return version;
				case 1: return privateKey;
				case mmqvf.ContextSpecificIndex:
					curve = new ObjectIdentifier();
					return new yidjr(curve, 0);
				case mmqvf.ContextSpecificIndex + 1:
					publicKey = new lumge();
					return new yidjr(publicKey, 1);
				default: return null;
			}
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (privateKey.Value == null)
				throw new CryptographicException("Invalid EC private key.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.btenx();
			writer.kmhcy(version);
			writer.kmhcy(privateKey);
			if (curve != null)
				writer.xywui(0, curve);
			if (publicKey != null)
				writer.xywui(1, publicKey);
			writer.ovuek();
		}
	}
}
