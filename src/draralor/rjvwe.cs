/*
 * Attaches a tag number and a qliey type to a wrapped yxqtu. Most calls pass straight to the
 * wrapped value. qprjn first passes the incoming type to mmqvf.sbzcg along with qliey.vruzx, then
 * starts the wrapped value with the stored tagType instead of the incoming type. For output, tofpd
 * gives the tag number and the wrapped value to serializer.cmqwl.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace draralor
{
	internal class rjvwe : yxqtu
	{
		private yxqtu wrapped;

		private readonly int tagNumber;

		private readonly qliey tagType;

		internal yxqtu qibmt
		{
			get
			{
				return this.wrapped;
			}
		}

		public int lomui
		{
			get
			{
				return this.tagNumber;
			}
		}

		/// <summary>
		/// The wrapped value must not be null.
		/// </summary>
		public rjvwe(yxqtu inner, int tag, qliey type)
		{
			if (inner == null)
			{
				throw new ArgumentNullException("inner");
			}
			this.wrapped = inner;
			this.tagNumber = tag;
			this.tagType = type;
		}

		public void qprjn(qliey type, bool indefinite, int length)
		{
			mmqvf.sbzcg(qliey.vruzx, type, indefinite);
			this.wrapped.qprjn(this.tagType, indefinite, length);
		}

		public yxqtu rxaer(qliey type, bool indefinite, int length)
		{
			return this.wrapped.rxaer(type, indefinite, length);
		}

		public void dgiwg(byte[] value, int offset, int length)
		{
			this.wrapped.dgiwg(value, offset, length);
		}

		public void bzrvn()
		{
			this.wrapped.bzrvn();
		}

		void yxqtu.tofpd(gxcsx serializer)
		{
			serializer.cmqwl(this.tagNumber, this.wrapped);
		}
	}
}
