namespace draralor
{
	/// <summary>
	/// A pair of the results of two steps of a handshake computation.
	/// </summary>
	internal sealed class fmoxr<T1, T2>
	{
		private readonly T1 first;
		private readonly T2 second;

		public fmoxr(T1 first, T2 second)
		{
			this.first = first;
			this.second = second;
		}

		public T2 xzlwh
		{
			get { return second; }
		}

		public T1 fxtro
		{
			get { return first; }
		}
	}
}
