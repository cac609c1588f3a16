/*
 * Drives AOR5000-family receivers with text commands. Version, set from outside, picks the AR5001
 * memory layout and command classes; other versions fall back to the ReceiverAOR base. The same
 * class serves SR2200 through its subclass, which only changes rxType.
 */
using System;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverAOR5000.
	/// </summary>
	public class ReceiverAOR5000 : ReceiverAOR
	{
		private SerialRXAORVersionCommand.AORRXVersion version;
		public SerialRXAORVersionCommand.AORRXVersion Version
		{
			set
			{
				version = value;
			}
		}

		public ReceiverAOR5000(LocalSite owner)
			: base(owner)
		{
			rxType = RXTYPE.AOR5000;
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
				string strSquelch = String.Empty;
				// The value is inverted only for an AR5000 whose rxType is still AOR5000, so an
				// SR2200 subclass sends it directly: 40 gives "RQ215" here and "RQ040" otherwise.
				if (version == SerialRXAORVersionCommand.AORRXVersion.AR5000 && rxType == RXTYPE.AOR5000)
					strSquelch = (255 - value).ToString("000");
				else
					strSquelch = value.ToString("000");
				string serialString = "RQ" + strSquelch + "\r\n" + "RQ\r\n";
				squelchCommand = serialString.ToCharArray();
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
				// Volume is zero-padded to three digits, e.g. 7 gives "VL007\r\nVL\r\n".
				string serialString = "VL" + value.ToString("000") + "\r\n" + "VL\r\n";
				volumeCommand = serialString.ToCharArray();
			}
		}

		public override SerialPollCommand VolSetCommand
		{
			get
			{
				return new SerialAOR5000RXSetVolumeCommand(this.Address, this.volumeCommand);
			}
		}

		public override SerialPollCommand SquelchSetCommand
		{
			get
			{
				return new SerialAOR5000RXSetSquelchCommand(this.Address, this.squelchCommand);
			}
		}

		public override int Banks
		{
			get
			{
				// AR5001 has 40 banks of 50 channels (2000); other versions have 10 of 100 (1000).
				if (version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
					return 40;
				else
					return 10;
			}
		}
		public override int ChannelsPerBank
		{
			get
			{
				if (version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
					return 50;
				return 100;
			}
		}
		public override int DownloadTime
		{
			get
			{
				// Download and upload both report 60, unlike the other receiver types here, which
				// report 0.
				return 60;
			}
		}
		public override int UploadTime
		{
			get
			{
				return 60;
			}
		}

		public override SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel)
		{
			// Only AR5001 gets its own get, set and start-scan memory command classes; the
			// stop-scan and bank commands always come from the base.
			if (version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
				return new SerialRXGetMemoryAOR5001DCommand(Address, bank, channel);
			else
				return base.GetMemoryCommand(bank, channel);
		}

		public override SerialRXSetMemoryCommand SetMemoryCommand(uint bank, uint channel, string chanName, double frequency)
		{
			if (version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
				return new SerialRXAOR5001DSetMemoryCommand(Address, bank, channel, chanName, frequency);
			else
				return base.SetMemoryCommand(bank, channel, chanName, frequency);
		}
		public override SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank)
		{
			if (version == SerialRXAORVersionCommand.AORRXVersion.AR5001)
				return new SerialRXStartAOR5001DMemoryScanCommand(Address, bank);
			return base.GetStartMemoryScanCommand(bank);
		}
	}
}
