namespace draralor
{
	/// <summary>
	/// The default ClientHello policy of the TLS 1.3 engine: it leaves every choice to the
	/// server's parameters.
	/// </summary>
	internal class wpeuk : ygjac
	{
		public void kdbaw(kxruk request)
		{
		}
	}
}
