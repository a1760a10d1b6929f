using System;

namespace Rebex.Net
{
	/// <summary>
	/// The exception that is thrown when a component is not activated.
	/// </summary>
	public class ActivationException : Exception
	{
		/// <summary>
		/// Initializes a new instance with the specified message.
		/// </summary>
		public ActivationException(string message) : base(message)
		{
		}
	}
}
