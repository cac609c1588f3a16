/*
 * Drives receivers through an MPT controller, with rxType choosing the memory layout and being
 * passed to every command class. Setting Frequency, Squelch or Volume pre-encodes a binary payload
 * that the matching set-command getter wraps in a fresh command object. For AOR5000 receivers,
 * Aor5000Version must be assigned so that bank counts and memory commands use the AR5001 or the
 * other layout.
 */
using System;
using Galtebex;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverMPT.
	/// </summary>
	public class MPTReceiver : Receiver
	{
		private SerialRXAORVersionCommand.AORRXVersion aor5000Version;
		public SerialRXAORVersionCommand.AORRXVersion Aor5000Version
		{
			set
			{
				aor5000Version = value;
			}
		}

		/// <summary>
		/// This constructor assumes a PCR1500, for which Banks and ChannelsPerBank both return 0.
		/// </summary>
		public MPTReceiver(LocalSite owner)
			: base(owner)

		{
			rxType = RXTYPE.PCR1500;
		}

		public MPTReceiver(LocalSite owner, RXTYPE rxType)
			: base(owner)
		{
			this.rxType = rxType;
		}

		/// <summary>
		/// Memory sizes by type: ICOM 20 × 40 = 800 channels, AR5001 40 × 50 = 2000, other AOR5000
		/// and SR2200 10 × 100 = 1000.
		/// </summary>
		public override int Banks
		{
			get
			{
				switch(rxType)
				{
					case RXTYPE.ICOM:
						return 20;
					case RXTYPE.AOR5000:
						if (aor5000Version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
							return 40;
						else
							return 10;
					case RXTYPE.SR2200:
						return 10;
					default:
						return 0;
				}
			}
		}
		public override int ChannelsPerBank
		{
			get
			{
				switch(rxType)
				{
					case RXTYPE.ICOM:
						return 40;
					case RXTYPE.AOR5000:
						if (aor5000Version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
							return 50;
						else
							return 100;
					case RXTYPE.SR2200:
						return 100;
					default:
						return 0;
				}
			}
		}

		public override double Frequency
		{
			get
			{
				return base.Frequency;
			}
			set
			{
				base.Frequency = value;
				// Value times one million, rounded away from zero, packed low byte first: 145.5
				// gives 145500000 = 0x08AC2760, sent as 0x60, 0x27, 0xAC, 0x08.
				int intFreq = (int)(Math.Round(value * 1000000, MidpointRounding.AwayFromZero));
				freqCommand = new char[4];
				freqCommand[0] = (char)(intFreq & 0xff);
				freqCommand[1] = (char)((intFreq >> 8) & 0xff);
				freqCommand[2] = (char)((intFreq >> 16) & 0xff);
				freqCommand[3] = (char)((intFreq >> 24) & 0xff);
			}
		}
		public override SerialRXSetFrequencyCommand FreqSetCommand
		{
			get
			{ 
				// Uses the payload from the last Frequency assignment.
				SerialMPTSetFrequencyCommand cmd = new SerialMPTSetFrequencyCommand(freqCommand);
				return cmd;
			}
		}

		public override int SquelchSetting
		{
			get
			{
				return base.SquelchSetting;
			}
			set
			{
				base.SquelchSetting = value;
				squelchCommand = new char[1];
				// Only the low byte is kept, so 300 is sent as 44.
				squelchCommand[0] = (char)(value & 0xff);
			}
		}
		public override SerialPollCommand SquelchSetCommand
		{
			get
			{
				SerialMPTSetSquelchCommand cmd = new SerialMPTSetSquelchCommand(squelchCommand);
				return cmd;
			}
		}


		public override int VolumeSetting
		{
			get
			{
				return base.VolumeSetting;
			}
			set
			{
				base.VolumeSetting = value;
				volumeCommand = new char[1];
				// Only the low byte is kept, as for squelch.
				volumeCommand[0] = (char)(value & 0xff);
			}
		}

		public override SerialPollCommand VolSetCommand
		{
			get
			{
				SerialMPTSetVolumeCommand cmd = new SerialMPTSetVolumeCommand(volumeCommand);
				return cmd;
			}
		}
		public override int DownloadTime
		{
			get
			{
				return 0;
			}
		}

		public override SerialPollCommand FreqGetCommand
		{
			get
			{
				SerialRXMPTGetFrequencyCommand cmd = new SerialRXMPTGetFrequencyCommand(rxType);
				return cmd;
			}
		}

		public override SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel)
		{
			// Memory, scan and set-memory commands get both rxType and aor5000Version, so an unset
			// version affects their encoding.
			SerialRXGetMPTMemoryCommand cmd = new SerialRXGetMPTMemoryCommand(bank, channel, rxType, aor5000Version);
			return cmd;
		}

		public override SerialRXSetMemoryBankCommand GetSetMemoryBankCommand(uint bank)
		{
			SerialRXMPTSetMemoryBankCommand cmd = new SerialRXMPTSetMemoryBankCommand(bank, rxType);
			return cmd;
		}
		public override SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank)
		{
			SerialRXMPTStartMemoryScanCommand cmd = new SerialRXMPTStartMemoryScanCommand(bank, rxType, aor5000Version);
			return cmd;
		}

		public override SerialRXStopMemoryScanCommand GetStopMemoryScanCommand()
		{
			SerialRXMPTStopMemoryScanCommand cmd = new SerialRXMPTStopMemoryScanCommand(rxType);
			return cmd;
		}
		public override SerialRXSetMemoryCommand SetMemoryCommand(uint bank, uint channel, string chanName, double frequency)
		{
			SerialRXSetMPTMemoryCommand cmd = new SerialRXSetMPTMemoryCommand(bank, channel, chanName, frequency, 10, rxType, aor5000Version);
			return cmd;
		}
		public override int UploadTime
		{
			get
			{
				return 0;
			}
		}
	}
}
