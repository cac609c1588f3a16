/*
 * Shared base for AOR receivers. The Frequency override keeps a text command in step with the
 * tuned value, and the command factories pass Address plus that text, or the bank and channel, to
 * AOR-specific command classes. Volume, squelch and memory-size members are left to subclasses.
 */
using System;
using Galtebex.NumTextLibrary;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverAOR.
	/// </summary>
	public abstract class ReceiverAOR : Receiver
	{
		public ReceiverAOR(LocalSite owner) : base(owner)
		{
		}

		public override double Frequency
		{
			get{return base.Frequency;}
			set 
			{
				// Rounding to six places first keeps the stored frequency equal to its six-decimal
				// text; for example, 145.1234567 is stored and written as 145.123457.
				base.Frequency = Math.Round(value, 6);
				// For 100.0 this gives "RF0100.000000" followed by CR LF, "RX" and CR LF.
				string strCommand = "RF0" + freqString + "\r\nRX\r\n";
				freqCommand = strCommand.ToCharArray();
			}
		}

		public override SerialRXSetFrequencyCommand FreqSetCommand
		{
			get{return new SerialAORRXSetFrequencyCommand(Address, FrequencyCommand);}
		}

		public override SerialPollCommand FreqGetCommand
		{
			get{return new SerialAORRXGetFrequencyCommand(Address);}
		}

		public override SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel)
		{
			return new SerialRXGetMemoryAORCommand(Address, bank, channel);
		}

		public override SerialRXSetMemoryCommand SetMemoryCommand (uint bank, uint channel, string chanName, double frequency)
		{
			return new SerialRXAORSetMemoryCommand(Address, bank, channel, chanName, frequency);
		}
		public override SerialRXSetMemoryBankCommand GetSetMemoryBankCommand(uint bank)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public override SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank)
		{
			return new SerialRXStartAORMemoryScanCommand(Address, bank);
		}
		public override SerialRXStopMemoryScanCommand GetStopMemoryScanCommand()
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}
}
