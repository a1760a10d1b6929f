namespace draralor
{
	/// <summary>
	/// KeyUpdate request (RFC 8446 4.6.3). zbzqa is the answer to a request: no further request.
	/// </summary>
	internal enum nuitc : byte
	{
		ytrrz = 0,
		vgekc = 1,
		zbzqa = ytrrz,
	}
}
