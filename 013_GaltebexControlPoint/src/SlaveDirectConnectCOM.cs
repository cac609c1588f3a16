/*
 * Serial-port transport that opens the configured port at 38400 baud, 8 data bits, no parity, one
 * stop bit and no handshaking. Received bytes go to ProcessSerialData, and outgoing messages are
 * written straight to the port. A successful Connect announces the connection and sends all site
 * data. Disconnect writes a disconnect message for each site, waits briefly, then closes and
 * disposes the port.
 */
namespace Galtebex.ControlPoint
{
	using System;
	using System.Windows.Forms;
   using System.IO.Ports;
   using System.Threading;
	using Galtebex.SerialLibrary;
   using Galtebex.ControlPointLibrary;
	using Galtebex.Utilities;

	class SlaveDirectConnectCOM : SlaveDirectConnect
	{
		protected DopComSerial COMPort;
		
      public SlaveDirectConnectCOM(SiteList<LocalSite> sites) :
			base(sites)
		{
		}

		public override bool Connect()
		{
			try
			{
				COMPort = new DopComSerial(OptionsDialog.SlaveCOMPort, 38400, Parity.None,
					8, StopBits.One);
				COMPort.ComPort.Handshake = Handshake.None;
				COMPort.DataReceived += new SerialDataReceivedEventHandler(COMPort_DataReceived);
				COMPort.ComPort.Open();
				ConnectionMade();
				SendAllSiteData();
			}
			catch (Exception)
			{
				MessageBox.Show("Unable to open port COM" + COMPort.PortName + "\nCheck to see if another application is using it", "Serial Port Error", MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}

			// Success is reported from the port's open state rather than from whether an exception
			// was caught.
			return COMPort.ComPort.IsOpen;
		}

      void COMPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
      {
         byte[] buf;
         try
         {
            // Pin-change events and empty notifications return without parsing.
            if (e.EventType != SerialData.Chars || COMPort.ComPort.BytesToRead <= 0)
               return;
            int bytesToRead = COMPort.ComPort.BytesToRead;
            buf = new byte[bytesToRead];
            // Read may return fewer bytes than requested, so the array is trimmed to the count
            // actually read.
            Array.Resize(ref buf, COMPort.Read(buf, 0, bytesToRead));
         }
         catch (InvalidOperationException)
         {
            // The port was closed or disposed while data was arriving.
            return;
         }
         catch (System.IO.IOException)
         {
            return;
         }
         // Parsing runs outside the try on the serial event thread.
         ProcessSerialData (buf);
      }

      public override void Disconnect()
		{
			RemoteDisconnectMessage r = new RemoteDisconnectMessage();
         byte[] t;

         foreach (LocalSite s in slaveSiteList)
         {
            t = r.BuildTransmitMessage(s);
				COMPort.Write(t, 0, t.Length);
			}

         // let the control point pick up the message before disconnecting
         System.Threading.Thread.Sleep(100);

			// Hook for subclasses, called before the port closes. It does nothing here.
			PrepareToDisconnect();
         COMPort.ComPort.Close();
			COMPort.Dispose();

         base.Disconnect();
		}

      public override void SendDataToControlPoint(byte[] buf)
      {
         // Writes are dropped while the port is closed.
         if (COMPort.ComPort.IsOpen)
         {
				COMPort.Write(buf, 0, buf.Length);
         }
      }

		public virtual void PrepareToDisconnect()
		{
		}
	}
}
