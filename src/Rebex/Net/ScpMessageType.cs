namespace Rebex.Net
{
	internal enum ScpMessageType : byte
	{
		Success = 0,
		Warning = 1,
		Error = 2,
		/// <summary>
		/// File, Directory, End and Time are 'C', 'D', 'E' and 'T' as ASCII, the first
		/// byte of each copy-protocol control line. Success, Warning and Error are raw status bytes.
		/// </summary>
		File = 67,
		Directory = 68,
		End = 69,
		Time = 84,
	}
}
