namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// A data request that travels through the data flow (implemented by akhtb): its direction,
	/// whether it is complete, its result task, and its cancellation and release.
	/// </summary>
	internal interface alltz
	{
		ciaux sfgrk { get; }

		bool ecneg { get; }

		Task<int> perih { get; }

		/// <summary>The request's id within its connection.</summary>
		long rhkam { get; }

		/// <summary>The highest count of data-flow nodes the request was in at once.</summary>
		int efnmz { get; }

		/// <summary>Adds count to the data-flow nodes the request is in; returns the new count.</summary>
		int xlqnm(int count);

		/// <summary>
		/// Cancels the request.
		/// </summary>
		void tpuce();

		/// <summary>
		/// Releases the request when its flow context is released.
		/// </summary>
		void iwner();
	}
}
