namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The Finished messages as the client sees them: its own verify data and the check of the
	/// server's (RFC 8446 4.4.4).
	/// </summary>
	internal interface cpgov : IDisposable
	{
		dzieq<byte> eujwy(vidak clientHandshakeTrafficSecret, kgypu transcriptHash, HashingAlgorithmId hashAlgorithmId);

		bool pytbx(vidak serverHandshakeTrafficSecret, kgypu transcriptHash, dzieq<byte> serverVerifyData, HashingAlgorithmId hashAlgorithmId);
	}
}
