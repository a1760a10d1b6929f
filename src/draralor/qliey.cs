namespace draralor
{
	/// <summary>
	/// ASN.1 tag of an element: the universal tag number, or <see cref="vruzx"/> for a
	/// context-specific tag (its number is passed as the element index, 0x10000 + n).
	/// </summary>
	internal enum qliey
	{
		fxrte = 1,
		ynxqy = 2,
		rraip = 3,
		vyujs = 4,
		xhsvy = 16,
		qqncg = 17,
		ynjvx = 22,
		ahghh = 23,
		zibhn = 24,
		vruzx = 0x80,
	}
}
