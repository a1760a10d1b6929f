namespace Rebex.Net
{
	/// <summary>
	/// One prompt of a keyboard-interactive request.
	/// </summary>
	public class SshAuthenticationRequestItem
	{
		internal SshAuthenticationRequestItem(string prompt, bool isSecret)
		{
			Prompt = prompt;
			IsSecret = isSecret;
		}

		/// <summary>Gets the prompt text.</summary>
		public string Prompt { get; private set; }

		/// <summary>Gets whether the answer must not be shown.</summary>
		public bool IsSecret { get; private set; }

		/// <summary>Gets or sets the answer.</summary>
		public string Response { get; set; }
	}
}
