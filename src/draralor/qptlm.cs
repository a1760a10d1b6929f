namespace draralor
{
	/// <summary>
	/// Why a data connection is closed; each value selects the logged message.
	/// </summary>
	internal enum qptlm
	{
		qtpae,
		njwjy,
		qqxph,
		glrob,
		klbht,
		caibh,
		myssi,
		jksqg,
		gtjzx,
		ecazt,
		juabz,
		xyrcf,
	}
}
