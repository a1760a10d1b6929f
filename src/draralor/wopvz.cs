namespace draralor
{
	/// <summary>
	/// What the handshake learns about the connection: the cipher, the session tickets, the
	/// certificate chains, the application protocol (or server name) and whether it is established.
	/// </summary>
	internal interface wopvz
	{
		deqwe<Rebex.Net.TlsCipher> cpwbp { get; set; }

		hbeuc<hfpoe> ecjck { get; }

		deqwe<vjhkd> hhtlh { get; set; }

		/// <summary>
		/// True once the handshake has completed.
		/// </summary>
		bool wbhqt { get; }

		string xcggw { get; set; }

		/// <summary>
		/// Marks the handshake completed; false when it already was.
		/// </summary>
		bool omzqe();

		/// <summary>
		/// Marks the handshake failed; false when it already was.
		/// </summary>
		bool tpdph();
	}
}
