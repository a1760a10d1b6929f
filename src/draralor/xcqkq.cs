namespace draralor
{
	/// <summary>
	/// The edition of a product descriptor.
	/// </summary>
	internal enum xcqkq
	{
		qijne,
	}
}
