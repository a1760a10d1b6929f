using System;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for the <see cref="Ftp.ItemParse"/> event.
	/// </summary>
	/// <remarks>
	/// <para id="remarksShortLivingInstance"/>
	/// </remarks>
	/// <threadsafety static="true" instance="false"/>
	[Serializable]
	public class FtpItemParseEventArgs : EventArgs
	{
		private string _rawLine;
		private FtpItem _item;

		/// <summary>
		/// Formatted directory entry as read from the server.
		/// </summary>
		public string RawLine
		{
			get { return _rawLine; }
		}

		/// <summary>
		/// Item, that the <see cref="RawLine" /> was parsed to.
		/// </summary>
		public FtpItem Item
		{
			get { return _item; }
			// Settable so a handler can replace the parsed item with its own result for RawLine.
			set { _item = value; }
		}

		/// <summary>
		/// Initializes a newly created FtpItemParseEventArgs object with the specified raw line and item.
		/// </summary>
		/// <param name="rawLine">Line to associate with this object.</param>
		/// <param name="item">Item to associate with this object.</param>
		public FtpItemParseEventArgs( string rawLine, FtpItem item )
		{
			_rawLine = rawLine;
			_item = item;
		}
	}
}
