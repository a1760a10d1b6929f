using System;
using System.Text;

namespace draralor
{
	/// <summary>
	/// One key derivation parameter for BCryptDeriveKey: its kind and its bytes.
	/// </summary>
	internal class jinkr
	{
		public jinkr(jnrsv.bfe type, byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			Type = type;
			Data = data;
		}

		public jinkr(jnrsv.bfe type, int value)
			: this(type, BitConverter.GetBytes(value))
		{
		}

		/// <summary>
		/// A string parameter, passed as a null-terminated UTF-16 string.
		/// </summary>
		public jinkr(jnrsv.bfe type, string value)
			: this(type, Encoding.Unicode.GetBytes(value + "\0"))
		{
		}

		public jnrsv.bfe Type { get; private set; }

		public byte[] Data { get; private set; }
	}
}
