namespace draralor
{
	/// <summary>
	/// An open file.
	/// </summary>
	internal interface feove : qtqiy
	{
		/// <summary>Reads up to <paramref name="count"/> bytes; returns 0 at the end of the file.</summary>
		int ikhjj(byte[] buffer, int offset, int count);

		/// <summary>Writes <paramref name="count"/> bytes.</summary>
		void bbmcl(byte[] buffer, int offset, int count);

		/// <summary>Moves the position; returns the new position.</summary>
		long kwicx(tpgms origin, long offset);

		/// <summary>Flushes the written data to the disk.</summary>
		void qvszd();
	}
}
