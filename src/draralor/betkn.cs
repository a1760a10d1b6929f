namespace draralor
{
	/// <summary>
	/// Signature schemes as flags; xyvsi stands for the other schemes.
	/// </summary>
	[System.Flags]
	internal enum betkn : long
	{
		obwco = 0,
		mttvh = 1,
		updnx = 2,
		ahvse = 4,
		kogqw = 8,
		msylh = 16,
		qhpvg = 32,
		jqngg = 64,
		onosc = 128,
		lalep = 256,
		shjnx = 512,
		qoaks = 1024,
		iclyb = 2048,
		fnmmz = 4096,
		jnhtx = 8192,
		sabge = 16384,
		xyvsi = 32768,
		arljg = qhpvg,
		zanzm = ahvse,
		goujq = kogqw,
		nexkz = msylh,
	}
}
