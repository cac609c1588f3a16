/*
 * Builds outgoing frames and checks replies for receivers and the direction finder behind the 6002
 * controller. ICOM commands wrap a payload in a binary frame on port 0xf1, AOR commands send plain
 * text on a port given by the caller, and DF commands send "$digits\r" on port 0xf0. Each Decode
 * calls its base first and only extracts values once framing passes. Serial6002RXCommand.Decode
 * returns true without parsing, so the RX classes never reach the NMEA field split; only the DF
 * classes use it.
 */
using System;
using System.Text;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;
using System.Diagnostics;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// /// Each message to an RX controller has a certain number of command characters which
	/// are appended to a control header and sent out the serial port.  The controller sends
	/// a fixed number of characters back, the contents of which are examined by the code
	/// associated with the derived class to determine results of the command.
	/// </summary>
	public class Serial6002RXCommand : Serial6002Command
	{
		protected Serial6002RXCommand()
		{
			// Every RX command starts with the polled-RX response timeout.
			timeOut = (uint)OptionsDialog.PolledRXResponseTime;
		}
		public override bool Decode(byte[] buffer)
		{
			return true;
		}

		protected virtual void MakeTxCmd(char[] rxCmd)
		{}
	}


	/// <summary>
	/// This class is for a receiver that talks the ICOM protocal.
	/// </summary>
	public class Serial6002RXICOMCommand : Serial6002RXCommand
	{
		private uint rxAddr;

		public Serial6002RXICOMCommand(uint addr, char[] rxCmd):base()
		{
			fPort = 0xf1;
			// rxAddr is set before MakeTxCmd runs, because the virtual frame builder reads it from
			// within the constructor.
			rxAddr = addr;
			Name = "ICOM Command";
			MakeTxCmd(rxCmd);
		}

		protected override void MakeTxCmd(char[] rxCmd)
		{
			base.MakeTxCmd (rxCmd);
			// Frame is FE FE addr E0, the payload, then FD, so its length is payload + 5; address
			// 0x10 with payload 03 gives FE FE 10 E0 03 FD.
			txCmd = new byte[rxCmd.Length + 5];
			txCmd[0] = 0xfe;
			txCmd[1] = 0xfe;
			txCmd[2] = (byte)rxAddr;
			txCmd[3] = 0xe0;
			int i = 3;
			foreach(char c in rxCmd)
				txCmd[++i] = (byte)c;
			txCmd[++i] = 0xfd;
		}
		
		
		public override bool Decode(byte[] buffer)
		{
			if(base.Decode(buffer))
			{
				if(buffer[0] != 0xfe || buffer[1] != 0xfe)
					return false;
				// Replies carry E0 and the receiver address in swapped order relative to the sent
				// frame.
				if(buffer[2] != 0xe0 || buffer[3] != (byte)rxAddr)
					return false;
				if(buffer[buffer.Length - 1] != 0xfd)
					return false;
				return true;
			}
			else
				return false;
		}
	}

	public class Serial6002RXICOMPlainCommand : Serial6002RXICOMCommand
	{
		public Serial6002RXICOMPlainCommand(uint addr, char[] rxCmd)
			:base(addr, rxCmd)
		{}
		public override bool Decode(byte[] buffer)
		{
			try
			{
				if(base.Decode(buffer))
				{
					// The byte before the closing FD must be 0xFB; an empty or short buffer throws
					// and is caught as false.
					if(buffer[buffer.Length - 2] != 0xfb)
						return false;
					return true;
				}
			}
			catch(Exception e)
			{
				Debug.WriteLine(this.GetType().Name + ".Decode" + e.Message);
				return false;
			}
			return false;
		}
	}

	/// <summary>
	/// Summary description for Serial6002ReceiveGetFrequency.
	/// The receiver returns numbers as ascii coded BCD,  hence the conversion
	/// to ints coded as less significant digit first i.e 40.3 is 03 40. The values
	/// then need to be converted to strings and combined.
	/// </summary>
	public class Serial6002RXICOMGetFrequencyCommand : Serial6002RXICOMCommand
	{
		double frequency;
		public double Frequency
		{
			get
			{
				return frequency;
			}
		}

		public Serial6002RXICOMGetFrequencyCommand(uint addr)
			: base(addr, new char[]{'\x03'})
		{
			Name = "Get Frequency";
			timeOut = (uint)OptionsDialog.PolledRXResponseTime;
		}

		public override bool Decode(byte[] buffer)
		{
			try
			{
				if(base.Decode(buffer))
				{
					// Bytes 5 to 9 hold BCD pairs, least significant first: 00 50 12 45 01 gives
					// 145125000, scaled by 0.000001 to 145.125.
					frequency = BCDFunctions.bcd2Int(buffer[9]) * 100000000.0;
					frequency += BCDFunctions.bcd2Int(buffer[8]) * 1000000.0;
					frequency += BCDFunctions.bcd2Int(buffer[7]) * 10000.0;
					frequency += BCDFunctions.bcd2Int(buffer[6]) * 100.0;
					frequency += BCDFunctions.bcd2Int(buffer[5]);
					frequency *= .000001;
					
					frequency = Math.Round(frequency, 6);
					return true;
				}
			}
			catch(Exception e)
			{
				Debug.WriteLine(this.GetType().Name + ".Decode" + e.Message);
				return false;
			}
			return false;
		}
	}


	/// <summary>
	/// Summary description for Serial_6002Receive.
	/// </summary>
	public class Serial6002RXAORCommand : Serial6002RXCommand
	{
		protected string rcvdOkStr;
		protected string rcvdString;
		/// <summary>
		/// rcvdOkStr stays unset here; each subclass assigns it after this constructor and before
		/// Decode is used.
		/// </summary>
		public Serial6002RXAORCommand(char [] rxCmd, byte port)
		{
			fPort = port;
			MakeTxCmd (rxCmd);
		}

		protected override void MakeTxCmd(char [] rxCmd)
		{
			// The payload is copied byte for byte with no header, so each char must fit in one
			// byte.
			txCmd = new byte[rxCmd.Length];
			int i = -1;
			foreach (char c in rxCmd)
				txCmd[++i] = (byte)c;
		}


		public override bool Decode (byte[] buffer)
		{
			try
			{
				if (base.Decode (buffer))
				{
					StringBuilder rcvdStr = new StringBuilder();
					foreach(byte b in buffer)
					{
						rcvdStr.Append((char)b);
					}
					rcvdString = rcvdStr.ToString();
					// Success only means the reply text contains rcvdOkStr; a null rcvdOkStr makes
					// Contains throw, and the catch returns false.
					return rcvdString.Contains(rcvdOkStr);
				}
				else
					return false;
			}
			catch(Exception e)
			{
				Debug.WriteLine(this.GetType().Name + ".Decode" + e.Message);
				return false;
			}
		}
	}

	/// <summary>
	/// Summary description for Serial6002RXAORGetFrequencyCommand.
	/// </summary>
	public class Serial6002RXAORGetFrequencyCommand : Serial6002RXAORCommand
	{
		double frequency;
		public double Frequency
		{
			get
			{
				return frequency;
			}
		}

		public Serial6002RXAORGetFrequencyCommand(byte port)
			:base(new char[]{'R', 'X', '\r', '\n'}, port)
		{
			rcvdOkStr = "RF";
			Name = "Get Frequency";
		}

		/// <summary>
		/// Lets the set-frequency subclass send its own command text while reusing the "RF" parse.
		/// </summary>
		protected Serial6002RXAORGetFrequencyCommand(char[] rxCmd, byte port)
			:base(rxCmd, port)
		{}

		public override bool Decode(byte[] buffer)
		{
			try
			{
				if (base.Decode (buffer))
				{
					// Takes the ten characters after "RF", trims them, and appends one "0" if
					// fewer remain; "RF0145125000" gives 145125000 × 0.000001 = 145.125.
					int index = rcvdString.IndexOf("RF");
					string freqStr = rcvdString.Substring(index + 2, 10);
					freqStr = freqStr.Trim();	//sometimes some whitespace
					if(freqStr.Length < 10)
						freqStr += "0";
					try
					{
						frequency = Math.Round(System.Convert.ToDouble(freqStr) * .000001, 6);
						return true;
					}
					catch(Exception)
					{
						return false;
					}
				}
			}
			catch(Exception e)
			{
				Debug.WriteLine(this.GetType().Name + ".Decode" + e.Message);
				return false;
			}
			return false;
		}
	}

	/// <summary>
	/// Only will receive is the frequency value
	/// </summary>
	public class Serial6002RXAORSetFrequency : Serial6002RXAORGetFrequencyCommand
	{
		

		public Serial6002RXAORSetFrequency(char[] rxCmd, byte port): base(rxCmd, port)
		{
			Name = "Set Frequency";
			// The reply echoes the frequency, so Frequency holds the value the receiver reports
			// after the set.
			rcvdOkStr = "RF";
		}
		public override bool Decode(byte[] buffer)
		{
			return base.Decode (buffer);
		}
	}


	/// <summary>
	/// These squelch and volume classes differ only in the reply marker they look for: RQ and VL
	/// for the AOR5000, DA and SA for the AOR8600.
	/// </summary>
	public class Serial6002RXAOR5000SetSquelch : Serial6002RXAORCommand
	{
		public Serial6002RXAOR5000SetSquelch(char[] rxCmd, byte port)
			:base(rxCmd, port)
		{
			rcvdOkStr = "RQ";
			Name = "Set Squelch";	
		}
	}
	public class Serial6002RXAOR8600SetSquelch : Serial6002RXAORCommand
	{
		public Serial6002RXAOR8600SetSquelch(char[] rxCmd, byte port)
			:base(rxCmd, port)
		{
			rcvdOkStr = "DA";
			Name = "Set Squelch";	
		}
	}

	public class Serial6002RXAOR5000SetVolume : Serial6002RXAORCommand
	{
		public Serial6002RXAOR5000SetVolume(char[] rxCmd, byte port)
			:base(rxCmd, port)
		{
			rcvdOkStr = "VL";
			Name = "Set Volume";
		}
	}

	public class Serial6002RXAOR8600SetVolume : Serial6002RXAORCommand
	{
		public Serial6002RXAOR8600SetVolume(char[] rxCmd, byte port)
			:base(rxCmd, port)
		{
			rcvdOkStr = "SA";
			Name = "Set Volume";
		}
	}

	public class Serial6002RXAOR5000GetVersion : Serial6002RXAORCommand
	{
		private static string versionCmd = "VR\r\n";

		private SerialRXAORVersionCommand.AORRXVersion version;
		public SerialRXAORVersionCommand.AORRXVersion Version
		{
			get 
			{
				return version;
			}
		}
		public Serial6002RXAOR5000GetVersion(byte port)
			: base(versionCmd.ToCharArray(), port)
		{
			rcvdOkStr = "VER";
			Name = "Get Version";
		}
		public override bool Decode(byte[] buffer)
		{
			if(base.Decode (buffer))
			{
				string versionRcvd = Encoding.ASCII.GetString(buffer);
				// Any reply containing "5001" counts as AR5001; every other passing reply counts
				// as AR5000.
				if(versionRcvd.Contains("5001"))
					version = SerialRXAORVersionCommand.AORRXVersion.AR5001;
				else
					version = SerialRXAORVersionCommand.AORRXVersion.AR5000;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Summary description for SerialDFCommand.
	/// </summary>
	public class Serial6002DFCommand:Serial6002Command
	{
		/// <summary>
		/// This constructor sets only fPort 0xf1 and builds no txCmd or Name.
		/// </summary>
		public Serial6002DFCommand()
		{
			fPort = 0xf1;
		}
		public Serial6002DFCommand(uint cmd)
		{
			MakeTXCmd (cmd);
			fPort = 0xf0;
			Name = cmd.ToString();
		}
		protected virtual void MakeTXCmd(uint cmd)
		{
			string protoCmd = cmd.ToString();
			// The command number goes out in decimal between '$' and CR: 12 gives "$12\r", four
			// bytes.
			txCmd = new byte[protoCmd.Length + 2];
			txCmd[0] = (byte)'$';
			int i = 0;
			foreach (char c in protoCmd)
				txCmd[++i] = (byte)c;
			txCmd[++i] = CR;
		}
	}
	public class Serial6002CmdDFHardware : Serial6002DFCommand
	{
		private string revision;
		public string Revision
		{
			get { return revision; } 
		}

		public Serial6002CmdDFHardware()
			:base(DirectionFinder.ID_HARDWARE_CMD)
		{
			Name = "DFHW";
		}

		public override bool Decode(byte[] buffer)
		{
			// Two slots, for the name and the revision; a reply with more fields overflows the
			// array and Decode returns false.
			msgFields = new string[2];
			if(base.Decode (buffer))
			{
				revision = msgFields[1];
				return true;
			}
			return false;
		}
	}
	public class Serial6002CmdDFBearing : Serial6002DFCommand
	{
		private int bearing;
		public int Bearing
		{
			get { return bearing; }
		}

		private int sMeter;
		public int SMeter
		{
			get {return sMeter; }
		}

		/// <summary>
		/// Sends command 0, i.e. "$0\r".
		/// </summary>
		public Serial6002CmdDFBearing()
			:base(0)
		{
			Name = "DFBRG";
		}

		public override bool Decode(byte[] buffer)
		{
			msgFields = new string[4];
			if(base.Decode (buffer))
			{
				// The fourth field must start with '1'; fields "DFBRG", "270", "5", "1" give
				// Bearing 270 and SMeter 5, and non-numeric values return false.
				if(msgFields[3][0] == '1')
				{
					try 
					{
						bearing = Convert.ToInt32(msgFields[1]);
						sMeter = Convert.ToInt32(msgFields[2]);
						return true;
					}
					catch
					{
						return false;
					}
				}
			}
			return false;

		}
	}
	public class Serial6002CmdDFSoftware : Serial6002DFCommand
	{
		private string revision;
		public string Revision
		{
			get { return revision; }
		}
		public Serial6002CmdDFSoftware()
			: base(DirectionFinder.ID_SOFTWARE_CMD)
		{
			Name = "DFSW";
		}
		public override bool Decode(byte[] buffer)
		{
			// Sized for the name and the software revision, as in the hardware query.
			msgFields = new string[2];
			if(base.Decode(buffer))
			{
				revision = msgFields[1];
				return true;
			}
			return false;
		}
	}
}
