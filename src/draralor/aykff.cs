namespace draralor
{
	/// <summary>
	/// A dataflow node that takes TInput items and hands its TOutput items to the linked target.
	/// </summary>
	internal interface aykff<TInput, TOutput> : vbnbz<TInput>
	{
		void hlgcm(vbnbz<TOutput> target);
	}
}
