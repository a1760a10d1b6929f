namespace draralor
{
	/// <summary>
	/// A session whose certificate checks can be handed to its users: bfsjl tells whether a
	/// certificate validation handler is attached, hhhdg raises the validation event, lwfpc holds
	/// the session's TLS settings.
	/// </summary>
	internal interface djfhz
	{
		bool bfsjl { get; }

		Rebex.Net.SslSettings lwfpc { get; }

		void hhhdg(Rebex.Net.SslCertificateValidationEventArgs e);
	}
}
