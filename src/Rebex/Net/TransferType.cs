namespace Rebex.Net
{
	/// <summary>
	/// The data type of a transfer as the <see cref="IFtp"/> view gives it.
	/// </summary>
	public enum TransferType
	{
		Binary,
		Ascii,
	}
}
