namespace draralor
{
	/// <summary>
	/// An open directory listing.
	/// </summary>
	internal interface rujpp : qtqiy
	{
		/// <summary>Returns the next entry, or null when there are no more.</summary>
		iazol wlnco();
	}
}
