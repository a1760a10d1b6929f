namespace draralor
{
	/// <summary>
	/// Handshake state id; the values 1 to 19 are the keys of the state factory (qzgrl). vyemq is no state,
	/// qjpho the data flow before any state. The names after kbnln are the same states under the names the
	/// states use for themselves and for their successors (for example lthxi = fiikj, the client connected;
	/// fzsvw = kbnlo and qimql = kbnln, the client and the server error states).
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
		deiqi = 11,
		pevbp = 12,
		rirft = 13,
		xltah = 14,
		vwung = 15,
		cdvjy = 16,
		nlsjb = 17,
		vixas = 18,
		kbnln = 19,
		qjpho = 31,
		uufdw = ktdui,
		yugis = urmlb,
		rsduj = ybwer,
		nnxei = ybwer,
		ztffs = vixap,
		hlqoe = onget,
		gcivp = vixap,
		lthxi = fiikj,
		fzsvw = kbnlo,
		obtrw = pevbp,
		qvlvh = rirft,
		mdrdg = xltah,
		muknk = nlsjb,
		fsyso = vixas,
		qimql = kbnln,
	}
}
