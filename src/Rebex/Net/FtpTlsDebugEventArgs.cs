using System;
using System.ComponentModel;

namespace Rebex.Net
{
	/// <summary>
	/// Contains event data for the <see cref="Rebex.Net.FtpSession.TlsDebug"/> event.
	/// </summary>
	/// <remarks>
	/// For more information about this API, see <see href="TlsDebugEvents.html">TLS Debug Event</see>.
	/// </remarks>
	/// <seealso cref="Rebex.Net.FtpSession.TlsDebug"/>
	[Serializable(), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[Obsolete("TlsDebug event API has been deprecated. Use LogWriter instead.")]
	public class FtpTlsDebugEventArgs : TlsDebugEventArgs
	{
		FtpConnection connection;

		/// <summary>
		/// Gets associated <see cref="FtpConnection"/> instance.
		/// </summary>
		public FtpConnection Connection
		{
			get { return connection; }
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpTlsDebugEventArgs"/> class.
		/// </summary>
		/// <param name="connection">FtpConnection object.</param>
		/// <param name="debugEvent">Debug event args.</param>
		public FtpTlsDebugEventArgs(FtpConnection connection, TlsDebugEventArgs debugEvent) :
			base(debugEvent.Type, debugEvent.Source, debugEvent.Level)
		{
			// connection may be null and is stored as given. The base gets only the type, source
			// and level of debugEvent, so debugEvent must not be null.
			this.connection = connection;
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpTlsDebugEventArgs"/> class.
		/// </summary>
		internal FtpTlsDebugEventArgs(FtpConnection connection, TlsDebugEventArgs debugEvent, byte[] data) :
			base(debugEvent.Type, debugEvent.Source, debugEvent.Level, data, 0, data.Length)
		{
			// The whole of data, from offset 0 to its length, goes to the base as the event
			// payload, so data must not be null.
			this.connection = connection;
		}
	}
}
