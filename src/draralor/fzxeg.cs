namespace draralor
{
	/// <summary>
	/// The record encryptor of a key schedule result (IHandshake: Attach the record header as
	/// additional data, Process the record, Complete it).
	/// </summary>
	internal interface fzxeg : IHandshake
	{
	}
}
