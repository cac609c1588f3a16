using System;
using System.Collections.Generic;
using Galtebex.SerialLibrary;
using SocketTools;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Keeps one UDP socket per server port, shared by every LocalUDPSite that uses that port, and
	/// hands each datagram to the site whose server address sent it.
	/// </summary>
	public static class LocalUDPSockets
	{
		private class SiteSocket
		{
			public DopComSocket socket;
			public List<LocalUDPSite> sites = new List<LocalUDPSite>();
		}

		private static Dictionary<int, SiteSocket> siteSockets;

		/// <summary>
		/// Null until Initialize is called.
		/// </summary>
		public static ICollection<int> SiteSockets
		{
			get { return siteSockets == null ? null : siteSockets.Keys; }
		}

		public static void Initialize()
		{
			siteSockets = new Dictionary<int, SiteSocket>();
		}

		public static void AddASiteSocket(LocalUDPSite site)
		{
			SiteSocket s;
			if (!siteSockets.TryGetValue(site.ServerPort, out s))
			{
				s = new SiteSocket();
				s.socket = new DopComSocket();
				s.socket.Socket.Protocol = SocketWrench.SocketProtocol.UDP;
				s.socket.Socket.Blocking = false;
				s.socket.Socket.Initialize();
				SiteSocket owner = s;
				s.socket.Socket.OnRead += delegate { ReadDatagrams(owner); };
				siteSockets.Add(site.ServerPort, s);
			}
			if (!s.sites.Contains(site))
			{
				s.sites.Add(site);
			}
			site.SocketClient = s.socket;
		}

		/// <summary>
		/// The socket of a port closes with its last site.
		/// </summary>
		public static void RemoveASiteFromASocket(LocalUDPSite site)
		{
			foreach (KeyValuePair<int, SiteSocket> pair in siteSockets)
			{
				if (pair.Value.sites.Remove(site))
				{
					site.SocketClient = null;
					if (pair.Value.sites.Count == 0)
					{
						pair.Value.socket.Dispose();
						siteSockets.Remove(pair.Key);
					}
					return;
				}
			}
		}

		private static void ReadDatagrams(SiteSocket s)
		{
			byte[] buffer = new byte[2048];
			string address = "";
			int port = 0;
			int n;
			while ((n = s.socket.ReadFrom(buffer, ref address, ref port)) > 0)
			{
				byte[] datagram = new byte[n];
				Array.Copy(buffer, datagram, n);
				foreach (LocalUDPSite site in s.sites.ToArray())
				{
					if (site.ServerIPAddress == address)
					{
						site.ProcessSiteReceivedData(datagram);
					}
				}
			}
		}
	}
}
