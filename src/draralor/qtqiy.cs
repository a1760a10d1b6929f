namespace draralor
{
	/// <summary>
	/// An open file system handle (file or directory listing).
	/// </summary>
	internal interface qtqiy
	{
		/// <summary>Sets the item information given in <paramref name="info"/> on the open item.</summary>
		void qbnlg(iazol info);

		/// <summary>Releases the handle.</summary>
		void dksav(bool disposing);
	}
}
