namespace draralor
{
	using System.Threading.Tasks;

	internal interface ounlc : ygpyk
	{
		moqzy eabra
		{
			get;
		}

		izqwi<int> irzai
		{
			get;
		}

		Task eudbq();

		void lgxti();

		eyypu bkuip();
	}
}
