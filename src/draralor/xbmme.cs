namespace draralor
{
	/// <summary>
	/// The base of the TLS 1.2 messages: lctal is the encoded length, ktamf writes the encoding.
	/// </summary>
	internal abstract class xbmme
	{
		private readonly dhhjr contentType;

		protected xbmme(dhhjr contentType)
		{
			this.contentType = contentType;
		}

		/// <summary>
		/// The record content type of the message.
		/// </summary>
		public dhhjr ContentType
		{
			get { return contentType; }
		}

		public virtual int lctal
		{
			get { return 0; }
		}

		public virtual void ktamf(byte[] buffer, int offset)
		{
		}

		/// <summary>
		/// The encoded message.
		/// </summary>
		public byte[] pchgr()
		{
			byte[] buffer = new byte[lctal];
			ktamf(buffer, 0);
			return buffer;
		}
	}
}
