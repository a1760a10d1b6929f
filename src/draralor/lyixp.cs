namespace draralor
{
	/// <summary>
	/// Serializes a handshake message (fbnjk picks the serializer by the message type).
	/// </summary>
	internal interface lyixp
	{
		dzieq<byte> wssff(sbnsj message);
	}
}
