namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// The count of buffered bytes of a layer that buffers none (uzpef): always 0.
	/// </summary>
	internal sealed class fshwr : phjxe
	{
		public static readonly phjxe uzpef = new fshwr();

		private fshwr()
		{
		}

		public Task<int> gzzst()
		{
			return Task.FromResult(0);
		}
	}
}
