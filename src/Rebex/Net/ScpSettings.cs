using System;

namespace Rebex.Net
{
	/// <summary>
	/// A set of global SCP settings.
	/// </summary>
	[Serializable]
	public class ScpSettings
	{
		SshParameters sshParameters;
		bool raiseEventsFromCurrentThread = false;
		bool waitForServerWelcomeMessage = false;
		bool tryPasswordFirst = false;
		bool preferInteractiveAuthentication = false;
		bool postponeChannelClose = false;
		bool enableSignaturePadding = false;
		bool ensureKeyAcceptable = false;
		Func<string, string> processCommand;

		/// <summary>
		/// Creates a new instance of <see cref="ScpSettings"/>.
		/// </summary>
		public ScpSettings()
		{
			// Each new settings object gets its own SshParameters instance.
			SshParameters = new SshParameters();
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>A clone of this object.</returns>
		public ScpSettings Clone()
		{
			// MemberwiseClone is shallow. The clone shares the same SshParameters instance and
			// ProcessCommand delegate, so changes made through one object's parameters show in the
			// other. Assigning a new value to the property on one object does not.
			return (ScpSettings)MemberwiseClone();
		}

		internal SshOptions GenerateSshOptions()
		{
			// Starts with no flags, and each true setting adds one. For example, TryPasswordFirst
			// and EnsureKeyAcceptable set to true give exactly those two flags combined.
			SshOptions options = 0;

			if (WaitForServerWelcomeMessage) options |= SshOptions.WaitForServerWelcomeMessage;
			if (TryPasswordFirst) options |= SshOptions.TryPasswordFirst;
			if (PreferInteractiveAuthentication) options |= SshOptions.PreferInteractiveAuthentication;
			if (PostponeChannelClose) options |= SshOptions.PostponeChannelClose;
			if (EnableSignaturePadding) options |= SshOptions.EnableSignaturePadding;
			if (EnsureKeyAcceptable) options |= SshOptions.EnsureKeyAcceptable;

			return options;
		}

		/// <summary>
		/// Gets or sets SSH-2 connection parameters.
		/// </summary>
		/// <value>The SSH parameters.</value>
		public SshParameters SshParameters
		{
			get { return sshParameters; }
			// Any value, including null, is stored as given.
			set { sshParameters = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether events are raised from the current thread.
		/// </summary>
		public bool RaiseEventsFromCurrentThread
		{
			get { return raiseEventsFromCurrentThread; }
			set { raiseEventsFromCurrentThread = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to wait for the server's welcome message.
		/// </summary>
		/// <value>
		/// Set this property to true to wait for the server's welcome message after connect.
		/// </value>
		/// <remarks>
		/// By default, false is used.
		/// </remarks>
		public bool WaitForServerWelcomeMessage
		{
			get { return waitForServerWelcomeMessage; }
			set { waitForServerWelcomeMessage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to try to use a provided password
		/// for authentication first.
		/// </summary>
		/// <value>
		/// Set this property to TRUE to try password-based authentication first
		/// when a password is provided.
		/// </value>
		/// <remarks>
		/// By default, FALSE is used.
		/// </remarks>
		public bool TryPasswordFirst
		{
			get { return tryPasswordFirst; }
			set { tryPasswordFirst = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether interactive authentication is preferred.
		/// </summary>
		public bool PreferInteractiveAuthentication
		{
			get { return preferInteractiveAuthentication; }
			set { preferInteractiveAuthentication = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether closing of the channel is postponed.
		/// </summary>
		public bool PostponeChannelClose
		{
			get { return postponeChannelClose; }
			set { postponeChannelClose = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether signature padding is enabled.
		/// </summary>
		public bool EnableSignaturePadding
		{
			get { return enableSignaturePadding; }
			set { enableSignaturePadding = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to ensure that the server's key is acceptable.
		/// </summary>
		public bool EnsureKeyAcceptable
		{
			get { return ensureKeyAcceptable; }
			set { ensureKeyAcceptable = value; }
		}

		/// <summary>
		/// Gets or sets a method that processes SCP commands.
		/// </summary>
		/// <remarks>
		/// When set, this method is called every time a command is about to be sent to the SCP server.
		/// Its parameter is the original command and its return value is the command that is sent instead.
		/// </remarks>
		public Func<string,string> ProcessCommand
		{
			get { return processCommand; }
			set { processCommand = value; }
		}

		internal string InvokeProcessCommand(string command)
		{
			// Read once into a local so that a concurrent change to ProcessCommand between the
			// check and the call cannot invoke null. With no delegate set, the command is returned
			// unchanged, and whatever the delegate returns is sent on as is.
			var pc = ProcessCommand;
			if (pc != null)
			{
				command = pc.Invoke(command);
			}
			return command;
		}
	}
}
