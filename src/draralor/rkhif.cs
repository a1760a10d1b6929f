namespace draralor
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// What a TLS 1.3 data flow channel (honbd) is built from: its id, the nodes it feeds and the
	/// logger node, the task of the whole graph, the flow context factory, the error handler, the
	/// channel settings and the log.
	/// </summary>
	internal sealed class rkhif
	{
		public rkhif(int connectionId, vbnbz<mmylx<reliu>> receiveNode, vbnbz<mmylx<rmlmk>> sendNode, vbnbz<object> controlNode, Func<Task> dataFlowTaskFactory, Func<alltz, eyypu> contextFactory, Func<hcgfj, eyypu, Task> errorHandler, dzgdv channelSettings, vujbm log)
		{
			wrcqy = connectionId;
			spqmd = receiveNode;
			fqgnp = sendNode;
			iysvq = controlNode;
			pwffk = dataFlowTaskFactory;
			aryrg = contextFactory;
			jlhqn = errorHandler;
			zjtap = channelSettings;
			tkyae = log;
		}

		public int wrcqy { get; private set; }

		public vbnbz<mmylx<reliu>> spqmd { get; private set; }

		public vbnbz<mmylx<rmlmk>> fqgnp { get; private set; }

		public vbnbz<object> iysvq { get; private set; }

		public Func<Task> pwffk { get; private set; }

		public Func<alltz, eyypu> aryrg { get; private set; }

		public Func<hcgfj, eyypu, Task> jlhqn { get; private set; }

		public dzgdv zjtap { get; private set; }

		public vujbm tkyae { get; private set; }
	}
}
