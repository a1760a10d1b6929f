namespace Rebex.Net
{
	/// <summary>
	/// The nature of an <see cref="FtpException"/>. FtpException maps each value to
	/// NetworkSessionExceptionStatus and WebExceptionStatus by name.
	/// </summary>
	public enum FtpExceptionStatus
	{
		ConnectFailure,
		ConnectionClosed,
		SocketError,
		NameResolutionFailure,
		ProtocolError,
		ProxyNameResolutionFailure,
		ReceiveFailure,
		SendFailure,
		Pending,
		OperationAborted,
		OperationFailure,
		UnclassifiableError,
		ServerProtocolViolation,
		Timeout,
		AsyncError,
	}
}
