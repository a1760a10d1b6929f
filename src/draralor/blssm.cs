namespace draralor
{
	using System.Collections.Generic;
	using System.Threading.Tasks;

	/// <summary>
	/// A dataflow node without its item types: its name, the nodes it feeds and its completion.
	/// </summary>
	internal interface blssm
	{
		string wgtfx { get; set; }

		IEnumerable<blssm> xszic { get; }

		Task fsady { get; }

		/// <summary>
		/// Asks the node to complete once it has processed what it holds.
		/// </summary>
		void ajzxd();

		/// <summary>
		/// Completes the node.
		/// </summary>
		void qkuhi();

		/// <summary>
		/// Faults the node.
		/// </summary>
		void hriyw(System.Exception exception);
	}
}
