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
