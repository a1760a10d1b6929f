using System;

namespace Rebex.Net
{
	/// <summary>
	/// The exception that is thrown when a component is not registered.
	/// </summary>
	public class RegistrationException : Exception
	{
		/// <summary>
		/// Initializes a new instance with the specified message.
		/// </summary>
		public RegistrationException(string message) : base(message)
		{
		}
	}
}
