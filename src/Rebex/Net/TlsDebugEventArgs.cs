using System;

namespace Rebex.Net
{
	/// <summary>
	/// Represents the event arguments of ITlsDebugEvent interface.
	/// </summary>
	[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.")]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class TlsDebugEventArgs : EventArgs
	{
		// type of event
		private TlsDebugEventType eventType;

		// location of event produced
		private TlsDebugEventSource eventSource;

		// informational level
		private TlsDebugLevel eventLevel;

		// data buffer
		private byte[] rawData;

		/// <summary>
		/// Gets the debug event type.
		/// </summary>
		public TlsDebugEventType Type { get { return eventType; } }

		/// <summary>
		/// Gets the debug event type group.
		/// </summary>
		public TlsDebugEventGroup Group { get { return (TlsDebugEventGroup) (((int) eventType) >> 16); } }

		/// <summary>
		/// Gets the source of the debug event.
		/// </summary>
		public TlsDebugEventSource Source { get { return eventSource; } }

		/// <summary>
		/// Gets the debug event level (Info, Warning, or Error).
		/// </summary>
		public TlsDebugLevel Level { get { return eventLevel; } }

		/// <summary>
		/// Gets the raw data buffer associated with this TLS event.
		/// </summary>
		/// <returns>
		/// For some TlsMessageSent, TlsMessageReceived, TlsOnDataSent, and TlsOnDataReceived events the data buffer contains
		/// all transfered data. In other cases (events) the data buffer is null.
		/// </returns>
		public byte[] GetRawData() { return rawData; }

		/// <summary>
		/// Creates new instance of TlsDebugEventArgs class.
		/// </summary>
		/// <param name="type">Debug event type.</param>
		/// <param name="source">The source of the debug event.</param>
		/// <param name="level">The debug event level (Info, Warning, Error).</param>
		public TlsDebugEventArgs(TlsDebugEventType type, TlsDebugEventSource source, TlsDebugLevel level)
		{
			// Group is taken from the upper 16 bits of this value, e.g. a type of 0x00030001 gives
			// group 3.
			this.eventType = type;
			this.eventSource = source;
			this.eventLevel = level;
			// Null marks an event without data; GetRawData hands it back as is.
			this.rawData = null;
		}

		internal TlsDebugEventArgs(TlsDebugEventType type, TlsDebugEventSource source, TlsDebugLevel level, draralor.xbmme message)
		{
			this.eventType = type;
			this.eventSource = source;
			this.eventLevel = level;
			// Whatever pchgr returns is exposed unchanged through GetRawData.
			this.rawData = message.pchgr();
		}

		/// <summary>
		/// Creates new instance of TlsDebugEventArgs class.
		/// </summary>
		/// <param name="type">Debug event type.</param>
		/// <param name="source">The source of the debug event.</param>
		/// <param name="level">The debug event level (Info, Warning, Error).</param>
		/// <param name="buffer">Buffer containing the data associated with the debug event.</param>
		/// <param name="offset">Offset within the buffer where the data starts.</param>
		/// <param name="count">Number of bytes in the buffer to copy.</param>
		public TlsDebugEventArgs(
			TlsDebugEventType type,
			TlsDebugEventSource source,
			TlsDebugLevel level,
			byte[] buffer, int offset, int count)
		{
			this.eventType = type;
			this.eventSource = source;
			this.eventLevel = level;
			// A count of zero yields an empty array, not null, so GetRawData still differs from
			// the no-data case. A negative count throws before any copy.
			this.rawData = new byte[count];
			// Copies the caller's range so later reuse of that buffer does not change this event's
			// data. A null buffer or a range past its end throws here.
			Array.Copy(buffer, offset, this.rawData, 0, count);
		}
	}
}
