using System;

namespace Rebex.Net
{
	/// <summary>
	/// Contains the text of a message the server sent, such as a banner.
	/// </summary>
	public class SshMessageEventArgs : EventArgs
	{
		private readonly string message;

		internal SshMessageEventArgs(string message)
		{
			this.message = message;
		}

		/// <summary>Gets the message text.</summary>
		public string Message
		{
			get { return message; }
		}
	}
}
