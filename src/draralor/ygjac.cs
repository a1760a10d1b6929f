namespace draralor
{
	/// <summary>
	/// Told about each ClientHello a server receives, before the server answers it; it may choose
	/// the certificates and the application protocol.
	/// </summary>
	internal interface ygjac
	{
		void kdbaw(kxruk request);
	}
}
