namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The Finished messages as the server sees them: its own verify data and the check of the
	/// client's (RFC 8446 4.4.4).
	/// </summary>
	internal interface jotrq : IDisposable
	{
		dzieq<byte> zymmx(vidak serverHandshakeTrafficSecret, kgypu transcriptHash, HashingAlgorithmId hashAlgorithmId);

		bool qteoc(vidak clientHandshakeTrafficSecret, kgypu transcriptHash, dzieq<byte> clientVerifyData, HashingAlgorithmId hashAlgorithmId);
	}
}
