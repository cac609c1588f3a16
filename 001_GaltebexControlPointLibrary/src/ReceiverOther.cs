/*
 * A receiver with no serial control: every command getter and factory returns null, and bank,
 * channel and transfer-time counts are 0. Callers that fetch commands from it need to handle null.
 */
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverOther.
	/// </summary>
	public class ReceiverOther : Receiver
	{

		public ReceiverOther(LocalSite owner)
			: base(owner)
		{
			rxType = RXTYPE.OTHER;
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

		public override SerialPollCommand FreqGetCommand
		{
			get
			{
				// Returns null, where ReceiverPCR1500 throws for its memory commands.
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
		public override SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel)
		{
			return null;
		}
		public override SerialRXSetMemoryBankCommand GetSetMemoryBankCommand(uint bank)
		{
			return null;
		}
		public override SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank)
		{
			return null;
		}
		public override SerialRXStopMemoryScanCommand GetStopMemoryScanCommand()
		{
			return null;
		}
		public override SerialRXSetMemoryCommand SetMemoryCommand(uint bank, uint channel, string chanName, double frequency)
		{
			return null;
		}
		public override SerialPollCommand SquelchSetCommand
		{
			get
			{
				return null;
			}
		}

		public override int UploadTime
		{
			get
			{
				return 0;
			}
		}

		public override SerialPollCommand VolSetCommand
		{
			get
			{
				return null;
			}
		}
	}
}
