namespace draralor
{
	/// <summary>
	/// The secrets of one stage of the TLS 1.3 key schedule: the base secret, the client and
	/// the server traffic secrets, the binder secret and the resumption secret.
	/// </summary>
	internal sealed class lhsom
	{
		public lhsom(tcwmq baseSecret, tokkc clientSecret, tvrum serverSecret, vjoam binderSecret, zigah resumptionSecret)
		{
			hwfvw = baseSecret;
			iwmko = clientSecret;
			hwoxy = serverSecret;
			dfreo = binderSecret;
			yurkt = resumptionSecret;
		}

		public tcwmq hwfvw { get; private set; }

		public tokkc iwmko { get; private set; }

		public tvrum hwoxy { get; private set; }

		public vjoam dfreo { get; private set; }

		public zigah yurkt { get; private set; }
	}
}
