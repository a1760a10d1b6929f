namespace draralor
{
	/// <summary>
	/// Handshake state id. vyemq is no state; fzsvw and qimql are the client and the server error states.
	/// </summary>
	internal enum bgtxa
	{
		vyemq = 0,
		iyfee = 1,
		ktdui = 2,
		urmlb = 3,
		ybwer = 4,
		xxtah = 5,
		onget = 6,
		vixap = 7,
		fiikj = 8,
		kbnlo = 9,
		fzsvw = 10,
		deiqi = 11,
		pevbp = 12,
		rirft = 13,
		xltah = 14,
		vwung = 15,
		cdvjy = 16,
		nlsjb = 17,
		vixas = 18,
		kbnln = 19,
		qimql = 20,
		lthxi = 21,
		gcivp = 22,
		yugis = 23,
		uufdw = 24,
		qvlvh = 25,
		muknk = 26,
		hlqoe = 27,
		fsyso = 28,
		ztffs = 29,
		rsduj = 30,
		qjpho = 31,
		obtrw = 32,
		nnxei = 33,
		mdrdg = 34,
	}
}
