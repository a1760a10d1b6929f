namespace draralor
{
	/// <summary>
	/// A TLS record header (RFC 8446 5.1): content type, legacy version and length.
	/// </summary>
	internal sealed class emmst
	{
		public const int HeaderLength = 5;

		public emmst(wjbac contentType, fwocq version, int length)
		{
			ContentType = contentType;
			Version = version;
			Length = length;
		}

		public wjbac ContentType { get; private set; }

		public fwocq Version { get; private set; }

		public int Length { get; private set; }

		/// <summary>
		/// The header as sent on the wire.
		/// </summary>
		public irmfi ToAdditionalData()
		{
			return new irmfi(new byte[] { (byte)ContentType, (byte)((int)Version >> 8), (byte)Version, (byte)(Length >> 8), (byte)Length });
		}
	}
}
