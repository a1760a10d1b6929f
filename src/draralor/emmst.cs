namespace draralor
{
	/// <summary>
	/// Wire Record Header.
	/// </summary>
	internal class emmst
	{
		#region Public Methods
		public emmst(wjbac type, fwocq version, ushort length)
		{
			ContentType = type;
			ProtocolVersion = version;
			OuterLength = length;
		}
		#endregion

		#region Properties
		public wjbac ContentType
		{
			get;
			private set;
		}

		public fwocq ProtocolVersion
		{
			get;
			private set;
		}

		/// <summary>
		/// Length from the wire header, which includes the authentication tag for encrypted
		/// records.
		/// </summary>
		public ushort OuterLength
		{
			get;
			private set;
		}
		#endregion

		/// <summary>
		/// 16640 is 2^14 + 256, the maximum cipher text length.
		/// </summary>
		public static bool IsCipherTextLengthOk(ushort lengthToCheck)
		{
			return lengthToCheck <= 16640;
		}

		/// <summary>
		/// The header as sent on the wire, the additional data of a protected record.
		/// </summary>
		public irmfi ToAdditionalData()
		{
			return new irmfi(new byte[] { (byte)ContentType, (byte)((int)ProtocolVersion >> 8), (byte)ProtocolVersion, (byte)(OuterLength >> 8), (byte)OuterLength });
		}
	}
}
