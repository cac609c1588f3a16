namespace Galtebex.ControlPoint
{
   using System;
   using System.IO.Ports;
   using System.Text;
   using System.Threading;
   using System.Windows.Forms;
   using Galtebex.ControlPointLibrary;
   using Galtebex.SerialLibrary;
   using Galtebex.Utilities;

   /// <summary>
   /// The slave link dialled over a phone modem on the slave COM port. The modem is set up with
   /// the slave setup string and dials the control station; once it reports CONNECT, the line
   /// carries the same serial link as SlaveDirectConnectCOM. The setup string's &amp;D0 keeps the
   /// call up when the dialling port is closed and reopened for the link.
   /// </summary>
   class SlaveDirectConnectModem : SlaveDirectConnectCOM
   {
      private const int dialTimeout = 60000;

      public SlaveDirectConnectModem(SiteList<LocalSite> sites) :
         base(sites)
      {
      }

      public override bool Connect()
      {
         if (!Dial())
         {
            MessageBox.Show("Unable to reach the control station at " + OptionsDialog.SlavePhoneNumber, "Modem Error",
               MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // An unopened port, so Stop ends the link as for a COM slave whose port did not open.
            COMPort = new DopComSerial(OptionsDialog.SlaveCOMPort, 38400, Parity.None, 8, StopBits.One);
            return false;
         }
         return base.Connect();
      }

      /// <summary>
      /// Returns true once the modem answers CONNECT; NO CARRIER, BUSY, NO DIALTONE, ERROR, a
      /// port that will not open or a minute of silence give false.
      /// </summary>
      private bool Dial()
      {
         try
         {
            using (SerialPort modem = new SerialPort(OptionsDialog.SlaveCOMPort, 38400, Parity.None, 8, StopBits.One))
            {
               modem.Handshake = Handshake.None;
               modem.NewLine = "\r";
               modem.ReadTimeout = dialTimeout;
               modem.Open();
               modem.Write(OptionsDialog.SlaveModeSetupString + "\r");
               Thread.Sleep(1000);
               modem.DiscardInBuffer();
               modem.Write("ATDT" + OptionsDialog.SlavePhoneNumber + "\r");
               while (true)
               {
                  string reply = modem.ReadLine();
                  if (reply.Contains("CONNECT"))
                     return true;
                  if (reply.Contains("NO ") || reply.Contains("BUSY") || reply.Contains("ERROR"))
                     return false;
               }
            }
         }
         catch (Exception)
         {
            return false;
         }
      }

      /// <summary>
      /// Hangs up before the port closes: the escape needs a second of silence on each side.
      /// </summary>
      public override void PrepareToDisconnect()
      {
         Thread.Sleep(1000);
         SendDataToControlPoint(Encoding.ASCII.GetBytes("+++"));
         Thread.Sleep(1000);
         SendDataToControlPoint(Encoding.ASCII.GetBytes("ATH\r"));
      }
   }
}
