namespace draralor
{
	using System.Collections.Concurrent;
	using System.Collections.Generic;

	internal interface eyypu
	{
		int htmht { get; }
		string yxmkz { get; }
		vujbm hmicb { get; }
		alltz flsyr { get; }
		bool levyw { get; }
		ConcurrentDictionary<object, object> zenmr { get; }
		IEnumerable<kbczn> ibtnt { get; }
		void srysh(kbczn listener);
		void ydihx(blssm kind, object data);
		string cbxch();
		bool dxoku { get; }
		bool ipbim { get; }
		void tkztr();
		void gsuij(int id, string name, alltz options, bool isSecure, vujbm mode, int capacity, mtwck<qwixo> handler);
		int omart();
		int ivobu();
	}
}
