using System;

namespace Rebex.Net
{
	/// <summary>
	/// Contains event data for the <see cref="SshSession.ForwardingRequest"/> event.
	/// </summary>
	[global::System.Serializable]
	public class ForwardingRequestEventArgs : EventArgs
	{
		private SshSession session;
		private draralor.awnju info;
		public SshForwardingHandle Handle
		{
			get { return this.handle; }
			private set { this.handle = value; }
		}
		private SshForwardingHandle handle;
		
		internal bool? Accepted
		{
			get { return this.accepted; }
			private set { this.accepted = value; }
		}
		private bool? accepted;

		/// <summary>
		/// Allows channel to be established and returns the channel object that
		/// represents the requested channel.
		/// </summary>
		/// <returns>Channel object.</returns>
		public SshChannel Accept()
		{
			// Accepted stays null until the first Accept or Reject, so a second call of either one
			// throws.
			if (Accepted != null) throw new InvalidOperationException("Already accepted or rejected.");
			// Set before the session call, so the request counts as decided even if that call
			// throws.
			this.Accepted = true;
			
			return this.session.thoka(this.info);
		}

		/// <summary>
		/// Rejects the channel opening.
		/// </summary>
		public void Reject()
		{
			if (Accepted != null) throw new InvalidOperationException("Already accepted or rejected.");
			this.Accepted = false;
			
			this.session.ocmhx(this.info);
		}

		internal ForwardingRequestEventArgs(SshSession session, SshForwardingHandle handle, draralor.awnju info)
		{
			this.session = session;
			this.Handle = handle;
			this.info = info;
		}
	}
}
