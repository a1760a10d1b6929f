/*
 * Stream base that calls the rzymi hook on explicit disposal, before base Stream disposal.
 */
using System.IO;

namespace draralor
{
	abstract class azqtu : Stream
	{
		protected virtual void rzymi()	{}

		public void Close()	{	    base.Close();	}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				rzymi();
			}

			base.Dispose(disposing);
		}

		protected azqtu()	{	}
	}
}
