namespace draralor
{
	using System.Threading;

	/// <summary>
	/// The connection information of a TLS 1.3 channel.
	/// </summary>
	internal class kgvxj : wopvz
	{
		private const int Negotiating = 0;
		private const int Established = 1;
		private const int Failed = 2;

		private readonly hbeuc<hfpoe> tickets = new hbeuc<hfpoe>();
		private deqwe<Rebex.Net.TlsCipher> cipher = deqwe<Rebex.Net.TlsCipher>.pmvke;
		private deqwe<vjhkd> certificates = deqwe<vjhkd>.pmvke;
		private int state;

		public deqwe<Rebex.Net.TlsCipher> cpwbp
		{
			get { return cipher; }
			set { cipher = value ?? deqwe<Rebex.Net.TlsCipher>.pmvke; }
		}

		public hbeuc<hfpoe> ecjck
		{
			get { return tickets; }
		}

		public deqwe<vjhkd> hhtlh
		{
			get { return certificates; }
			set { certificates = value ?? deqwe<vjhkd>.pmvke; }
		}

		public bool wbhqt
		{
			get { return Volatile.Read(ref state) == Established; }
		}

		public string xcggw { get; set; }

		public bool omzqe()
		{
			return Interlocked.CompareExchange(ref state, Established, Negotiating) == Negotiating;
		}

		public bool tpdph()
		{
			return Interlocked.CompareExchange(ref state, Failed, Negotiating) == Negotiating;
		}
	}
}
