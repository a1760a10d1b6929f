/*
 * Holds a path relative to a root and builds the joined full path on first read, caching it in
 * fullPath.
 */
using System.IO;

namespace draralor {
	internal struct axjky {
		private readonly string path;

		private readonly string virtualRoot;

		private readonly yuevp info;

		private string fullPath;

		public string pjknt => path;

		public string ivwsm {
			get {
				if (fullPath == null)
				{
					string text = path;
					// Path.Combine returns a rooted second argument on its own, so without
					// stripping the leading '/', virtualRoot would be dropped.
					if (text.StartsWith("/"))
					{
						text = text.Substring(1);
					}
					fullPath = Path.Combine(virtualRoot, text);
					fullPath = fullPath.Replace(info.bmfuu, info.uassu);
				}
				return fullPath;
			}
		}

		public axjky(string path, string virtualRoot, yuevp info) {
			this.path = path;
			this.virtualRoot = virtualRoot;
			this.info = info;
			fullPath = null;
		}
	}
}
