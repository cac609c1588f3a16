namespace Galtebex.ControlPoint
{
   using System;
   using System.Windows.Forms;
   using Galtebex.ControlPointLibrary;
   using Galtebex.SerialLibrary;
   using Galtebex.Utilities;
   using Galtebex.GPSTime;
   using System.Threading;
   using SocketTools;

   /// <summary>
   /// Common base for the TCP and UDP slave links. It reads socket data into the frame parser and
   /// reconnects when a dial-up link drops.
   /// </summary>
   public class SlaveDirectConnectEthernet : SlaveDirectConnect
   {
      
      protected DopComSocket clientSocket;
      protected System.Windows.Forms.Timer droppedConnectionTimer;

      private EventHandler ConnectionSucceededHandler;

      // this constructor is used for the legacy slave display and connects a list of local sites to the control point
      public SlaveDirectConnectEthernet (SiteList<LocalSite> siteList) : 
         base(siteList)
      {
         // call the method to initialize the objects used
         InitializeSlaveDirectConnectEthernet();
      }

      // this constructor is used for the mobile sites and connects only one local site to the control point
      public SlaveDirectConnectEthernet(LocalSite s) :
         base(s)
      {
         InitializeSlaveDirectConnectEthernet();
      }


      /// <summary>
      /// Detaches the read handler before disposing the socket, so no read event fires on a
      /// disposed socket.
      /// </summary>
      public override void Dispose()
      {
			clientSocket.Socket.OnRead -= new EventHandler (clientSocket_OnRead);
			clientSocket.Socket.Dispose();
      }

      protected virtual void InitializeSlaveDirectConnectEthernet()
      {
         // create the socket object
         clientSocket = new DopComSocket();
         clientSocket.Socket.Blocking = false;
			clientSocket.Socket.OnRead +=new EventHandler(clientSocket_OnRead);

         // create the timer if we have lost the connection to the control point
         // but we are using IP over a dialup link
         droppedConnectionTimer = new System.Windows.Forms.Timer();
         // Once started, it retries Connect every 500 ms until a retry succeeds.
         droppedConnectionTimer.Interval = 500;
         droppedConnectionTimer.Tick += new EventHandler(droppedConnectionTimer_Tick);
      }

      void droppedConnectionTimer_Tick(object sender, EventArgs e)
      {
         if(Connect())
            droppedConnectionTimer.Stop();
      }

      void clientSocket_OnRead(object sender, System.EventArgs e)
      {
         // Reads at most 255 bytes per event; any remainder comes in later reads, and the parser
         // state carries over between them.
         byte[] buf = new byte[255];

         int len = clientSocket.Read(buf);

         // Negative read results are ignored for every error code.
         if (len < 0)
         {
            switch (clientSocket.Socket.LastError)
            {
               case SocketWrench.ErrorCode.WSAEINTR:      // Socket was closed
                  break;
               case SocketWrench.ErrorCode.WSAEWOULDBLOCK:      // operation would block
                  break;
               case SocketWrench.ErrorCode.WSAENOTCONN:   // socket is not connected
                  break;
            }
         }
         else if (len > 0)
         {
            // The buffer is trimmed so the parser never sees stale bytes.
            Array.Resize(ref buf, len);
            ProcessSerialData(buf);
         }
            
      }

      /// <summary>
      /// Connects only from the NotConnected or Closed state, otherwise it returns true. While a
      /// dial-up is still connecting, it returns false and waits for the ConnectionSucceeded event
      /// instead of polling.
      /// </summary>
      public override bool Connect()
      {
			bool ret = true;

			if (clientSocket.Socket.Status == SocketWrench.SocketStatus.NotConnected  ||
            clientSocket.Socket.Status == SocketWrench.SocketStatus.Closed )
			{
            NetworkMonitor.CONNECTION_STATUS status = NetworkMonitor.ConnectToInternet();
            if (status == NetworkMonitor.CONNECTION_STATUS.CONNECTED)  // a LAN or is already a dialup that is connected (in the case of DSL)
            {
               ret = MakeSocketConnection();
               if (ret && NetworkMonitor.IsDialupConnection)
                  MakeAndInstallDialupEventHandlers();
            }
            else if (status == NetworkMonitor.CONNECTION_STATUS.WAITING_FOR_CONNECTION)
            {
               MakeAndInstallDialupEventHandlers();
               droppedConnectionTimer.Stop();
               ret = false;
            }
            else
            {
               ret = false;
            }
			}

			return ret;
      }

      protected virtual void MakeAndInstallDialupEventHandlers()
      {
         // The null check keeps the handler from being added more than once across repeated
         // Connect calls.
         if (ConnectionSucceededHandler == null)
         {
            ConnectionSucceededHandler = new EventHandler(DialupConnectionSucceeded);
            NetworkMonitor.ConnectionSucceeded += ConnectionSucceededHandler;
         }
      }

      void DialupConnectionSucceeded(object sender, EventArgs e)
      {
         MakeSocketConnection();
      }

      /// <summary>
      /// Subclasses override this to open the link; the base version only reports success.
      /// </summary>
      protected virtual bool MakeSocketConnection()
      {
         return true;
      }

      /// <summary>
      /// A disconnect message is sent for each site before the connection is taken down.
      /// </summary>
      public override void Disconnect()
		{
			RemoteDisconnectMessage r = new RemoteDisconnectMessage();
         byte[] t;

         foreach (LocalSite s in slaveSiteList)
         {
				t = r.BuildTransmitMessage(s);
				SendDataToControlPoint(t);
			}

         // let the control point pick up the message before disconnecting
         System.Threading.Thread.Sleep(200);

         base.Disconnect();
		}
   }
}
