namespace draralor
{
	using System;

	/// <summary>
	/// The HKDF functions of the TLS 1.3 key schedule.
	/// </summary>
	internal interface sqfbp : IDisposable
	{
		/// <summary>
		/// HKDF-Extract.
		/// </summary>
		mstdn qtbxn(phcfq parameters);

		/// <summary>
		/// Derive-Secret: HKDF-Expand-Label with a transcript hash as context.
		/// </summary>
		vidak upauo(utumy parameters);

		/// <summary>
		/// HKDF-Expand-Label with the given length.
		/// </summary>
		vidak ljyzx(utumy parameters);
	}
}
