namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// Offers awaited, blocking and try forms; the bool from hmswv reports whether the message
	/// was taken.
	/// </summary>
	internal interface vbnbz<T0> : blssm
	{
		Task ttter(T0 message, eyypu bufferPool);

		void ndgbq(T0 message, eyypu bufferPool);

		bool hmswv(T0 message, eyypu bufferPool);
	}
}
