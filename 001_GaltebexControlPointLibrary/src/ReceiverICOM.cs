/*
 * ICOM receiver model that turns each setting into a binary payload at the moment it is assigned.
 * Frequency becomes a lead value plus encoded bytes, while squelch and volume each become two
 * fixed lead values plus two BCD bytes. Command getters then wrap the current payload with
 * Address, and memory writes read a step setting from the options INI file. Order matters, because
 * volumeCommand and squelchCommand stay null until their setters run.
 */
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverICOM.
	/// </summary>
	public class ReceiverICOM : Receiver
	{
		public ReceiverICOM(LocalSite owner) : base(owner)
		{
			rxType = RXTYPE.ICOM;
		}

		public override double Frequency
		{
			get{return base.Frequency;}
			set 
			{
				base.Frequency = value;
				freqCommand = new char[6];
				double tempFreq;
				// Converts megahertz to hertz, so 145.5 becomes 145500000.0 before encoding.
				tempFreq = value*1000000.0;
				freqCommand[0] = (char)5;
				byte[] temp = BCDFunctions.freq2bcd(tempFreq, 5);
				int i = 0;
				// Encoded bytes fill positions 1 onward after the lead value; the six-element
				// array has room for five of them.
				foreach(byte x in temp)
				{
					freqCommand[++i] = (char)x;
				}

						
			}
		}
		public override int SquelchSetting
		{
			get {return base.SquelchSetting;}
			set 
			{
				base.SquelchSetting = value;
				squelchCommand = new char[4];
				squelchCommand[0] = (char)20;
				squelchCommand[1] = (char)3;
				// Splits the value into hundreds and the rest, each passed to BCDFunctions.bcd;
				// for example, 255 gives bcd(2) then bcd(55).
				squelchCommand[2] = (char)BCDFunctions.bcd((uint)value/100);
				squelchCommand[3] = (char)BCDFunctions.bcd((uint)value - ((uint)value/100*100));
			}
		}

		public override int VolumeSetting
		{
			get {return base.VolumeSetting;}
			set 
			{
				base.VolumeSetting = value;
				volumeCommand = new char[4];
				volumeCommand[0] = (char)20;
				volumeCommand[1] = (char)1;
				volumeCommand[2] = (char)BCDFunctions.bcd((uint)value/100);
				volumeCommand[3] = (char)BCDFunctions.bcd((uint)value - ((uint)value/100*100));
			}
		}


		public override SerialPollCommand VolSetCommand
		{
			get{return new SerialRXSetVolumeCommand(Address, volumeCommand);}
		}

		public override SerialPollCommand SquelchSetCommand
		{
			get{return new SerialRXSetSquelchCommand(Address, squelchCommand);}
		}

		public override SerialRXSetFrequencyCommand FreqSetCommand
		{
			get{return new SerialRXSetFrequencyCommand(Address, freqCommand);}
		}

		public override SerialPollCommand FreqGetCommand
		{
			get{return new SerialICOMRXGetFrequencyCommand(Address);}
		}


		/// <summary>
		/// 20 banks of 40 channels give 800 memory slots in total.
		/// </summary>
		public override int ChannelsPerBank
		{
			get {return 40;}
		}

		public override int Banks
		{
			get {return 20;}
		}

		public override int DownloadTime
		{
			get {return 45;}
		}

		public override int UploadTime
		{
			get {return 45;}
		}

		public override SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel)
		{
			return new SerialRXGetMemoryCommand(Address, bank, channel);
		}

		public override SerialRXSetMemoryCommand SetMemoryCommand (uint bank, uint channel, string chanName, double frequency)
		{
			int inc = 3;
			// INCREMENT (default 0) is an index into step values. Any index outside 0 to 7 keeps
			// the step of 3, and the mapping is not ascending: 5 maps to 13, while 6 and 7 map to
			// 11 and 12.
			switch (OptionsDialog.CurrentIniFile.GetIntVal("INCREMENT", 0))
			{
				case 0:
					inc = 3;
					break;
				case 1:
					inc = 5;
					break;
				case 2:
					inc = 7;
					break;
				case 3:
					inc = 8;
					break;
				case 4:
					inc = 10;
					break;
				case 5:
					inc = 13;
					break;
				case 6:
					inc = 11;
					break;
				case 7:
					inc = 12;
					break;
			}

			return new SerialRXSetMemoryCommand(Address, bank, channel, chanName, frequency, inc);
		}

		public override SerialRXSetMemoryBankCommand GetSetMemoryBankCommand(uint bank)
		{
			return new SerialRXSetMemoryBankCommand(Address, bank);
		}

		public override SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank)
		{
			return new SerialRXStartMemoryScanCommand(Address, bank);
		}
		public override SerialRXStopMemoryScanCommand GetStopMemoryScanCommand()
		{
			return new SerialRXStopMemoryScanCommand(Address);
		}

	}
}
