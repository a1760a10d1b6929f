namespace draralor
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// A receiving channel that can also wait for a state of the connection.
	/// </summary>
	internal interface zytcq : hmevj
	{
		Task<int> tvsof(pgztk target);

		Task<int> nrmxl(pgztk target, TimeSpan timeout);
	}
}
