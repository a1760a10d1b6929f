/*
 * Static socket helpers: choose a socket factory carrying a log writer, resolve a host to
 * addresses, read connection state, get a host string from an endpoint, and detect timeouts in an
 * exception chain. ResolveHost orders lookup results IPv4 first, and any failure becomes a
 * ProxySocketException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using Rebex.Net;
using Rebex;
using draralor;

namespace draralor
{
	internal static class exyfo
	{
		/// <summary>
		/// A null factory gets a new Proxy. A Proxy is cloned before its writer is set, so the
		/// caller's instance is untouched. Any other factory is returned unchanged, without the
		/// writer.
		/// </summary>
		public static ISocketFactory ssekw(ISocketFactory isocketfactory, ILogWriter ilogwriter)
		{
			if (isocketfactory == null)
			{
				Proxy proxy = new Proxy();
				proxy.LogWriter=ilogwriter;
				return proxy;
			}
			Proxy existing = isocketfactory as Proxy;
			if (existing != null)
			{
				existing = existing.Clone();
				existing.LogWriter=ilogwriter;
				return existing;
			}
			return isocketfactory;
		}
		public static SocketState qclyf(ISocket isocket)
		{
			ISocketExt isocketExt = isocket as ISocketExt;
			if (isocketExt!=null)
			{
				return isocketExt.GetConnectionState();
			}
			// Without ISocketExt, only Connected or NotConnected can come from the Connected flag.
			return !isocket.Connected ? SocketState.NotConnected : SocketState.Connected;
		}
		private static object CreateInstance(Type type, params object[] args)
		{
			return Activator.CreateInstance(type, args);
		}
		/// <summary>
		/// Two passes keep the resolver's order within each family, so [v6a, v4a, v6b] becomes
		/// [v4a, v6a, v6b]. Other families are dropped.
		/// </summary>
		private static IList<IPAddress> OrderAddresses(IPHostEntry iphostEntry)
		{
			List<IPAddress> list = new List<IPAddress>();
			for (int i = 0; i < iphostEntry.AddressList.Length; i++)
			{
				IPAddress iPAddress = iphostEntry.AddressList[i];
				if (iPAddress.AddressFamily == AddressFamily.InterNetwork)
				{
					list.Add(iPAddress);
				}
			}
			for (int j = 0; j < iphostEntry.AddressList.Length; j++)
			{
				IPAddress iPAddress2 = iphostEntry.AddressList[j];
				if (iPAddress2.AddressFamily == AddressFamily.InterNetworkV6)
				{
					list.Add(iPAddress2);
				}
			}
			return list;
		}
		public static IList<IPAddress> ResolveHost(string host, int port)
		{
			new List<IPAddress>();
			// When xpunt yields an endpoint, its single address is returned with no name lookup.
			IPEndPoint ipendPoint = pdnzi.xpunt(host, port);
			if (ipendPoint != null)
			{
				return new IPAddress[1] { ipendPoint.Address };
			}
			try
			{
				IPHostEntry hostEntry = pdnzi.zpdhs(host);
				IList<IPAddress> list = OrderAddresses(hostEntry);
				if (list.Count == 0)
				{
					// Thrown so the catch below wraps an empty result like any other lookup
					// failure.
					throw new SocketException(11001);
				}
				return list;
			}
			catch (Exception e)
			{
				throw new ProxySocketException("Unable to resolve host name: " + e.Message, ProxySocketExceptionStatus.NameResolutionFailure, e);
			}
		}
		public static string GetHost(EndPoint endPoint)
		{
			IPEndPoint iPEndPoint = endPoint as IPEndPoint;
			if (iPEndPoint != null)
			{
				if (iPEndPoint.Address != null)
				{
					return iPEndPoint.Address.ToString();
				}
				return null;
			}
			DnsEndPoint dnsEndPoint = endPoint as DnsEndPoint;
			if (dnsEndPoint != null)
			{
				return dnsEndPoint.Host;
			}
			return null;
		}
		/// <summary>
		/// Checks every level of the InnerException chain.
		/// </summary>
		public static bool zzaxd(Exception e)
		{
			while (e != null)
			{
				if (e is TimeoutException)
				{
					return true;
				}
				NetworkSessionException ex = e as NetworkSessionException;
				if (ex != null && ex.Status==NetworkSessionExceptionStatus.Timeout)
				{
					return true;
				}
				SocketException ex2 =  e as SocketException;
				if (ex2!=null && pdnzi.xrzfi(ex2)==10060)
				{
					return true;
				}
				e = e.InnerException;
			}
			return false;
		}
	}
}
