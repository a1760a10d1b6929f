using System;

namespace Rebex.Net
{
	/// <summary>
	/// Contains event data for the <see cref="SshSession.AuthenticationRequest"/> event.
	/// </summary>
	[global::System.Serializable]
	public class SshAuthenticationRequestEventArgs : EventArgs
	{
		/// <summary>Request name.</summary>
		public string Name
		{
			get { return this.name; }
		}
		private readonly string name;

		/// <summary>Additional instructions.</summary>
		public string Instructions
		{
			get { return this.instructions; }
		}
		private readonly string instructions;

		/// <summary>Authentication cancel.</summary>
		public bool Cancel
		{
			get { return this.cancel ?? false; }
			set { this.cancel = value; }
		}
		/// <summary>
		/// Three states: false by default, true when cancelled, null after Ignore(). Cancel reads
		/// null as false, so only IsIgnored tells ignoring apart from not cancelling.
		/// </summary>
		private bool? cancel;

		internal bool IsIgnored
		{
			get { return this.cancel == null; }
		}

		/// <summary>
		/// Ignores 'cancel' flag.
		/// </summary>
		public void Ignore()
		{
			this.cancel = null;
		}
		
		/// <summary>
		/// Request items collection.
		/// </summary>
		public SshAuthenticationRequestItemCollection Items
		{
			get { return this.items; }
		}
		private SshAuthenticationRequestItemCollection items;

		internal SshAuthenticationRequestEventArgs(string name, string instructions, string[] prompt, bool[] echo)
		{
			// A new instance starts as not ignored, and setting Cancel after Ignore() clears the
			// ignored state again.
			this.cancel = false;
			this.name = name;
			this.instructions = instructions;
			this.items = new SshAuthenticationRequestItemCollection(prompt, echo);
		}
	}
}
