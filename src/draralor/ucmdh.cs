namespace draralor
{
	/// <summary>
	/// Builds the data flow graph of a TLS 1.3 channel over the lower layer channel (meoww).
	/// </summary>
	internal interface ucmdh
	{
		zhdiz uouut(eroju lowerLayerChannel, int channelId, vujbm log, dzgdv channelSettings);
	}
}
