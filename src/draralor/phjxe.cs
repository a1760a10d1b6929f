namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// A channel that can be asked for the data it has buffered but not handed out.
	/// </summary>
	internal interface phjxe
	{
		Task<int> gzzst();
	}
}
