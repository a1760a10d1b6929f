/*
 * Wraps another yxqtu only for output. Every method except tofpd throws NotSupportedException.
 * tofpd places the wrapped value's output between serializer.btenx and serializer.ovuek.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace draralor
{
	internal class pubol : yxqtu
	{
		private readonly yxqtu wrapped;

		public pubol(yxqtu inner)
		{
			this.wrapped = inner;
		}

		void yxqtu.qprjn(qliey type, bool indefinite, int length)
		{
			throw new NotSupportedException();
		}

		yxqtu yxqtu.rxaer(qliey type, bool indefinite, int length)
		{
			throw new NotSupportedException();
		}

		void yxqtu.bzrvn()
		{
			throw new NotSupportedException();
		}

		void yxqtu.dgiwg(byte[] value, int offset, int length)
		{
			throw new NotSupportedException();
		}

		void yxqtu.tofpd(gxcsx serializer)
		{
			// The order matters: btenx runs first and ovuek runs last, so everything the wrapped
			// value writes sits between these two calls.
			serializer.btenx();
			this.wrapped.tofpd(serializer);
			serializer.ovuek();
		}
	}
}
