/*
 * Controls an AOR8600 with text squelch and volume commands, and snaps set frequencies to 0.00005
 * steps. The part rounded off is kept in remainder, so the getter gives back the value the caller
 * set.
 */
using System;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverAOR8600.
	/// </summary>
	public class ReceiverAOR8600 : ReceiverAOR
	{
		public ReceiverAOR8600(LocalSite owner)
			: base(owner)
		{
			rxType = RXTYPE.AOR8600;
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
				// 45 gives "DB45\r\nDB\r\n": the set line followed by a bare DB line, with no zero
				// padding.
				string serialString = "DB" + value.ToString() + "\r\n" + "DB\r\n";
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
				string serialString = "VL" + value.ToString() + "\r\n" + "VL\r\n";
				volumeCommand = serialString.ToCharArray();
			}
		}

		public override double Frequency
		{
			get
			{
				return Math.Round(frequency + remainder, 6);
			}
			set
			{
				//eliminate additional decimal places
				double truncFreqVal = Math.Round(value, 4);
				// Example: 100.12347 rounds to 100.1235; test is -0.00003, below -0.000025, so the
				// step becomes 100.12345 and remainder 0.00002.
				double test = value - truncFreqVal;
				test = Math.Round(test, 6);
				if (test >= 0.000025)
					truncFreqVal += .00005;
				if (test < -.000025)
					truncFreqVal -= .00005;

				// Assigning the value already reported by the getter changes nothing.
				if (Frequency != value)
				{
					remainder = value - truncFreqVal;
					base.Frequency = truncFreqVal;			//set the new frequency to stepped value to 5/100 kHz
				}
			}
		}

		public override SerialPollCommand VolSetCommand
		{
			get
			{
				return new SerialAOR8600RXSetVolumeCommand(Address, volumeCommand);
			}
		}

		public override SerialPollCommand SquelchSetCommand
		{
			get
			{
				return new SerialAOR8600RXSetSquelchCommand(Address, squelchCommand);
			}
		}

		public override int Banks
		{
			get
			{
				return 0;
			}
		}
		public override int ChannelsPerBank
		{
			get
			{
				return 0;
			}
		}
		public override int DownloadTime
		{
			get
			{
				return 0;
			}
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
