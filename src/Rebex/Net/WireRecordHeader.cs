namespace Rebex.Net
{
	/// <summary>
	/// Wire Record Header.
	/// </summary>
	internal class WireRecordHeader
	{
		#region Public Methods
		public WireRecordHeader(WireContentType type, ProtocolVersion version, ushort length)
		{
			ContentType = type;
			ProtocolVersion = version;
			OuterLength = length;
		}
		#endregion

		#region Properties
		public WireContentType ContentType
		{
			get;
			private set;
		}

		public ProtocolVersion ProtocolVersion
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
	}
}
