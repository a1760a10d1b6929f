namespace draralor
{
	using System;

	/// <summary>
	/// Thrown when a buffer holds too little or malformed data to read a value.
	/// </summary>
	internal class isyvx : Exception
	{
		public isyvx(string message) : base(message)
		{
		}
	}
}
