namespace draralor
{
	/// <summary>
	/// Default messages of the file system errors.
	/// </summary>
	internal static class VfsExceptionHelper
	{
		public static string GetDefaultMessage(hjvfm status)
		{
			switch (status)
			{
				case hjvfm.recou: return "Invalid path.";
				case hjvfm.rcike: return "File not found.";
				case hjvfm.pofls: return "Path not found.";
				case hjvfm.ttygi: return "Item already exists.";
				case hjvfm.ywgaq: return "Operation not allowed.";
				case hjvfm.kltxq: return "Read error.";
				case hjvfm.jawji: return "Write error.";
				case hjvfm.gaxgw: return "Seek error.";
				default: return "I/O error.";
			}
		}
	}
}
