using System;

namespace Rebex.Net
{
	/// <summary>
	/// Contains event data for the <see cref="SshSession.ExtendedDataReceived"/> event.
	/// </summary>
	[global::System.Serializable]
	public class SshExtendedDataReceivedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the received data.
		/// </summary>
		/// <returns>Received data.</returns>
		public byte[] GetData()
		{
			// Returns the stored array itself, so a handler that edits it changes what other
			// handlers see.
			return this.data;
		}

		private readonly byte[] data;
		/// <summary>
		/// Length of data received (in bytes).
		/// </summary>
		public int Length
		{
			get { return this.data.Length; }
		}

		/// <summary>
		/// Extended data code.
		/// </summary>
		public int TypeCode
		{
			get { return this.typeCode; }
		}
		private readonly int typeCode;

		internal SshExtendedDataReceivedEventArgs(int code, byte[] buffer, int offset, int count)
		{
			this.typeCode = code;
			// Copies only the given slice, so the data does not change when buffer changes later;
			// a count of zero gives an empty array.
			this.data = new byte[count];
			Array.Copy(buffer, offset, this.data, 0, count);
		}
	}
}
