using System;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// A DF unit command that the unit acknowledges with FE FE E0 address FB FD; Name is the
	/// command number unless the sender gives it one.
	/// </summary>
	public class SerialPlainJaneCommand : SerialPollCommand
	{
		public SerialPlainJaneCommand(uint cmd, uint address)
			: base(cmd, address)
		{
		}

		public override bool Decode(byte[] buffer)
		{
			return base.Decode(buffer) && (buffer.Length == 6) && (buffer[4] == 0xFB);
		}
	}

	/// <summary>
	/// Sent ahead of every DF command: the bare header FE FE address E0 FD calls the DF at that
	/// address, which acknowledges it. LocalUDPSite also sends it to find out that a DF is there.
	/// </summary>
	public class SerialCalCommand : SerialPlainJaneCommand
	{
		public SerialCalCommand(uint address)
			: base(0, address)
		{
			Name = "Cal";
			txCmd = new byte[5];
			MakeTxHeader(address);
			txCmd[4] = 0xFD;
		}
	}

	public class SerialAutoOutputOn : SerialPlainJaneCommand
	{
		public SerialAutoOutputOn(uint address)
			: base((uint)DirectionFinder.DFCommands.ENABLE, address)
		{
			Name = "Auto Output On";
		}
	}

	public class SerialAutoOutputOff : SerialPlainJaneCommand
	{
		public SerialAutoOutputOff(uint address)
			: base((uint)DirectionFinder.DFCommands.DISABLE, address)
		{
			Name = "Auto Output Off";
		}
	}

	/// <summary>
	/// Tells the DF that an ICOM receiver is attached.
	/// </summary>
	public class SerialICOM8500Command : SerialPlainJaneCommand
	{
		public SerialICOM8500Command(uint address)
			: base((uint)Receiver.RXTYPE.ICOM, address)
		{
			Name = "Set Receiver Type";
		}
	}

	public class SerialAOR5000Command : SerialPlainJaneCommand
	{
		public SerialAOR5000Command(uint address)
			: base((uint)Receiver.RXTYPE.AOR5000, address)
		{
			Name = "Set Receiver Type";
		}
	}

	public class SerialAOR8600Command : SerialPlainJaneCommand
	{
		public SerialAOR8600Command(uint address)
			: base((uint)Receiver.RXTYPE.AOR8600, address)
		{
			Name = "Set Receiver Type";
		}
	}

	/// <summary>
	/// Asks for the DF parameters. Reply: FE FE E0 address 03 AF mode selfTest FD, where mode is
	/// the DirectionFinder.Mode value and selfTest is 1 while the self test runs.
	/// </summary>
	public class SerialDFParametersCommand : SerialPollCommand
	{
		public bool selfTest;
		public DirectionFinder.Mode mode;

		public SerialDFParametersCommand(uint address)
			: base((uint)DirectionFinder.DFCommands.REQPARAM, address)
		{
			Name = "DF Parameters";
			rcvLength = 9;
		}

		public override bool Decode(byte[] buffer)
		{
			if (base.Decode(buffer) && (buffer.Length == rcvLength) &&
				(buffer[4] == txCmd[4]) && (buffer[5] == txCmd[5]))
			{
				mode = (DirectionFinder.Mode)buffer[6];
				selfTest = buffer[7] != 0;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Asks for the DF front panel. Reply: FE FE E0 address 03 E5 averages sweepRate flags FD;
	/// averages and sweepRate are the enum values, flags bit 0 clear means dimmed and bit 1 set
	/// means the attenuator is on.
	/// </summary>
	public class SerialDFPanelCommand : SerialPollCommand
	{
		public bool attenuator;
		public bool dimmed;
		public DirectionFinder.Averages averages;
		public DirectionFinder.SweepRate sweepRate;

		public SerialDFPanelCommand(uint address)
			: base((uint)DirectionFinder.DFCommands.AZRANGE, address)
		{
			Name = "DF Panel";
			rcvLength = 10;
		}

		public override bool Decode(byte[] buffer)
		{
			if (base.Decode(buffer) && (buffer.Length == rcvLength) &&
				(buffer[4] == txCmd[4]) && (buffer[5] == txCmd[5]))
			{
				averages = (DirectionFinder.Averages)buffer[6];
				sweepRate = (DirectionFinder.SweepRate)buffer[7];
				dimmed = (buffer[8] & 1) == 0;
				attenuator = (buffer[8] & 2) != 0;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Polls the DF for a bearing. The reply, which the DF also sends on its own while its auto
	/// output is on, is FE FE E0 address SINGLEDFREQP bearing(2 BCD bytes, 0..359) sMeter(0..9)
	/// valid FD; valid is 1 when the bearing is good.
	/// </summary>
	public class SerialPollingCommand : SerialPollCommand
	{
		public bool valid;
		public int bearing;
		public uint sMeter;

		public SerialPollingCommand(uint address)
			: base((uint)DirectionFinder.DFCommands.SINGLEDFREQP, address)
		{
			Name = "Poll";
			rcvLength = 10;
		}

		public override bool Decode(byte[] buffer)
		{
			if (base.Decode(buffer) && (buffer.Length == rcvLength) && (buffer[4] == txCmd[4]))
			{
				bearing = (int)BCDFunctions.bcd2double(buffer, 5, 2, false);
				sMeter = buffer[7];
				valid = buffer[8] == 1;
				return true;
			}
			return false;
		}
	}
}
