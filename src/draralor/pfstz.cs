namespace draralor
{
	/// <summary>
	/// Reads a TLS record from received bytes and opens it with the current decryptor (gdhgk).
	/// </summary>
	internal interface pfstz
	{
		mmylx<hutcq> wzjox(dzieq<byte> data, deqwe<emmst> header, deqwe<glagu> decryptor, idnrr counters);
	}
}
