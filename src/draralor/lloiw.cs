/*
 * Reads and writes a two-part recipient record: an identifier and an encrypted key. During
 * reading, rxaer is called once per child and hands back the object that will hold that child. The
 * identifier is either an issuer-and-serial SubjectIdentifier or a nested RecipientKeyIdentifier.
 * After all children are read, bzrvn turns a key identifier into recipientId. tofpd then writes
 * the parts back out in the same form they were read.
 */
using System.Collections;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	internal class lloiw : yxqtu
	{
		public SubjectIdentifier xtfwb
		{
			get
			{
				return recipientId;
			}
		}
		private SubjectIdentifier recipientId;

		public byte[] hvcdz
		{
			get
			{
				return encryptedKey.pjqyl;
			}
		}

		void yxqtu.qprjn(qliey p0, bool p1, int p2)
		{
			mmqvf.sbzcg(qliey.xhsvy, p0, p1);
		}

		/// <summary>
		/// When the 65536 case has run, position 0 holds the encrypted key and position 1 returns
		/// null. Otherwise position 0 builds an issuer-and-serial identifier and position 1 holds
		/// the key.
		/// </summary>
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			int b = p2;
			if (b == 0)
			{
				if (recipientKeyId == null)
				{
					recipientId = new SubjectIdentifier(SubjectIdentifierType.IssuerAndSerialNumber);
					return recipientId.hjdun();
				}
				encryptedKey = new aqmmx();
				return encryptedKey;
			}
			else
			{
				if (b != 65536)
				{
					if (b != 1)
					{
						return null;
					}
					if (recipientKeyId == null)
					{
						encryptedKey = new aqmmx();
						return encryptedKey;
					}
					return null;
				}
				else
				{
					recipientKeyId = new lloiw.RecipientKeyIdentifier();
					return new rjvwe(recipientKeyId, 0, qliey.xhsvy);
				}
			}
		}

		void yxqtu.dgiwg(byte[] p0, int p1, int p2)
		{
		}

		/// <summary>
		/// Must run after the children are read so that xtfwb reports a key-identifier form too.
		/// </summary>
		void yxqtu.bzrvn()
		{
			if (recipientKeyId != null)
			{
				recipientId = recipientKeyId.ToSubjectIdentifier();
			}
		}

		/// <summary>
		/// Writes the identifier first and then the encrypted key.
		/// </summary>
		void yxqtu.tofpd(gxcsx p0)
		{
			if (recipientKeyId == null)
			{
				p0.bfwbq(new yxqtu[]
				{
					recipientId.hjdun(),
					encryptedKey
				});
				return;
			}
			p0.bfwbq(new yxqtu[]
			{
				new rjvwe(recipientKeyId, 0, qliey.xhsvy),
				encryptedKey
			});
		}

		private lloiw.RecipientKeyIdentifier recipientKeyId;

		private aqmmx encryptedKey;

		private class RecipientKeyIdentifier : yxqtu
		{
			public SubjectIdentifier ToSubjectIdentifier()
			{
				return new SubjectIdentifier(this.subjectKeyIdentifier);
			}

			void yxqtu.qprjn(qliey p0, bool p1, int p2)
			{
				mmqvf.sbzcg(qliey.xhsvy, p0, p1);
			}

			/// <summary>
			/// Position 0 always returns the preallocated identifier. Position 1 picks date or
			/// other based on p0. Position 2 accepts other only once a date exists.
			/// </summary>
			yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
			{
				int b = p2;
				if (b == 0)
				{
					return this.subjectKeyIdentifier;
				}
				if (b == 1)
				{
					if (p0 == qliey.zibhn)
					{
						this.date = new zeyew();
						return this.date;
					}
					if (p0 == qliey.xhsvy)
					{
						this.other = new qraoa();
						return this.other;
					}
					return null;
				}
				else
				{
					if (b == 2)
					{
						if (this.date != null && p0 == qliey.xhsvy)
						{
							this.other = new qraoa();
							return this.other;
						}
						return null;
					}
					return null;
				}
			}

			void yxqtu.dgiwg(byte[] p0, int p1, int p2)
			{
			}

			void yxqtu.bzrvn()
			{
			}

			/// <summary>
			/// The optional date and other are written only if present, in that order.
			/// </summary>
			void yxqtu.tofpd(gxcsx p0)
			{
				ArrayList arrayList = new ArrayList();
				arrayList.Add(this.subjectKeyIdentifier);
				if (this.date != null)
				{
					arrayList.Add(this.date);
				}
				if (this.other != null)
				{
					arrayList.Add(this.other);
				}
				p0.gftyv(qliey.xhsvy, arrayList);
			}

			private zeyew date;

			private qraoa other;

			private readonly aqmmx subjectKeyIdentifier = new aqmmx();
		}
	}
}
