using System;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for the event raised for each item of a directory listing. A handler can leave the item
	/// out of the result (Ignored) or stop the listing (Aborted).
	/// </summary>
	[Serializable]
	public class ListItemReceivedEventArgs : EventArgs
	{
		private readonly string rawLine;
		private readonly FileSystemItem item;
		private readonly object userState;

		/// <summary>
		/// Initializes a new instance for the raw line and the item parsed from it.
		/// </summary>
		public ListItemReceivedEventArgs(string rawLine, FileSystemItem item)
			: this(rawLine, item, null)
		{
		}

		internal ListItemReceivedEventArgs(string rawLine, FileSystemItem item, object userState)
		{
			this.rawLine = rawLine;
			this.item = item;
			this.userState = userState;
		}

		/// <summary>Gets the raw line.</summary>
		public string RawLine
		{
			get { return rawLine; }
		}

		/// <summary>Gets the parsed item.</summary>
		public FileSystemItem Item
		{
			get { return item; }
		}

		/// <summary>Gets the state object of the asynchronous operation, if any.</summary>
		public object UserState
		{
			get { return userState; }
		}

		/// <summary>Gets or sets whether the item is left out of the result.</summary>
		public bool Ignored { get; set; }

		/// <summary>Gets or sets whether the listing stops.</summary>
		public bool Aborted { get; set; }
	}
}
