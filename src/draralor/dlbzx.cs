namespace draralor
{
	/// <summary>
	/// How a dataflow node treats its targets when it completes.
	/// </summary>
	internal enum dlbzx
	{
		/// <summary>Completion and faults are passed on to the linked targets.</summary>
		dwmfn,
	}
}
