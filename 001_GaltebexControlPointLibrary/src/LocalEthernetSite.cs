using System;
using System.Windows.Forms;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// A local DF site reached over IP. It holds the socket, the address and port of the DF's
	/// server (or a URL to resolve), a timer that gives up on a connection attempt and one that
	/// retries a dropped connection. Subclasses make and use the socket.
	/// </summary>
	public class LocalEthernetSite : LocalDirectConnectedSite
	{
		/// <summary>
		/// Kept in DroppedConnectionTimer.Tag and changed through it, so it must be a class.
		/// </summary>
		public class DroppedConnectionData
		{
			public int downCount;
			public int tries;
			public bool noErrorAlert;
		}

		protected DopComSocket socketClient;
		protected bool urlEnabled;
		protected string urlName = String.Empty;
		private int connectionTimeOutPeriod = 60000;

		/// <summary>
		/// Gives up on a connection attempt after OptionsDialog.IPConnectTime.
		/// </summary>
		public Timer ConnectionTimer;

		/// <summary>
		/// Retries a dropped connection every OptionsDialog.IPConnectTime.
		/// </summary>
		public Timer DroppedConnectionTimer;

		public LocalEthernetSite()
		{
			InitializeEthernetSite();
		}

		public LocalEthernetSite(LocalSite cSite)
			: base(cSite)
		{
			InitializeEthernetSite();
		}

		/// <summary>
		/// Makes the timers and a socket whose data goes to the decoder.
		/// </summary>
		protected virtual void InitializeEthernetSite()
		{
			InitializeTimers();
			socketClient = new DopComSocket();
			socketClient.Socket.OnRead += new EventHandler(socketClient_OnRead);
		}

		protected void InitializeTimers()
		{
			ConnectionTimer = new Timer();
			ConnectionTimer.Interval = OptionsDialog.IPConnectTime;
			ConnectionTimer.Tick += new EventHandler(ConnectionTimer_Tick);

			DroppedConnectionTimer = new Timer();
			DroppedConnectionTimer.Interval = OptionsDialog.IPConnectTime;
			DroppedConnectionTimer.Tag = new DroppedConnectionData();
			DroppedConnectionTimer.Tick += new EventHandler(DroppedConnectionTimer_Tick);
		}

		private void ConnectionTimer_Tick(object sender, EventArgs e)
		{
			ConnectionTimerHandler();
		}

		private void DroppedConnectionTimer_Tick(object sender, EventArgs e)
		{
			DroppedConnectionHandler();
		}

		protected virtual void ConnectionTimerHandler()
		{
		}

		protected virtual void DroppedConnectionHandler()
		{
		}

		private void socketClient_OnRead(object sender, EventArgs e)
		{
			serialData.nBytesRead = socketClient.Read(serialData.buffer);
			if (serialData.nBytesRead > 0)
			{
				ProcessSerialData();
			}
		}

		protected virtual bool MakeNewSocketConnection()
		{
			return true;
		}

		/// <summary>
		/// Follows the dial-up connection: connects once it is up, and retries once it is lost.
		/// </summary>
		protected void MakeAndInstallDialupEventHandlers()
		{
			NetworkMonitor.ConnectionSucceeded -= new EventHandler(NetworkMonitor_ConnectionSucceeded);
			NetworkMonitor.ConnectionFailed -= new EventHandler(NetworkMonitor_ConnectionFailed);
			NetworkMonitor.ConnectionLost -= new EventHandler(NetworkMonitor_ConnectionLost);
			NetworkMonitor.ConnectionSucceeded += new EventHandler(NetworkMonitor_ConnectionSucceeded);
			NetworkMonitor.ConnectionFailed += new EventHandler(NetworkMonitor_ConnectionFailed);
			NetworkMonitor.ConnectionLost += new EventHandler(NetworkMonitor_ConnectionLost);
		}

		private void NetworkMonitor_ConnectionSucceeded(object sender, EventArgs e)
		{
			if (Enabled && Status != SiteStatus.CONNECTED && Status != SiteStatus.CONNECTING)
			{
				MakeNewSocketConnection();
			}
		}

		private void NetworkMonitor_ConnectionFailed(object sender, EventArgs e)
		{
			Status = SiteStatus.DISCONNECTED;
		}

		private void NetworkMonitor_ConnectionLost(object sender, EventArgs e)
		{
			Status = SiteStatus.DISCONNECTED;
			((DroppedConnectionData)DroppedConnectionTimer.Tag).tries = 0;
			DroppedConnectionTimer.Start();
		}

		public bool URLEnabled
		{
			get { return urlEnabled; }
			set { urlEnabled = value; }
		}

		public string URL
		{
			get { return urlName; }
			set { urlName = value; }
		}

		public virtual int ServerPort
		{
			get { return socketClient.RemotePort; }
			set { socketClient.RemotePort = value; }
		}

		public virtual string ServerIPAddress
		{
			get { return socketClient.HostAddress; }
			set { socketClient.HostAddress = value; }
		}

		/// <summary>
		/// Milliseconds of failed reconnection tries before the operator is asked.
		/// </summary>
		public int ConnectionTimeOutPeriod
		{
			get { return connectionTimeOutPeriod; }
			set { connectionTimeOutPeriod = value; }
		}

		public override void Dispose()
		{
			ConnectionTimer.Stop();
			DroppedConnectionTimer.Stop();
			NetworkMonitor.ConnectionSucceeded -= new EventHandler(NetworkMonitor_ConnectionSucceeded);
			NetworkMonitor.ConnectionFailed -= new EventHandler(NetworkMonitor_ConnectionFailed);
			NetworkMonitor.ConnectionLost -= new EventHandler(NetworkMonitor_ConnectionLost);
			base.Dispose();
		}
	}
}
