using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// The write IV derived from the client traffic secret (weyou is the server's).
	/// </summary>
	internal struct tcied : IEquatable<tcied>
	{
		[ReadOnlyField]
		private dzieq<byte> value;
		[ReadOnlyField]
		private readonly ojdzc size;
		[ReadOnlyField]
		private bool initialized;

		public tcied(dzieq<byte> ivValue, ojdzc size)
		{
			if (ivValue.pgxxk != size.qwowy)
			{
				throw new ArgumentException("iv");
			}
			value = ivValue;
			this.size = size;
			initialized = true;
		}

		public dzieq<byte> iryeu => value;

		public void nfgfi()
		{
			if (!initialized)
			{
				ywjvt.yavjm<tcied>();
			}
		}

		public static implicit operator dzieq<byte>(tcied iv)
		{
			iv.nfgfi();
			return iv.iryeu;
		}

		public bool Equals(tcied other)
		{
			return value.Equals(other.value) && size.Equals(other.size);
		}

		public override bool Equals(object obj)
		{
			return obj is tcied && Equals((tcied)obj);
		}

		public override int GetHashCode()
		{
			return value.GetHashCode() * 397 ^ size.GetHashCode();
		}
	}
}
