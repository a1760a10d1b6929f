namespace draralor
{
	/// <summary>
	/// A Diffie-Hellman key whose group and values are read and set as DiffieHellmanParameters.
	/// </summary>
	internal interface xufal
	{
	}
}
