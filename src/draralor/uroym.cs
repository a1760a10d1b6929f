using System;

namespace draralor
{
	/// <summary>
	/// Base of the file systems addressed by path strings, with the error helpers they share.
	/// </summary>
	internal abstract class uroym : qgevu
	{
		public abstract iazol bjimg(string path);

		public abstract rujpp rmfxd(string path, string pattern);

		public abstract feove gjrtu(string path, zknrx mode, gqgip access);

		public abstract void xayyk(string path);

		public abstract void umxum(string path);

		public abstract void qhlle(string path);

		public abstract void vamsv(string path, iazol info);

		public abstract void lqbeu(string sourcePath, string targetPath);

		public abstract void rafya(string sourcePath, string targetPath);

		public abstract yuevp xszac();

		/// <summary>Creates the error of the given kind with its default message.</summary>
		internal static pvqtw kautc(hjvfm status)
		{
			return new pvqtw(status);
		}

		/// <summary>Creates the error of the given kind caused by <paramref name="inner"/>.</summary>
		internal static pvqtw xaeny(hjvfm status, Exception inner)
		{
			return new pvqtw(status, inner);
		}

		/// <summary>Checks that the open mode and the access are known values.</summary>
		internal static void wtyaq(zknrx mode, gqgip access)
		{
			if (mode < (zknrx)1 || mode > (zknrx)6)
				throw new ArgumentOutOfRangeException("mode", mode, "Unknown file mode.");
			if (access < gqgip.lmejo || access > gqgip.opdfu)
				throw new ArgumentOutOfRangeException("accessMode", access, "Unknown file access.");
		}
	}
}
