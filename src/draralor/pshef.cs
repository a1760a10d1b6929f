namespace draralor
{
	using System.Threading.Tasks;

	internal interface pshef : eroju, zytcq
	{
		Task cvawl(pswyz packet);

		Task mhvzo(pmxws packet);

		Task wvjtm(ounlc packet);


		Task<int> hjdft(eurab source, deqwe<tterw> input, deqwe<tterw> output);

		Task<int> uftcg(eurab source, deqwe<tterw> input, deqwe<tterw> output, bool flush);


		Task<eyypu> mzkuv();

		Task qfbiv(deqwe<tterw> buffers);


		vbnbz<mmylx<ygpyk>> mhgpn
		{
			get;
		}
	}
}
