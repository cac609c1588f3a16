using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// A LocalCOMSite whose port is a phone modem: Connect sets the modem up with
	/// ProgramOriginateStr and dials PhoneNumber; once it reports CONNECT the line carries the
	/// same DF traffic as a direct port. The setup string's &amp;D0 keeps the call up when the
	/// dialling port is closed and reopened for the link.
	/// </summary>
	public class LocalModemSite : LocalCOMSite
	{
		private const int dialTimeout = 60000;
		private string phoneNumber = "";
		private string programOriginateStr = "";

		public LocalModemSite(Form parent)
			: base(parent)
		{
		}

		public LocalModemSite(LocalSite cSite, Form parent)
			: base(cSite, parent)
		{
		}

		public string PhoneNumber
		{
			get { return phoneNumber; }
			set { phoneNumber = value; }
		}

		public string ProgramOriginateStr
		{
			get { return programOriginateStr; }
			set { programOriginateStr = value; }
		}

		public override bool Connect()
		{
			if (!COMPort.ComPort.IsOpen && !Dial())
			{
				MessageBox.Show("Unable to reach " + Name + " at " + phoneNumber, "Modem Error",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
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
			Status = SiteStatus.DIALING;
			try
			{
				using (SerialPort modem = new SerialPort(Port, 2400, Parity.None, 8, StopBits.One))
				{
					modem.Handshake = Handshake.None;
					modem.NewLine = "\r";
					modem.ReadTimeout = dialTimeout;
					modem.Open();
					modem.Write(programOriginateStr + "\r");
					Thread.Sleep(1000);
					modem.DiscardInBuffer();
					modem.Write("ATDT" + phoneNumber + "\r");
					while (true)
					{
						string reply = modem.ReadLine();
						if (reply.Contains("CONNECT"))
							return true;
						if (reply.Contains("NO ") || reply.Contains("BUSY") || reply.Contains("ERROR"))
							break;
					}
				}
			}
			catch (Exception)
			{
			}
			Status = SiteStatus.DISCONNECTED;
			return false;
		}

		/// <summary>
		/// Hangs up before the port closes: the escape needs a second of silence on each side.
		/// </summary>
		public override bool Disconnect(bool quitting)
		{
			if (COMPort.ComPort.IsOpen)
			{
				Thread.Sleep(1000);
				COMPort.ComPort.Write("+++");
				Thread.Sleep(1000);
				COMPort.ComPort.Write("ATH\r");
			}
			return base.Disconnect(quitting);
		}
	}
}
