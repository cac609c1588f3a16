/*
 * TCP transport built on the socket that the Ethernet base creates. Initialization sets the
 * configured address, port and no-delay option on the socket and prepares a retry timer.
 * MakeSocketConnection can resolve a URL, then starts that timer and calls Connect; the timer
 * retries every IPConnectTime until OnConnect stops it, announces the connection and sends all
 * site data. Socket errors and lost dialup links disconnect the socket and start the base
 * droppedConnectionTimer, whose tick calls Connect again.
 */
namespace Galtebex.ControlPoint
{
   using System;
	using Galtebex.SerialLibrary;
   using Galtebex.ControlPointLibrary;
   using SocketTools;
   using Galtebex.Utilities;
   using System.Windows.Forms;

	public class SlaveDirectConnectTCP : SlaveDirectConnectEthernet
	{
      /// <summary>
      /// Connect-retry timer. It runs from the first attempt until OnConnect fires.
      /// </summary>
      private Timer connectionTimer;

      private EventHandler ConnectionFailedHandler;
      private EventHandler ConnectionDroppedHandler;

      public SlaveDirectConnectTCP(SiteList<LocalSite> siteList) :
         base(siteList)
      {
      }

      public SlaveDirectConnectTCP(LocalSite s) :
         base(s)
      {
      }

      protected override void InitializeSlaveDirectConnectEthernet()
      {
         // The base creates the socket first, so the settings below apply to that socket.
         base.InitializeSlaveDirectConnectEthernet();

         clientSocket.Socket.NoDelay = true;
         clientSocket.HostAddress = OptionsDialog.SlaveIPAddress;
         clientSocket.RemotePort = OptionsDialog.SlaveIPPort;
         clientSocket.Socket.Protocol =  SocketWrench.SocketProtocol.TCP;
         clientSocket.Socket.OnConnect += new EventHandler(clientSocket_OnConnect);
			clientSocket.Socket.OnDisconnect += new EventHandler(clientSocket_OnDisconnect);
			clientSocket.Socket.OnError += new SocketWrench.OnErrorEventHandler(clientSocket_OnError);

         connectionTimer = new Timer();
         connectionTimer.Tick += new EventHandler(connectionTimer_Tick);
         connectionTimer.Interval = OptionsDialog.IPConnectTime;
      }

      protected override void MakeAndInstallDialupEventHandlers()
      {
          base.MakeAndInstallDialupEventHandlers();

          // Checking one handler field keeps the NetworkMonitor handlers from being added again on
          // later calls.
          if (ConnectionDroppedHandler == null)
         {
             ConnectionFailedHandler = new EventHandler(DialupConnectionFailed);
             ConnectionDroppedHandler = new EventHandler(DialupConnectionDropped);
             NetworkMonitor.ConnectionFailed += ConnectionFailedHandler;
             NetworkMonitor.ConnectionLost += ConnectionDroppedHandler;
         }

      }
      
      void DialupConnectionFailed(object sender, EventArgs e)
      {
      }

      void DialupConnectionDropped(object sender, EventArgs e)
      {
         if (clientSocket.Socket.IsConnected)
            clientSocket.Socket.Disconnect();
         droppedConnectionTimer.Start();         // wait for the dialup to reconnect
      }


      protected override bool MakeSocketConnection()
      {
         if (OptionsDialog.SlaveURLEnabled)
         {
            string ipAddress = "";
            // The URL is resolved on every attempt, and the result replaces the configured
            // address.
            if(clientSocket.Socket.Resolve(OptionsDialog.SlaveURL, ref ipAddress))
            {
               clientSocket.HostAddress = ipAddress;
               // Started before Connect so the attempt is retried if no OnConnect arrives.
               connectionTimer.Start();
               return clientSocket.Socket.Connect();
            }
            else
            {
               MessageBox.Show("Unable to resolve SignalTrack URL " + OptionsDialog.SlaveURL);
               return false;
            }
         }
         else
         {
            connectionTimer.Start();
            return clientSocket.Socket.Connect();
         }
      }

      public override void Disconnect()
      {
			// The base sends the disconnect messages and waits first; the socket is closed only
			// after that, if it is still connected.
			base.Disconnect();
         if (clientSocket.Socket.IsConnected)
            clientSocket.Socket.Disconnect();
      }

      void connectionTimer_Tick(object sender, EventArgs e)
      {
         // Stopping and restarting around the attempt gives a full interval before the next retry.
         connectionTimer.Stop();
         clientSocket.Socket.Connect();
         connectionTimer.Start();
      }

      void clientSocket_OnDisconnect(object sender, EventArgs e)
      {
      }

      void clientSocket_OnConnect(object sender, EventArgs e)
      {
         // Stops retries, then announces the connection and sends all site data.
         connectionTimer.Stop();
         ConnectionMade();
         SendAllSiteData();
      }

		void clientSocket_OnError(object sender, SocketWrench.ErrorEventArgs e)
		{
            // just disconnect and try again later if there is a socket error
            clientSocket.Socket.Disconnect();
            droppedConnectionTimer.Start();              
		}

      public override void SendDataToControlPoint(byte[] buf)
      {
         // Data is dropped silently while the socket is not connected.
         if (clientSocket.Socket.IsConnected)
         {
            clientSocket.Write(buf);
         }
      }

	}
}
