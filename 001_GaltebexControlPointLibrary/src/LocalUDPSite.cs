using System;
using System.Windows.Forms;
using System.Threading;
using Galtebex.SerialLibrary;
using Galtebex.NetworkMessaging;
using Galtebex.NetworkMonitoring;
using Galtebex.Utilities;
using SocketTools;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// This class derives from the LocalEthernetSite class. It provides data and methods to manage UDP communications physically done 
    /// using LocalUDPSockets. The UDP site derived from this type of site can represent any DF site accessible via a UDP 
    /// connection using the SocketTools UDPSocket object.
    /// </summary>
    public class LocalUDPSite : LocalEthernetSite
    {
        SocketWrench.OnErrorEventHandler udpSocketErrorHandler;
        private int serverPort;
        private string serverIPAddress;

        /// <summary>
        /// Default constructor
        /// </summary>
        public LocalUDPSite()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="s">Local UDP site to be copied</param>
        public LocalUDPSite(LocalSite s)
            : base(s)
        {
        }

        /// <summary>
        /// Runs once per site during setup; the socket manager is shared by all UDP sites, so it is
        /// only initialized when no site has created it yet.
        /// </summary>
        protected override void InitializeEthernetSite()
        {
            InitializeTimers();
            // Tag false means no "keep trying?" prompt is open; DroppedConnectionHandler casts
            // this Tag to bool, so it must be set before any reconnect fires.
            ConnectionTimer.Tag = false;
            udpSocketErrorHandler = new SocketWrench.OnErrorEventHandler(Socket_OnError);
            if (LocalUDPSockets.SiteSockets == null)
            {
                LocalUDPSockets.Initialize();
            }
        }
        /// <summary>
        /// Gets or sets a reference to the member socket managed by this site. This is a SocketTools.UDPSocket object wrapped by the DopComSocket class.
        /// When reset this method handles updating the event handlers for the attached socket.
        /// </summary>
        public DopComSocket SocketClient
        {
            get { return socketClient; }
            set
            {
                // Unhook the old socket first so a replaced or shared socket never keeps calling
                // this site's error handler.
                if (socketClient != null)
                {
                    socketClient.Socket.OnError -= udpSocketErrorHandler;
                }
                socketClient = value;
                if (value != null)
                {
                    socketClient.Socket.OnError += udpSocketErrorHandler;
                }
            }
        }

        /// <summary>
        /// Event handler to manage socket errors
        /// </summary>
        /// <param name="sender">Object that sent the error (should be either UDPSocket or TCPSocket)</param>
        /// <param name="e">Error event parameters</param>
        private void Socket_OnError(object sender, SocketWrench.ErrorEventArgs e)
        {
            // One socket can carry several sites, so only the site whose server address matches
            // the failing host reacts.
            SocketWrench socket = sender as SocketWrench;

            if (socket.HostAddress == this.ServerIPAddress)
            {
                // Both timers stop before the modal prompt so no connect or reconnect attempt runs
                // while the user decides.
                ConnectionTimer.Stop();
                Status = SiteStatus.DISCONNECTED;
                DroppedConnectionTimer.Stop();
                DialogResult result = MessageBox.Show(e.Description + "\nWould you like to try to reconnect with the server?", "UDP Error " + this.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    LocalEthernetSite.DroppedConnectionData data = (LocalEthernetSite.DroppedConnectionData)DroppedConnectionTimer.Tag;
                    // Resetting the try count gives the user-requested reconnect a full set of
                    // attempts.
                    data.tries = 0;
                    DroppedConnectionTimer.Start();
                }
            }
        }

        /// <summary>
        /// Method to send the data upward after receiving data from the datagram.
        /// </summary>
        /// <param name="receivedBytes">Byte array containing data received from the datagram.</param>
        public void ProcessSiteReceivedData(byte[] receivedBytes)
        {
            // Null or oversized datagrams are dropped whole rather than truncated into the fixed
            // serial buffer.
            if (receivedBytes == null || receivedBytes.Length > serialData.buffer.Length)
            {
                return;
            }
            Array.Copy(receivedBytes, serialData.buffer, receivedBytes.Length);
            serialData.nBytesRead = receivedBytes.Length;
            ProcessSerialData();
        }
        /// <summary>
        /// Timeout handler for initial connection process
        /// </summary>
        protected override void ConnectionTimerHandler()
        {
            // Tag true while the prompt is open makes DroppedConnectionHandler skip its reconnect,
            // so only one path reconnects at a time.
            base.ConnectionTimerHandler();
            ConnectionTimer.Stop();
            DroppedConnectionTimer.Stop();
            ConnectionTimer.Tag = true;
            if (MessageBox.Show("Site" + this.Name + " is not responding after trying for " + (OptionsDialog.IPConnectTime / 1000).ToString() + " seconds\nThe IP address or IP port may be incorrect or connection may be down.\nWould you like to keep trying?", "Unable to Connect", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Connect();
            }
            else
            {
                Status = SiteStatus.DISCONNECTED;
            }
            // Cleared only after the user's choice is handled, so dropped-connection reconnects
            // resume afterwards.
            ConnectionTimer.Tag = false;
        }
        /// <summary>
        /// Method to handle dropped socket connections by attempting to reconnect after certain period
        /// </summary>
        protected override void DroppedConnectionHandler()
        {
            // Skipped while the connection-timeout prompt is open, to avoid a second Connect
            // running alongside it.
            if (((bool)ConnectionTimer.Tag) == false)
            {
                base.DroppedConnectionHandler();
                Connect();
            }
        }
        /// <summary>
        /// Generic command handler for responses to site connection command 
        /// </summary>
        /// <param name="sender">Command that received the response</param>
        /// <param name="e"></param>
        private void InitialConnection_CommandReceived(object sender, EventArgs e)
        {
            ConnectionTimer.Stop();
            this.Status = SiteStatus.CONNECTED;
            this.OnConnected();
            // First command sent once the site answers the connection command.
            SendDFCommand((uint)DirectionFinder.DFCommands.SINGLEDFREQ);
        }

        // SendCommand - overridden for LocalUDPSite so all commands are sent to the proper IP address
        //
        protected override void SendCommand(SerialCommand cmd)
        {
            if (enabled)
            {
                // UDP commands use the IP response time instead of the serial timeout.
                cmd.timeOut = (uint)OptionsDialog.IPResponseTime;
                base.SendCommand(cmd);
                if (this.Status == SiteStatus.CONNECTED || this.Status == SiteStatus.CONNECTING)
                {
                    // The command is tracked in CommandList before the datagram goes out so a fast
                    // reply can be matched to it; nothing is sent while disconnected.
                    LocalDirectConnectedSite.CommandData data = new LocalDirectConnectedSite.CommandData(cmd);
                    CommandList.Add(data);

                    // All sites on a port share one socket, so every write names this site's
                    // address and port.
                    socketClient.WriteTo(cmd.txCmd, cmd.txCmd.Length, ServerIPAddress, ServerPort);
                }
            }
        }

        /// <summary>
        /// Stores the IP port number to be used for this site. When a new port number is assigned all sites using this port number
        /// are forced to recompute their socket connections so that the constraint that only sites using the same IP port number
        /// share a socket connection is preserved.
        /// </summary>
        public override int ServerPort
        {
            get { return serverPort; }
            set
            {
                // Changing the port moves the site to the socket for the new port; a site with no
                // socket yet just stores the value.
                serverPort = value;
                if (socketClient != null)
                {
                    LocalUDPSockets.RemoveASiteFromASocket(this);
                    LocalUDPSockets.AddASiteSocket(this);
                }
            }
        }

        /// <summary>
        /// Stores the IP address to be used to contact this site.
        /// </summary>
        public override string ServerIPAddress
        {
            get { return serverIPAddress; }
            set { serverIPAddress = value; }
        }

        public override void StartBearingDataCollection()
        {
            if (Status == SiteStatus.CONNECTED && enabled)
            {
                // Reset the down count whenever a fresh collection starts, so earlier misses don't
                // count toward a drop.
                DroppedConnectionData data = (DroppedConnectionData)this.DroppedConnectionTimer.Tag;
                data.downCount = 0;
                base.StartBearingDataCollection();
            }
        }

        /// <summary>
        /// This function tries to make a socket connection with this site. If the site is already connected no change is made.
        /// If it is not connected, rely on the socket manager to find it and add it to a socket.
        /// </summary>
        public override bool Connect()
        {
            bool retVal = base.Connect();
            // Only a site that is enabled and neither connected nor connecting starts a new
            // connection.
            if (retVal && Enabled && Status != SiteStatus.CONNECTED && Status != SiteStatus.CONNECTING)
            {
                NetworkMonitor.CONNECTION_STATUS resp = NetworkMonitor.ConnectToInternet();
                if (resp == NetworkMonitor.CONNECTION_STATUS.CONNECTED)
                {
                    retVal = MakeNewSocketConnection();
                    if (retVal && NetworkMonitor.IsDialupConnection)
                    {
                        this.MakeAndInstallDialupEventHandlers();
                    }
                }
                else if (resp == NetworkMonitor.CONNECTION_STATUS.NO_CONNECTION)
                {
                    //their may or may not have been a connect attempt depending on the monitor state,
                    //so manually make sure there is an event handler
                    this.MakeAndInstallDialupEventHandlers();
                    // The dialup connect was cancelled, so the reconnect timer stops instead of
                    // retrying on its own.
                    this.DroppedConnectionTimer.Stop();
                    retVal = false;
                }
                else
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        protected override bool MakeNewSocketConnection()
        {
            if (base.MakeNewSocketConnection())
            {
                if (socketClient == null)
                {
                    LocalUDPSockets.AddASiteSocket(this);
                }
                string sNew;
                if (urlEnabled == true)
                {
                    //ipAddress should only be used to send data, must remove overhead of DNS to avoid
                    sNew = "";
                    if (socketClient.Socket.Resolve(urlName, ref sNew))
                    {
                        ServerIPAddress = sNew;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to resolve URL " + urlName);
                        return false;
                    }
                }
                // The timeout clock starts before the connection command is sent, so a missing
                // reply ends in ConnectionTimerHandler.
                ConnectionTimer.Start();
                SerialCalCommand cmd = new SerialCalCommand(df.dfAddress);
                cmd.CommandReceived += new SerialCommand.CommandEventHandler(InitialConnection_CommandReceived);
                cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(InitialConnection_CommandTimedOut);
                Status = SiteStatus.CONNECTING;
                SendDFCommand((SerialCommand)cmd);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Generic command handler for timeout events for responses to site connection command 
        /// </summary>
        /// <param name="sender">Command that timed out</param>
        /// <param name="e"></param>
        private void InitialConnection_CommandTimedOut(object sender, EventArgs e)
        {
            // A timed-out connection command is cleared and resent, so it repeats until a reply
            // arrives or ConnectionTimer gives up.
            SerialCommand sender0 = sender as SerialCommand;
            sender0.TimedOut = false;
            this.SendDFCommand(sender0);
        }
    }
}
