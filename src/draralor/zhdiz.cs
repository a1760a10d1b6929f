namespace draralor
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// The entry points of a TLS 1.3 data flow graph: where application data is written (tshpe)
	/// and read (mvnil), and the handshake (imqta).
	/// </summary>
	internal sealed class zhdiz : dsoxq
	{
		public zhdiz(eoyir dataWriter, zytcq dataReader, pgkqj entryNode)
		{
			if (dataWriter == null) throw new ArgumentNullException("dataWriter");
			if (dataReader == null) throw new ArgumentNullException("dataReader");
			if (entryNode == null) throw new ArgumentNullException("entryNode");
			tshpe = dataWriter;
			mvnil = dataReader;
			imqta = entryNode;
		}

		public eoyir tshpe { get; private set; }

		public zytcq mvnil { get; private set; }

		public pgkqj imqta { get; private set; }

		/// <summary>
		/// Closes the handshake end and then the data channel.
		/// </summary>
		public async Task yviyf()
		{
			await imqta.yviyf().ConfigureAwait(false);
			await tshpe.yviyf().ConfigureAwait(false);
		}
	}
}
