namespace draralor
{
	/// <summary>
	/// A pair of the results of two steps of a handshake computation.
	/// </summary>
	internal sealed class nxwmo<T1, T2>
	{
		private readonly T1 first;
		private readonly T2 second;

		public nxwmo(T1 first, T2 second)
		{
			this.first = first;
			this.second = second;
		}

		public T1 ubmtj
		{
			get { return first; }
		}
	}
}
