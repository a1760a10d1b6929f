namespace draralor
{
	/// <summary>
	/// A file system addressed by path strings. Errors are thrown as <see cref="pvqtw"/>.
	/// </summary>
	internal interface qgevu
	{
		/// <summary>Returns the information about the item at <paramref name="path"/>, or null when it does not exist.</summary>
		iazol bjimg(string path);

		/// <summary>Opens the directory listing of <paramref name="path"/>; <paramref name="pattern"/> may hold '*' and '?'.</summary>
		rujpp rmfxd(string path, string pattern);

		/// <summary>Opens a file.</summary>
		feove gjrtu(string path, zknrx mode, gqgip access);

		/// <summary>Creates a directory.</summary>
		void xayyk(string path);

		/// <summary>Deletes an empty directory.</summary>
		void umxum(string path);

		/// <summary>Deletes a file.</summary>
		void qhlle(string path);

		/// <summary>Sets the item information given in <paramref name="info"/>.</summary>
		void vamsv(string path, iazol info);

		/// <summary>Copies a file.</summary>
		void lqbeu(string sourcePath, string targetPath);

		/// <summary>Moves a file or a directory.</summary>
		void rafya(string sourcePath, string targetPath);

		/// <summary>Returns the path features of the file system.</summary>
		yuevp xszac();
	}
}
