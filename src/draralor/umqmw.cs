namespace draralor
{
	/// <summary>
	/// Key exchange groups as flags. The five finite-field groups are the low five bits; xkidb stands for the other groups.
	/// </summary>
	[System.Flags]
	internal enum umqmw : long
	{
		obwco = 0,
		zpztb = 1,
		qapjb = 2,
		jilzs = 4,
		ualml = 8,
		saolt = 16,
		okluz = 32,
		kwdno = 64,
		sujad = 128,
		fjkaf = 256,
		xkidb = 512,
		vsakk = zpztb,
		pfdsk = qapjb,
		ghkgi = jilzs,
		ofkhn = ualml,
	}
}
