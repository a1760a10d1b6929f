namespace draralor
{
	/// <summary>
	/// A tri-state answer (lodwp unknown, fetvu yes, cmnvg no), also used for the data channel
	/// protection (kvmyv PROT P, hspeg PROT C) and for algorithm support (wzsuh excluded).
	/// </summary>
	internal enum gfant
	{
		lodwp,
		fetvu,
		cmnvg,
		kvmyv,
		hspeg,
		wzsuh,
	}
}
