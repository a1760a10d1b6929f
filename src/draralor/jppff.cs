namespace draralor
{
	/// <summary>
	/// A key that agrees a raw secret with a peer's public key (xtuja).
	/// </summary>
	internal interface jppff
	{
	}
}
