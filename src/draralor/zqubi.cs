using System.Linq;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Reads and writes a record made of a public key and a challenge; bzrvn rejects it unless both
	/// parts were read.
	/// </summary>
	class zqubi : yxqtu
	{
		PublicKeyInfo publicKeyInfo;
		wnsri challenge;

		internal zqubi()
		{
		}

		/// <summary>
		/// Gets the challenge in string format.
		/// </summary>
		public string hkgth
		{
			get
			{
				return challenge.ToString();
			}
		}

		/// <summary>
		/// Parse public key from PublicKeyData structure.
		/// </summary>
		/// <returns>An object containing public key's parameters.</returns>
		public RSAParameters jqflj()
		{
			return publicKeyInfo.GetRSAParameters();
		}

		/// <summary>
		/// Gets a public key object.
		/// </summary>
		public PublicKeyInfo ltvza
		{
			get { return publicKeyInfo; }
		}

		void yxqtu.qprjn(qliey element, bool isExplicit, int index)
		{
			mmqvf.sbzcg(qliey.xhsvy, element, isExplicit);
		}

		/// <summary>
		/// Child index 0 is the public key and index 1 is the challenge; any other index returns
		/// null, so extra children are skipped.
		/// </summary>
		yxqtu yxqtu.rxaer(qliey element, bool isExplicit, int index)
		{
			switch (index)
			{
				case 0: // public key info
					publicKeyInfo = new PublicKeyInfo();
					return publicKeyInfo;

				case 1: // challenge
					challenge = new wnsri();
					return challenge;

				default:
					// ignore unknown elements
					return null;
			}
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		/// <summary>
		/// Runs once the record is read, so a record missing either part fails here rather than on
		/// later access.
		/// </summary>
		void yxqtu.bzrvn()
		{
			if (publicKeyInfo == null)
				throw new CryptographicException("Public key info not found in public key and challenge.");

			if (challenge == null)
				throw new CryptographicException("Challenge not found in public key and challenge.");
		}

		/// <summary>
		/// Writes the parts in the order rxaer reads them back: key first, then challenge.
		/// </summary>
		void yxqtu.tofpd(gxcsx writer)
		{
			writer.bfwbq(new yxqtu[] { 
				publicKeyInfo, 
				challenge });
		}
	}
}
