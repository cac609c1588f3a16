/*
 * Passes frequency, squelch and volume straight to the static PCR1500Control rather than building
 * serial commands. Monitoring starts when the receiver is built and stops in Dispose. Poll and
 * set-command getters return null, memory and scan factories throw, and bank and time counts are
 * 0.
 */
using System;
using Galtebex.Utilities;
using Galtebex.PCR1500;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverPCR1500.
	/// </summary>
	public class ReceiverPCR1500 : Receiver
	{
		public ReceiverPCR1500(LocalSite owner)
			: base(owner)
		{
			rxType = RXTYPE.PCR1500;
			// Each instance starts monitoring, and Dispose stops it, so construction and disposal
			// need to be paired.
			PCR1500Control.StartPCRMonitoring();
		}

		public override double Frequency
		{
			set
			{
				PCR1500Control.Frequency = value;
			}
			get
			{
				return PCR1500Control.Frequency;
			}
		}

		public override int SquelchSetting
		{
			set
			{
				PCR1500Control.SquelchSetting = value;
			}
			get
			{
				return PCR1500Control.SquelchSetting;
			}
		}

		public override int VolumeSetting
		{
			get
			{
				return PCR1500Control.VolumeSetting;
			}
			set
			{
				PCR1500Control.VolumeSetting = value;
			}
		}

		public int SMeterReading
		{
			get
			{
				// The raw reading is divided by 16 and capped at 9: raw 100 gives 6, and raw 200
				// gives 12, capped to 9.
				int sMeterReading = PCR1500Control.SMeterReading;
				sMeterReading /= 16;
				if (sMeterReading > 9)
					sMeterReading = 9;
				return sMeterReading;
			}
		}

		public override void Dispose()
		{
			PCR1500Control.StopPCRMonitoring();
			base.Dispose ();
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

		public override SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel)
		{
			// These memory and scan calls throw rather than return null, so callers must not reach
			// them for this type.
			throw new Exception("The method or operation is not implemented.");
		}

		public override SerialRXSetMemoryCommand SetMemoryCommand(uint bank, uint channel, string chanName, double frequency)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public override SerialRXSetMemoryBankCommand GetSetMemoryBankCommand(uint bank)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override SerialRXStopMemoryScanCommand GetStopMemoryScanCommand()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override SerialPollCommand VolSetCommand
		{
			get
			{
				return null;
			}
		}
		public override SerialPollCommand SquelchSetCommand
		{
			get
			{
				return null;
			}
		}
		public override SerialPollCommand FreqGetCommand
		{
			get
			{
				return null;
			}
		}
		public override SerialRXSetFrequencyCommand FreqSetCommand
		{
			get
			{
				return null;
			}
		}
	}
}
