using System.IO;

namespace draralor
{
	abstract class DisposableStream : Stream
	{
		protected virtual void OnDisposing()	{}

		public void Close()	{	    base.Close();	}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Runs only on explicit disposal, never from a finalizer.
				OnDisposing();
			}

			base.Dispose(disposing);
		}

		protected DisposableStream()	{	}
	}
}
