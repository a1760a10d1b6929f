using System;

namespace Rebex.Net
{
	/// <summary>
	/// The exception that is thrown when no licence covers a component.
	/// </summary>
	public class LicenseException : Exception
	{
		/// <summary>
		/// Initializes a new instance with the specified message.
		/// </summary>
		public LicenseException(string message) : base(message)
		{
		}
	}
}
