/*
 * UDP transport that binds the socket on all local addresses at the configured port. Each message
 * is sent as a datagram to the host address on that same port. With no handshake,
 * MakeSocketConnection only resolves the optional URL and reports the connection as made. Sends
 * are skipped unless NetworkMonitor reports CONNECTED.
 */
namespace Galtebex.ControlPoint
{
	using System.Windows.Forms;
	using Galtebex.SerialLibrary;
	using Galtebex.ControlPointLibrary;
   using SocketTools;
   using Galtebex.Utilities;

	public class SlaveDirectConnectUDP : SlaveDirectConnectEthernet
	{
      public SlaveDirectConnectUDP(SiteList<LocalSite> sites) :
         base(sites)
      {
      }

		public SlaveDirectConnectUDP(LocalSite s) :
			base (s)
		{
		}

      protected override void InitializeSlaveDirectConnectEthernet()
      {
         base.InitializeSlaveDirectConnectEthernet ();

         clientSocket.Socket.Protocol = SocketWrench.SocketProtocol.UDP;

			clientSocket.Socket.Bind("0.0.0.0", OptionsDialog.SlaveIPPort);

			clientSocket.Socket.OnError += new SocketWrench.OnErrorEventHandler(Socket_OnError);
         clientSocket.HostAddress = OptionsDialog.SlaveIPAddress;
      }

		private void Socket_OnError(object sender, SocketWrench.ErrorEventArgs e)
		{
			// Errors are only shown to the user; no retry is started here.
			MessageBox.Show(e.Description, "UDP Socket Error");
		}
      
      public override void SendDataToControlPoint(byte[] buf)
      {
         if (NetworkMonitor.ConnectionStatus == NetworkMonitor.CONNECTION_STATUS.CONNECTED)
         {
             clientSocket.Socket.WriteTo(buf, clientSocket.HostAddress, OptionsDialog.SlaveIPPort);
         }
      }


      protected override bool MakeSocketConnection()
      {
         if (OptionsDialog.SlaveURLEnabled)
         {
            string ipAddress = "";
            if (clientSocket.Socket.Resolve(OptionsDialog.SlaveURL, ref ipAddress))
            {
               clientSocket.HostAddress = ipAddress;
               // Declared connected as soon as an address is known. Unlike TCP, no site data is
               // sent at this point.
               ConnectionMade();
               return true;
            }
            else
            {
               MessageBox.Show("Unable to resolve SignalTrack URL " + OptionsDialog.SlaveURL);
               return false;
            }
         }
         else
         {
            ConnectionMade();
            return true;
         }
			}
   }

}
