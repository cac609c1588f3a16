using System;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// One request/reply command: the bytes to send, the length and time its reply may take, how
	/// often it has gone out, and the events raised when the reply arrives, the wait times out or
	/// the reply cannot be read.
	/// </summary>
	public class SerialCommand
	{
		public delegate void CommandEventHandler(object sender, EventArgs e);

		public event CommandEventHandler CommandReceived;
		public event CommandEventHandler CommandTimedOut;
		public event CommandEventHandler CommandReceiveError;

		public byte[] txCmd;
		public int rcvLength;
		/// <summary>
		/// Milliseconds to wait for the reply.
		/// </summary>
		public uint timeOut;
		public string Name;
		public int nTimesSent;
		public bool rcvd;
		public bool rcvError;
		/// <summary>
		/// Only a flag: whoever sets it true also calls OnCommandTimedOut once, on the thread that
		/// owns the handlers, so the event is raised once on every path.
		/// </summary>
		public bool TimedOut;

		public SerialCommand()
		{
		}

		/// <summary>
		/// Returns true when buffer holds this command's reply.
		/// </summary>
		public virtual bool Decode(byte[] buffer)
		{
			return false;
		}

		public void OnCommandReceived()
		{
			if (CommandReceived != null)
				CommandReceived(this, new EventArgs());
		}

		public void OnCommandTimedOut()
		{
			if (CommandTimedOut != null)
				CommandTimedOut(this, new EventArgs());
		}

		public void OnCommandReceiveError()
		{
			if (CommandReceiveError != null)
				CommandReceiveError(this, new EventArgs());
		}
	}

	/// <summary>
	/// A command to a unit on the CI-V style bus: FE FE address E0, the command, FD. Replies come
	/// back as FE FE E0 address ... FD.
	/// </summary>
	public class SerialPollCommand : SerialCommand
	{
		public SerialPollCommand()
		{
		}

		/// <summary>
		/// A command number below 0x100 goes out as one byte, a larger one as two, high byte first.
		/// </summary>
		public SerialPollCommand(uint cmd, uint address)
		{
			Name = cmd.ToString();
			rcvLength = 6;
			timeOut = (uint)Utilities.OptionsDialog.PolledDFResponseTime;
			MakeTxCmd(cmd, address);
		}

		/// <summary>
		/// Writes the 4-byte header into txCmd[0..3]; txCmd must already be allocated.
		/// </summary>
		protected void MakeTxHeader(uint address)
		{
			txCmd[0] = 0xFE;
			txCmd[1] = 0xFE;
			txCmd[2] = (byte)address;
			txCmd[3] = 0xE0;
		}

		protected virtual void MakeTxCmd(uint cmdNum, uint address)
		{
			if (cmdNum < 0x100)
			{
				txCmd = new byte[6];
				MakeTxHeader(address);
				txCmd[4] = (byte)cmdNum;
			}
			else
			{
				txCmd = new byte[7];
				MakeTxHeader(address);
				txCmd[4] = (byte)(cmdNum >> 8);
				txCmd[5] = (byte)(cmdNum & 0xFF);
			}
			txCmd[txCmd.Length - 1] = 0xFD;
		}

		/// <summary>
		/// Accepts a reply frame from the address this command was sent to.
		/// </summary>
		public override bool Decode(byte[] buffer)
		{
			return (buffer.Length >= 5) &&
				(buffer[0] == 0xFE) &&
				(buffer[1] == 0xFE) &&
				(buffer[2] == 0xE0) &&
				(buffer[3] == txCmd[2]) &&
				(buffer[buffer.Length - 1] == 0xFD);
		}
	}
}
