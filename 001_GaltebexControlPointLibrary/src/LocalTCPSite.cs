/*
 * Connects a direction-finding site to its controller over TCP through the SocketWrench socket
 * held in socketClient. InitializeEthernetSite sets up the socket and hooks its connect,
 * disconnect and error events. Connect checks the network, and MakeNewSocketConnection then starts
 * an asynchronous connect guarded by ConnectionTimer. SocketConnected finishes that connect. A
 * lost link starts DroppedConnectionTimer, whose handler calls Connect again and counts tries in
 * the DroppedConnectionData held in the timer's Tag. The Enabled setter puts fresh data in that
 * Tag each time it is set true; the disconnect, error and retry paths cast it.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using SocketTools;
using Galtebex;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for LocalSiteIP.
	/// </summary>
	public class LocalTCPSite : LocalEthernetSite
	{
		public LocalTCPSite()
			: base()
		{}

		public LocalTCPSite(LocalSite cSite):base(cSite)
		{}

		protected override void InitializeEthernetSite()
		{
			base.InitializeEthernetSite();
			// The address-reuse option is set before Initialize, and the protocol afterwards.
			socketClient.Socket.Options = SocketTools.SocketWrench.SocketOptions.optAcceptReuseAddress;
			socketClient.Socket.Initialize();
			socketClient.Socket.Protocol = SocketTools.SocketWrench.SocketProtocol.SOCKET_PROTOCOL_TCP;
			socketClient.Socket.OnConnect += new EventHandler(SocketConnected);
			socketClient.Socket.OnDisconnect += new EventHandler(SocketDisconnected);
			socketClient.Socket.OnError += new SocketTools.SocketWrench.OnErrorEventHandler(SocketError);
			// Default target is the loopback address on port 2101; MakeNewSocketConnection
			// replaces HostAddress only when urlEnabled.
			socketClient.HostAddress = "127.0.0.1";
			socketClient.RemotePort = 2101;
		}

		/// <summary>
		/// Nothing is sent while the site is disabled, and base.SendCommand always runs before the
		/// socket write.
		/// </summary>
		protected override void SendCommand(SerialCommand cmd)
		{
			if (enabled)
			{
				cmd.timeOut = (uint)OptionsDialog.IPResponseTime;
				base.SendCommand(cmd);
				if (socketClient.Socket.IsConnected)
				{
					// The command is recorded in CommandList before its bytes are written, and
					// only when the socket is connected.
					LocalDirectConnectedSite.CommandData newCmd = new LocalDirectConnectedSite.CommandData(cmd);
					CommandList.Add(newCmd);
					socketClient.Write(cmd.txCmd, cmd.txCmd.Length);
					// Waits 20 ms after each write, so back-to-back commands reach the controller
					// spaced apart.
					Thread.Sleep(20);
				}
			}
		}

		public override void StartBearingDataCollection()
		{
			// When the socket is down or the site disabled, nothing happens, not even the base
			// call; otherwise the dropped-connection down count is cleared first.
			if (socketClient.Socket.IsConnected && enabled)
			{
				DroppedConnectionData data = (DroppedConnectionData)DroppedConnectionTimer.Tag;
				data.downCount = 0;
				base.StartBearingDataCollection ();
			}
		}

		public override bool Connect()
		{
			bool retVal = false;
            retVal = base.Connect();

            // Socket work is skipped if base.Connect failed, the site is disabled, the socket is
            // already connected or a connect is in progress; in the last two cases the base result
            // is returned unchanged.
            if (retVal && Enabled && !socketClient.Socket.IsConnected && Status != SiteStatus.CONNECTING)
            {
                NetworkMonitor.CONNECTION_STATUS netStatus = NetworkMonitor.ConnectToInternet();
                if (netStatus == NetworkMonitor.CONNECTION_STATUS.CONNECTED)
                {
                    // True here means a connect was started, not finished; SocketConnected or
                    // ConnectionTimerHandler settles the outcome later.
                    retVal = MakeNewSocketConnection();
                    if (retVal && NetworkMonitor.IsDialupConnection)
                        MakeAndInstallDialupEventHandlers();
                }
                else if (netStatus == NetworkMonitor.CONNECTION_STATUS.WAITING_FOR_CONNECTION)
                {
                    // While a dial-up link is still coming up, the dial-up handlers are installed
                    // and dropped-connection retries stop.
                    MakeAndInstallDialupEventHandlers();
                    DroppedConnectionTimer.Stop();
                    retVal = false;
                }
                else
                    retVal = false;
            }
            return retVal;
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				// Setting true replaces the retry data, so tries, downCount and noErrorAlert start
				// again from their defaults.
				base.Enabled = value;
				if (value)
					DroppedConnectionTimer.Tag = new LocalEthernetSite.DroppedConnectionData();
			}
		}

		protected override bool MakeNewSocketConnection()
		{
			if (urlEnabled)
			{
				string hostIP = "";
				// With urlEnabled, urlName is resolved to an address first; a failed lookup shows
				// a message and returns false with Status unchanged.
				if (socketClient.Socket.Resolve(urlName, ref hostIP))
				{
					socketClient.HostAddress = hostIP;
					socketClient.Socket.Connect();
					ConnectionTimer.Start();
					Status = SiteStatus.CONNECTING;
					return true;
				}
				MessageBox.Show("Unable to resolve URL " + urlName);
				return false;
			}
			else
			{
				socketClient.Socket.Connect();
				ConnectionTimer.Start();
				Status = SiteStatus.CONNECTING;
				return true;
			}
		}

		/// <summary>
		/// Disconnect, release socket.
		/// </summary>
		public override bool Disconnect(bool quitting)
		{
			// Returns true only when the socket is already idle; a connected socket is closed and
			// false returned, and any other socket state returns false with Status left as is.
			if (socketClient.Socket.Status == SocketTools.SocketWrench.SocketStatus.SOCKET_STATUS_IDLE)
			{
				Status = SiteStatus.DISCONNECTED;
				return true;
			}
			if (socketClient.Socket.IsConnected)
			{
				socketClient.Socket.Disconnect();
				Status = SiteStatus.DISCONNECTED;
			}
			return false;
		}

		public override void Dispose()
		{
			// The socket is disconnected if needed and then reset before the base class is
			// disposed.
			if (socketClient.Socket.IsConnected)
				socketClient.Socket.Disconnect();
			socketClient.Socket.Reset();
			base.Dispose ();
		}

		private void SocketConnected(object sender, EventArgs e)
		{
			// Stopping the timer here keeps ConnectionTimerHandler from reporting a timeout after
			// a successful connect.
			ConnectionTimer.Stop();
			Status = SiteStatus.CONNECTED;
			if (OptionsDialog.DataCollectionRunning)
			{
				// If collection is running, the DF output is enabled again right after the
				// connection is made.
				SendDFCommand((uint)DirectionFinder.DFCommands.ENABLE);
				Thread.Sleep(20);
			}
			OnConnected();
		}


		private void SocketDisconnected(object sender, EventArgs e)
		{
			// A drop clears tries, so the retry limit in DroppedConnectionHandler counts from
			// zero.
			Status = SiteStatus.DISCONNECTED;
			socketClient.Socket.Disconnect();
			DroppedConnectionData dropData = (DroppedConnectionData)DroppedConnectionTimer.Tag;
			dropData.tries = 0;
			DroppedConnectionTimer.Start();
		}
		private void SocketError(object sender, SocketTools.SocketWrench.ErrorEventArgs e)
		{
			// Both timers are stopped before the blocking dialog, so no retry or timeout fires
			// while the user decides.
			ConnectionTimer.Stop();
			DroppedConnectionTimer.Stop();
			socketClient.Socket.Disconnect();
			Status = SiteStatus.DISCONNECTED;
			DialogResult res = MessageBox.Show(e.Description + "\nWould you lke to attempt to reconnect?", "TCP Error",
				MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);

			// Yes restarts the retry timer from zero tries; No disables the site.
			if (res == DialogResult.Yes)
			{
				DroppedConnectionData data = (DroppedConnectionData)DroppedConnectionTimer.Tag;
				data.tries = 0;
				DroppedConnectionTimer.Start();
			}
			else
				Enabled = false;

		}
		protected override void ConnectionTimerHandler()
		{
			base.ConnectionTimerHandler();
			ConnectionTimer.Stop();
			Status = SiteStatus.DISCONNECTED;

			// Retry calls Connect again, which restarts ConnectionTimer through
			// MakeNewSocketConnection.
			if (MessageBox.Show("Connection attempt timed out at " + Name, "Socket Error", MessageBoxButtons.RetryCancel)
				== DialogResult.Retry)
			{
				Connect();
			}
		}
		protected override void DroppedConnectionHandler()
		{
			// A successful Connect stops retries; a failure adds one to tries.
			DroppedConnectionData data = (DroppedConnectionData)DroppedConnectionTimer.Tag;
			if (Connect())
				DroppedConnectionTimer.Stop();
			else
				data.tries++;
			// The limit is tries times the timer interval; with Interval 5000 and
			// ConnectionTimeOutPeriod 30000, the seventh failure gives 35000 > 30000 and the
			// prompt appears.
			if (data.tries * DroppedConnectionTimer.Interval > ConnectionTimeOutPeriod)
			{
				// After the user agrees once, noErrorAlert is set, so later overruns keep retrying
				// without asking; if the user declines, the timer stays stopped.
				if(!data.noErrorAlert)
				{
					DroppedConnectionTimer.Stop();
					if(MessageBox.Show("The network connection at " + Name + " has been lost and  reconnection tries have failed.\nDo you want to continue attempt reconnection?",
                        "Connection Error",
						MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						data.tries = 0;
						data.noErrorAlert = true;
						DroppedConnectionTimer.Start();
					}
				}
            }
        }
   }
}
