namespace draralor
{
	internal interface pswyz : ygpyk
	{
		akhtb vzbva
		{
			get;
		}

		wjbac faqpi
		{
			get;
		}

		reliu xsqlm
		{
			get;
		}

		bool lvcch
		{
			get;
		}

		dzieq<byte> makac
		{
			get;
		}
	}
}
