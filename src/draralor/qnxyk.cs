namespace draralor
{
	using System;

	/// <summary>
	/// Thrown when a value is not a defined member of its enumeration.
	/// </summary>
	internal class qnxyk : ArgumentException
	{
		public qnxyk(string message) : base(message)
		{
		}
	}
}
