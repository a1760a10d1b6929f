using System.Collections.ObjectModel;

namespace Rebex.Net
{
	/// <summary>
	/// The prompts of a keyboard-interactive request (RFC 4256), to be answered through
	/// <see cref="SshAuthenticationRequestItem.Response"/>.
	/// </summary>
	public class SshAuthenticationRequestItemCollection : ReadOnlyCollection<SshAuthenticationRequestItem>
	{
		internal SshAuthenticationRequestItemCollection(string[] prompts, bool[] echoes)
			: base(new SshAuthenticationRequestItem[prompts.Length])
		{
			for (int i = 0; i < prompts.Length; i++)
				Items[i] = new SshAuthenticationRequestItem(prompts[i], !echoes[i]);
		}
	}

}
