using System;
using System.Net;
using System.Net.Sockets;

namespace draralor
{
	/// <summary>
	/// Host name, address and socket error helpers.
	/// </summary>
	internal static class pdnzi
	{
		/// <summary>
		/// True when the name is a valid host name or IP address.
		/// </summary>
		public static bool kgwye(string hostName)
		{
			return !string.IsNullOrEmpty(hostName) && Uri.CheckHostName(hostName) != UriHostNameType.Unknown;
		}

		/// <summary>
		/// Returns the endpoint when the host is an IP address literal, otherwise null.
		/// </summary>
		public static IPEndPoint xpunt(string host, int port)
		{
			IPAddress address;
			if (host != null && IPAddress.TryParse(host.Trim('[', ']'), out address))
				return new IPEndPoint(address, port);
			return null;
		}

		/// <summary>
		/// Resolves the host name.
		/// </summary>
		public static IPHostEntry zpdhs(string host)
		{
			return Dns.GetHostEntry(host);
		}

		/// <summary>
		/// Begins resolving the host name.
		/// </summary>
		public static IAsyncResult zcany(string host, AsyncCallback callback)
		{
			return Dns.BeginGetHostEntry(host, callback, null);
		}

		/// <summary>
		/// Ends resolving a host name.
		/// </summary>
		public static IPHostEntry usecr(IAsyncResult asyncResult)
		{
			return Dns.EndGetHostEntry(asyncResult);
		}

		/// <summary>
		/// The endpoint of the first IPv4 address of the entry (else its first address).
		/// </summary>
		public static IPEndPoint bzhbo(IPHostEntry entry, int port)
		{
			foreach (IPAddress address in entry.AddressList)
			{
				if (address.AddressFamily == AddressFamily.InterNetwork)
					return new IPEndPoint(address, port);
			}
			if (entry.AddressList.Length == 0)
				throw new SocketException((int)SocketError.HostNotFound);
			return new IPEndPoint(entry.AddressList[0], port);
		}

		/// <summary>
		/// The Winsock error code of the exception (10060 is a timeout), the same on every platform.
		/// </summary>
		public static int xrzfi(SocketException error)
		{
			return (int)error.SocketErrorCode;
		}

		/// <summary>
		/// The message of a socket exception.
		/// </summary>
		public static string pgssz(SocketException error)
		{
			return error.Message;
		}
	}
}
