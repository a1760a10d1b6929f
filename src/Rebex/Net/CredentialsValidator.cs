using System.Threading.Tasks;

namespace Rebex.Net
{
	/// <summary>
	/// Checks the user name and password a SOCKS5 client logs in with; true lets the client in.
	/// </summary>
	public delegate Task<bool> CredentialsValidator(string userName, string password);
}
