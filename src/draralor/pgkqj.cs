namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// The handshake end of a TLS 1.3 data flow graph (gmmlt): it starts the handshake (ogxou),
	/// completes with it (egwis) and reports the state it ended in (qyljy).
	/// </summary>
	internal interface pgkqj : dsoxq
	{
		Task egwis { get; }

		Task ogxou(njuhw handshakeSettings);

		Task<bgtxa> qyljy();
	}
}
