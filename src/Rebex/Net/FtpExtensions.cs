namespace Rebex.Net
{
	/// <summary>
	/// Extensions a server announces in FEAT. PreTransferCommand is 8, ModeZlib 256 and
	/// ExtendedPassiveMode 2048 (the transfer code tests those bits); 1535 enables all but
	/// ExtendedPassiveMode. MFMT is tested under either of its two names.
	/// </summary>
	[System.Flags]
	public enum FtpExtensions
	{
		None = 0,
		ModifyFileModificationTime = 0x1,
		SetSecuredClientNegotiation = 0x2,
		Sscn = SetSecuredClientNegotiation,
		CrcChecksum = 0x4,
		PreTransferCommand = 0x8,
		MD5Hash = 0x10,
		SHA1Hash = 0x20,
		Host = 0x40,
		UTF8 = 0x80,
		ModeZlib = 0x100,
		MdtmForSetDateTimeCommand = ModifyFileModificationTime,
		MachineProcessingList = 0x400,
		ExtendedPassiveMode = 0x800,
	}
}
