namespace draralor
{
	/// <summary>
	/// A CNG authenticated (GCM) transform.
	/// </summary>
	internal interface iousi
	{
	}
}
