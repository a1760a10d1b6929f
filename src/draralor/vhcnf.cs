/*
 * Exposes a directory of a base filesystem as a virtual filesystem whose paths use '/' and start
 * at '/'. Each operation maps its virtual path arguments through GetFullPath onto rootPath, adds
 * any UNC server prefix, and forwards the call to baseFilesystem. The virtual path rules come from
 * CreateVirtualInfo and are derived from the base filesystem's info. Both infos are fixed at
 * construction.
 */
using System;
using System.Collections.Generic;

namespace draralor {
	internal class vhcnf : uroym {
		private readonly string uncPrefix;

		private readonly string rootPath;

		private readonly qgevu baseFilesystem;

		private readonly yuevp baseInfo;

		private readonly yuevp virtualInfo;

		public vhcnf(string basePath, qgevu baseFilesystem) {
			this.baseFilesystem = baseFilesystem;
			baseInfo = baseFilesystem.xszac();
			virtualInfo = CreateVirtualInfo(baseInfo);
			// UNC paths are split at the separator after the server name. \\srv\share\dir gives
			// uncPrefix \\srv and basePath \share\dir, which is then converted like a local path.
			if (basePath.StartsWith("\\\\"))
			{
				int num = basePath.IndexOf('\\', 2);
				if (num < 0)
				{
					throw new ArgumentException("Invalid UNC path.", "basePath");
				}
				uncPrefix = basePath.Substring(0, num);
				basePath = basePath.Substring(num);
				if (uncPrefix == string.Empty || uncPrefix == "?" || basePath == string.Empty)
				{
					throw new ArgumentException("Invalid UNC path.", "basePath");
				}
			}
			else
			{
				uncPrefix = string.Empty;
			}
			// Trailing uassu characters are trimmed so that GetFullPath can append mapped paths
			// directly.
			rootPath = baseInfo.vqkgh(basePath).TrimEnd(baseInfo.uassu);
		}

		private string GetFullPath(string path, bool throwOnInvalid) {
			path = virtualInfo.lyxgp(path, "");

			// Paths that do not start with '/' after lyxgp are rejected. bjimg passes
			// throwOnInvalid false and gets null, and the other operations get pvqtw.
			if (path.Length == 0 || path[0] != '/')
			{
				if (throwOnInvalid)
				{
					throw new pvqtw(hjvfm.pofls);
				}
				return null;
			}

			if (path == "/")
			{
				path = rootPath;
				// On Windows a bare drive such as C: names that drive's current directory, and an
				// empty root names nothing. Appending '/' makes the path name the drive or
				// filesystem root.
				if ((path.Length == 2 && path[1] == ':') || path.Length == 0)
				{
					path += '/';
				}
			}
			else
			{
				path = baseInfo.vqkgh(path);
				path = rootPath + path;
			}

			return uncPrefix + path;
		}

		public override iazol bjimg(string p0) {
			string text = GetFullPath(p0, throwOnInvalid: false);
			if (text != null)
			{
				iazol item = baseFilesystem.bjimg(text);
				// The virtual root's entry gets fzpow "." in place of what the base filesystem
				// reported for rootPath.
				if (item != null && p0 == "/")
				{
					item.fzpow = ".";
				}
				return item;
			}
			return null;
		}

		public override rujpp rmfxd(string p0, string p1) {
			p0 = GetFullPath(p0, throwOnInvalid: true);
			return baseFilesystem.rmfxd(p0, p1);
		}

		public override feove gjrtu(string p0, zknrx p1, gqgip p2) {
			p0 = GetFullPath(p0, throwOnInvalid: true);
			return baseFilesystem.gjrtu(p0, p1, p2);
		}

		public override void xayyk(string p0) {
			p0 = GetFullPath(p0, throwOnInvalid: true);
			baseFilesystem.xayyk(p0);
		}

		public override void umxum(string p0) {
			p0 = GetFullPath(p0, throwOnInvalid: true);
			baseFilesystem.umxum(p0);
		}

		public override void qhlle(string p0) {
			p0 = GetFullPath(p0, throwOnInvalid: true);
			baseFilesystem.qhlle(p0);
		}

		public override void vamsv(string p0, iazol p1) {
			p0 = GetFullPath(p0, throwOnInvalid: true);
			baseFilesystem.vamsv(p0, p1);
		}

		public override void lqbeu(string p0, string p1) {
			// Checked on the virtual path before mapping, because the mapped root no longer equals
			// "/".
			if (p0 == "/")
			{
				throw new pvqtw(hjvfm.ywgaq, "Cannot copy root directory.");
			}
			p0 = GetFullPath(p0, throwOnInvalid: true);
			p1 = GetFullPath(p1, throwOnInvalid: true);
			baseFilesystem.lqbeu(p0, p1);
		}

		public override void rafya(string p0, string p1) {
			if (p0 == "/")
			{
				throw new pvqtw(hjvfm.ywgaq, "Cannot rename root directory.");
			}
			p0 = GetFullPath(p0, throwOnInvalid: true);
			p1 = GetFullPath(p1, throwOnInvalid: true);
			baseFilesystem.rafya(p0, p1);
		}

		public override yuevp xszac() {
			return virtualInfo;
		}

		public yuevp rorzo() {
			return baseInfo;
		}

		private static yuevp CreateVirtualInfo(yuevp info) {
			char separator = '/';
			char altSeparator = separator;
			char[] baseInvalidChars = info.sgcbc();
			List<char> list = new List<char>();
			char[] candidates = vcxwq.piagq();
			foreach (char c in candidates)
			{
				// '/' becomes the separator, and '?' and '*' are left out of the invalid list. A
				// backslash becomes the alternate separator when the base filesystem accepts it.
				// Otherwise it is listed as invalid along with the other candidates.
				if (c != separator && c != '?' && c != '*')
				{
					if (c == '\\' && Array.IndexOf(baseInvalidChars, c) < 0)
					{
						altSeparator = c;
					}
					else
					{
						list.Add(c);
					}
				}
			}
			return new yuevp(separator, altSeparator, separator, true, info.ythpq, list.ToArray());
		}

		/// <summary>
		/// Wraps the unmapped path with rootPath and baseInfo, and leaves the joining to
		/// axjky.ivwsm.
		/// </summary>
		public axjky agorq(string p0) {
			return new axjky(p0, rootPath, baseInfo);
		}
	}
}
