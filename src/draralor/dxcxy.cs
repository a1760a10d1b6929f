namespace draralor
{
	/// <summary>
	/// The certificate service as the server's states use it for the client's credentials.
	/// </summary>
	internal interface dxcxy : amrjj
	{
	}
}
