namespace draralor
{
	/// <summary>
	/// The steps of a batch operation. The numbers are those of SftpBatchTransferOperation, which is cast to it.
	/// </summary>
	internal enum jabzs
	{
		gwanv = 1,  // hierarchy retrieving
		wqpbz = 2,  // hierarchy retrieved
		cxwwv = 5,  // file transferring or deleting
		aqpie = 6,  // file transferred
		tmnwz = 9,  // directory processing
		rephl = 13, // operation completed
		nzvgl = 14, // file deleted
		ldasc = 15, // directory deleted
		jnxwv = 16, // directory retrieving
		rmvva = 17, // directory retrieved
		fbhxo = 20, // data block processed
	}
}
