using System;

namespace draralor
{
	/// <summary>
	/// A problem with one item of a batch operation, which the batch may skip or retry.
	/// </summary>
	internal class vvbqe : Exception
	{
		public vvbqe(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public vvbqe(Exception innerException)
			: base(innerException.Message, innerException)
		{
		}
	}
}
