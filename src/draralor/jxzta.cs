using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// The write key derived from the client traffic secret (ayuop is the server's).
	/// </summary>
	internal struct jxzta : IEquatable<jxzta>
	{
		[ReadOnlyField]
		private dzieq<byte> value;
		[ReadOnlyField]
		private readonly dhmjx size;
		[ReadOnlyField]
		private bool initialized;

		public jxzta(dzieq<byte> key, dhmjx keySize)
		{
			if (key.pgxxk != keySize.vvlrq)
			{
				throw new ArgumentException("key");
			}
			value = key;
			size = keySize;
			initialized = true;
		}

		public dzieq<byte> uxkqn => value;

		public dhmjx tmgad => size;

		public void wefqs()
		{
			if (!initialized)
			{
				ywjvt.yavjm<jxzta>();
			}
		}

		public static implicit operator dzieq<byte>(jxzta key)
		{
			key.wefqs();
			return key.uxkqn;
		}

		public bool Equals(jxzta other)
		{
			return value.Equals(other.value) && size.Equals(other.size);
		}

		public override bool Equals(object obj)
		{
			return obj is jxzta && Equals((jxzta)obj);
		}

		public override int GetHashCode()
		{
			return value.GetHashCode() * 397 ^ size.GetHashCode();
		}
	}
}
