namespace Rebex.Net
{
	/// <summary>
	/// Flags behind the boolean options of <see cref="FtpSettings"/>.
	/// </summary>
	[System.Flags]
	public enum FtpOptions
	{
		None = 0,
		DoNotSendSignals = 0x1,
		DoNotSendAbort = 0x2,
		KeepAliveDuringTransfer = 0x4,
		ForceSilentCcc = 0x8,
		ForceActiveCcc = 0x10,
		SendDataAsynchronously = 0x20,
		TimeoutAsynchronousMethods = 0x40,
		DoNotDetectFeatures = 0x80,
		IgnorePassiveModeAddress = 0x100,
		EnableMultipleBlockingCalls = 0x200,
		PauseBeforeUploadClose = 0x400,
		DisableInvalidPassiveModeAddressWorkaround = 0x800,
		EnableControlConnectionFlushing = 0x1000,
		ConnectPassiveLater = 0x2000,
		UseLargeBuffers = 0x4000,
		ReuseControlConnectionSession = 0x8000,
		ForceListHiddenFiles = 0x10000,
		DisableProgressPercentage = 0x20000,
	}
}
