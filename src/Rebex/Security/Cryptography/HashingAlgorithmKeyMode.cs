namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Specifies how the key set by <see cref="HashingAlgorithm.SetKey"/> is used.
	/// </summary>
	public enum HashingAlgorithmKeyMode
	{
		None = 0,
		HMAC = 1,
	}
}
