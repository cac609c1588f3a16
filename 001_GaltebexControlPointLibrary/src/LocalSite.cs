/*
 * Ties one site's direction finder and radio receiver to the site's status and display. Setting
 * changes become serial command objects: DF commands pass through SendDFCommand, which puts a
 * SerialCalCommand ahead of each one, and receiver commands pass through SendRXCommand, which
 * queues ICOM commands on a 500 interval. Both paths end in the virtual SendCommand, which in this
 * class only counts the send and clears the timed-out flag. Replies update df.dfSettings or rx and
 * raise events. A command sent twice without reply prompts the user, and answering no marks the
 * site DOWN. Four WinForms timers handle frequency polling, label staleness, local blanking and
 * the down alarm.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using Galtebex.ZenmeLia;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	public class LocalSite : StatusedSite
	{
		/// <summary>
		/// Its dfAddress goes into every DF command, and its dfSettings is written by each setter
		/// right after the command is handed off, without waiting for a reply.
		/// </summary>
		public DirectionFinder df;
		/// <summary>
		/// SetReceiver must assign this before Frequency, RXSquelch, RXVolume, SetDFToDefault or
		/// any receiver command is used; the default constructor creates one only in playback mode.
		/// </summary>
		public Receiver rx;
		/// <summary>
		/// One-shot 5000 interval timer: it is restarted after each bearing update and each
		/// frequency reply, and its tick polls the receiver frequency, so polling lapses if a poll
		/// goes unanswered.
		/// </summary>
		protected TimerDisableable checkOperationTimer;
        protected Timer statusLabelTimer;

		/// <summary>
		/// Copied into every DF command's timeOut; rxCmdTimeOut is applied only to frequency-get
		/// polls.
		/// </summary>
		public uint dfCmdTimeOut;
		public uint rxCmdTimeOut;
		/// <summary>
		/// BlankLocalSite does nothing unless this is true.
		/// </summary>
		public bool local;
		public int CalConstant;

		private Timer localBlankingTimer;
		/// <summary>
		/// Address used when rx is null; SetReceiver copies it into ICOM and AOR receivers, and the
		/// ReceiverAddress setter keeps it in step with rx.
		/// </summary>
		private uint receiverAddress = 0x4a;
		private uint slaveId;
		/// <summary>
		/// Interval is set by the Status setter; the first tick comes after PlaySoundTimeout
		/// seconds and later ticks after PlaySoundInterval seconds.
		/// </summary>
		private Timer downTimer;

        protected string hwRevision;
        protected string swRevision;

		/// <summary>
		/// When true, frequency replies are adopted and announced, and bearing updates poll the
		/// frequency instead of retuning to the network frequency.
		/// </summary>
		private bool isControlSite;

        /// <summary>
        /// Used only for ICOM receivers, so that their commands are spaced out instead of being
        /// sent back to back.
        /// </summary>
        private QueuedTimer<SerialCommand> receiverCommandQueue;

		#region Event/Handler declarations

		/// <summary>
		/// The two update events fire only after dfSettings has been refreshed from a reply, so
		/// handlers can read the new values.
		/// </summary>
		public event EventHandler DFPanelUpdateReceived;
		public event EventHandler DFParameterUpdateReceived;
		public event EventHandler DFPlainJaneCommandReceived;
		public event EventHandler DFCommandTimedOut;
		public event EventHandler RXSetFrequencyCommandTimedOut;
		public event EventHandler ControlSiteFrequencyReceived;
		public event EventHandler SiteDisplayPropertiesChanged;
        public event EventHandler ReceiverChanged;

		#endregion

		#region Constructors and Initializers

		/// <summary>
		/// Timers are built first because later steps and the Status setter use them. Outside
		/// playback, rx stays null until SetReceiver runs. The SWP1200 sweep rate is only recorded
		/// here; no command is sent.
		/// </summary>
		public LocalSite()
        {
            this.MakeCheckOperationTimer();
            this.MakeStatusLabelTimer();

			if (Playback.InPlaybackMode)
			{
				this.rx = new ReceiverOther(this);
				this.rx.Frequency = OptionsDialog.NetworkFrequency;
			}
			this.df = new DirectionFinder();
			this.df.dfSettings.sweepRate = DirectionFinder.SweepRate.SWP1200;
			this.fIsMovable = true;
			this.enabled = true;
            this.dfCmdTimeOut = (uint)OptionsDialog.PolledDFResponseTime;
            this.rxCmdTimeOut = (uint)OptionsDialog.PolledRXResponseTime;

			this.MakeLocalBlankingTimer();

			this.MakeDownTimer();

            this.receiverCommandQueue = new QueuedTimer<SerialCommand>();
            this.receiverCommandQueue.Interval = 500;
            this.receiverCommandQueue.ElementDequeued += new QueuedTimer<SerialCommand>.QueuedTimerEventHandler(receiverCommandQueue_ElementDequeued);
		}

		/// <summary>
		/// The new site shares the source's rx and df objects rather than copies. It copies the
		/// subscribers of three events and gets its own timers and command queue.
		/// </summary>
		public LocalSite(LocalSite cSite)
			: base(cSite)
		{
			this.MakeCheckOperationTimer();
			this.MakeStatusLabelTimer();
			this.dfCmdTimeOut = (uint)OptionsDialog.PolledDFResponseTime;
			this.rxCmdTimeOut = (uint)OptionsDialog.PolledRXResponseTime;

			this.MakeLocalBlankingTimer();

			this.MakeDownTimer();

			this.rx = cSite.rx;
			this.df = cSite.df;

			if (cSite.RXSetFrequencyCommandTimedOut != null) this.RXSetFrequencyCommandTimedOut += cSite.RXSetFrequencyCommandTimedOut;
			if (cSite.ControlSiteFrequencyReceived != null) this.ControlSiteFrequencyReceived += cSite.ControlSiteFrequencyReceived;
			this.enabled = cSite.enabled;

			if (cSite.SiteDisplayPropertiesChanged != null) this.SiteDisplayPropertiesChanged += cSite.SiteDisplayPropertiesChanged;
			this.stdDev = cSite.stdDev;

			this.receiverCommandQueue = new QueuedTimer<SerialCommand>();
			this.receiverCommandQueue.Interval = 500;
			this.receiverCommandQueue.ElementDequeued += new QueuedTimer<SerialCommand>.QueuedTimerEventHandler(receiverCommandQueue_ElementDequeued);
		}
		/// <summary>
		/// This constructor leaves rx null.
		/// </summary>
		public LocalSite(uint dfAdr, uint rxAdr)
		{
			this.MakeCheckOperationTimer();
            this.MakeStatusLabelTimer();

			this.df = new DirectionFinder();
			this.df.dfAddress = dfAdr;
			this.df.dfSettings.sweepRate = DirectionFinder.SweepRate.SWP1200;

			this.MakeLocalBlankingTimer();
			this.stdDev = 2.0;

			this.MakeDownTimer();

			this.receiverCommandQueue = new QueuedTimer<SerialCommand>();
			this.receiverCommandQueue.Interval = 500;
			this.receiverCommandQueue.ElementDequeued += new QueuedTimer<SerialCommand>.QueuedTimerEventHandler(receiverCommandQueue_ElementDequeued);
		}

		/// <summary>
		/// The receiver is disposed before the base class cleans up.
		/// </summary>
		public override void Dispose()
		{
			if (this.rx != null)
			{
				this.rx.Dispose();
			}
			base.Dispose();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Enabling sets base.Enabled first so that Connect runs on an enabled site. Data
		/// collection starts only if Connect reports success, after a 50 ms pause. Disabling ends
		/// collection before Disconnect(false). In this class Connect always returns true.
		/// </summary>
		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				if (value == true)
				{
					base.Enabled = value;
					if (this.Connect())
					{
						System.Threading.Thread.Sleep(50);

						if (OptionsDialog.DataCollectionRunning)
						{
							this.StartBearingDataCollection();
						}
					}
				}
				else
				{
					base.Enabled = value;

					if (OptionsDialog.DataCollectionRunning)
					{
						this.EndBearingDataCollection();
					}
					this.Disconnect(false);
				}
			}

		}

		public bool IsControlSite
		{
			get { return this.isControlSite; }
			set { this.isControlSite = value; }
		}

		/// <summary>
		/// Listeners are notified after the colour has changed.
		/// </summary>
		public override Color color
		{
			get { return base.color; }
			set
			{
				base.color = value;
				if (this.SiteDisplayPropertiesChanged != null)
				{
					this.SiteDisplayPropertiesChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// The event fires both before and after the change, so listeners see the old size and then
		/// the new one.
		/// </summary>
		public override Size size
		{
			get { return base.size; }
			set
			{
				if (this.SiteDisplayPropertiesChanged != null)
				{
					this.SiteDisplayPropertiesChanged(this, new EventArgs());
				}
				base.size = value;
				if (this.SiteDisplayPropertiesChanged != null)
				{
					this.SiteDisplayPropertiesChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// In playback the value is only stored. Otherwise it goes through SetRXFrequency, which
		/// ignores values of 50 or less, so the getter keeps the old frequency in that case.
		/// </summary>
		public override double Frequency
		{
			get { return this.rx.Frequency; }
			set
			{
				if (Playback.InPlaybackMode)
				{
					this.rx.Frequency = value;
				}
				else
				{
					this.SetRXFrequency(value);
				}
			}
		}

		/// <summary>
		/// Nothing happens unless the value actually changes. On CONNECTED, an unconfirmed
		/// receiver's type is sent to the DF again so that rxTypeCmd_CommandReceived can confirm
		/// it. DOWN during collection with sound enabled arms the alarm; for example, a
		/// PlaySoundTimeout of 30 gives a 30000 interval. Any other change stops the alarm.
		/// </summary>
		public override SiteStatus Status
		{
			get
			{
				return base.Status;
			}
			set
			{
				if (value != base.Status)
				{
					base.Status = value;
					if (value == SiteStatus.CONNECTED)
					{
						if (this.rx != null && !this.rx.confirmed)
						{
							SendDFCommand((uint)this.rx.RxType);
						}
					}
					if (value == SiteStatus.DOWN && OptionsDialog.DataCollectionRunning && OptionsDialog.PlaySoundEnabled)
					{
						this.downTimer.Interval = OptionsDialog.PlaySoundTimeout * 1000;
						this.downTimer.Start();
						this.statusLabel.Text = "DOWN";
						this.statusLabel.Invalidate();
					}
					else
					{
						// Site's constructor sets the status before this class has made downTimer.
						if (this.downTimer != null)
						{
							this.downTimer.Stop();
						}
					}
				}
			}
		}
		public uint SlaveId
		{
			get { return this.slaveId; }
			set { this.slaveId = value; }
		}

		#region Event sender methods
		protected void OnDFPanelUpdateReceived()
		{
			if (this.DFPanelUpdateReceived != null)
			{
				this.DFPanelUpdateReceived(this, new EventArgs());
			}
		}
		protected void OnDFParameterUpdateReceived()
		{
			if (this.DFParameterUpdateReceived != null)
			{
				this.DFParameterUpdateReceived(this, new EventArgs());
			}
		}
		protected void OnDFPlainJaneCommandReceived()
		{
			if (this.DFPlainJaneCommandReceived != null)
			{
				this.DFPlainJaneCommandReceived(this, new EventArgs());
			}
		}
		protected void OnDFCommandTimedOut()
		{
			if (this.DFCommandTimedOut != null)
			{
				this.DFCommandTimedOut(this, new EventArgs());
			}
		}
		#endregion

		/// <summary>
		/// The getter prefers the live receiver's address. The setter always stores the fallback
		/// too, so a receiver created later by SetReceiver picks it up.
		/// </summary>
		public uint ReceiverAddress
		{
			get
			{
				if (this.rx == null)
				{
					return this.receiverAddress;
				}
				else
				{
					return this.rx.Address;
				}
			}
			set
			{
				this.receiverAddress = value;
				if (this.rx != null)
				{
					this.rx.Address = value;
				}
			}
		}
		#endregion

		private void MakeDownTimer()
		{
			this.downTimer = new Timer();
			this.downTimer.Enabled = false;
			this.downTimer.Tick += new EventHandler(downTimer_Tick);
		}
		/// <summary>
		/// The interval is read from the options once, when the timer is built, so later option
		/// changes don't reach an existing site.
		/// </summary>
		private void MakeLocalBlankingTimer()
		{
			this.localBlankingTimer = new Timer();
			this.localBlankingTimer.Interval = OptionsDialog.LocalBlankingTimerInterval;
			this.localBlankingTimer.Tick += new EventHandler(localBlankingTimer_Tick);
		}
        private void MakeStatusLabelTimer()
        {
            this.statusLabelTimer = new Timer();
            this.statusLabelTimer.Interval = 1000;
            this.statusLabelTimer.Enabled = false;
            this.statusLabelTimer.Tick += new EventHandler(statusLabelTimer_Tick);
        }

		/// <summary>
		/// Created disabled; StartBearingDataCollection starts it.
		/// </summary>
		private void MakeCheckOperationTimer()
		{
			this.checkOperationTimer = new TimerDisableable();
			this.checkOperationTimer.Interval = 5000;
			this.checkOperationTimer.Enabled = false;
			this.checkOperationTimer.Tick += new EventHandler(checkOperationTimer_Tick);
		}

		#region Event/Time Handlers

		/// <summary>
		/// The interval doubles as a first-tick flag. A tick whose interval still equals the
		/// timeout switches to the repeat interval and shows the modal down box, and OK disables
		/// the site and stops the timer. The sound plays on every tick, the first included. With a
		/// timeout of 30 and an interval of 10, the box appears at 30 s and the sound repeats every
		/// 10 s until OK.
		/// </summary>
		private void downTimer_Tick(object sender, EventArgs e)
		{
			if (this.downTimer.Interval == OptionsDialog.PlaySoundTimeout * 1000)
			{
				this.downTimer.Interval = OptionsDialog.PlaySoundInterval * 1000;
				SiteDownMessageBox smb = new SiteDownMessageBox("Site " + this.Name + " has been down for over " + OptionsDialog.PlaySoundTimeout.ToString() + " seconds.");
				if (smb.ShowDialog() == DialogResult.OK)
				{
					this.Enabled = false;
					this.downTimer.Stop();
				}
			}

			SoundPlayer downSound = new SoundPlayer(OptionsDialog.PlaySoundFileName);
			downSound.Play();

			downSound.Dispose();

		}

		/// <summary>
		/// One-shot restore after BlankLocalSite. Because blanking records SWP0 as the current
		/// rate, the restore normally sends SWP1200 unless a new rate was set during the blank.
		/// </summary>
		private void localBlankingTimer_Tick(object sender, EventArgs e)
		{
			this.localBlankingTimer.Stop();
			if (this.df.dfSettings.sweepRate == DirectionFinder.SweepRate.SWP0)
			{
				this.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP1200);
			}
			else
			{
				this.SetDirectionFinderSweepRate(this.df.dfSettings.sweepRate);
			}
		}

		#endregion

		#region Direction Finder Setting Commands

		/// <summary>
		/// The command number is AVERAGE1 plus the enum value, so the Averages values must line up
		/// with consecutive DF command codes; SWPRATE0 is used the same way in
		/// SetDirectionFinderSweepRate.
		/// </summary>
		public virtual void SetDirectionFinderAverages(DirectionFinder.Averages avg)
		{
			this.SendDFCommand((uint)DirectionFinder.DFCommands.AVERAGE1 + (uint)avg);
			this.df.dfSettings.averages = avg;
		}

		public virtual void SetDirectionFinderSweepRate(DirectionFinder.SweepRate swpRate)
		{
			this.SendDFCommand((uint)DirectionFinder.DFCommands.SWPRATE0 + (uint)swpRate);
			this.df.dfSettings.sweepRate = swpRate;
		}

		/// <summary>
		/// A mode other than CONT, PULSE or SYNC sends no command but is still recorded in
		/// dfSettings.
		/// </summary>
		public virtual void SetDirectionFinderMode(DirectionFinder.Mode dfMode)
		{
			if (dfMode == DirectionFinder.Mode.CONT)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.NORMAL);
			}
			else if (dfMode == DirectionFinder.Mode.PULSE)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.PULSE);
			}
			else if (dfMode == DirectionFinder.Mode.SYNC)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.SYNC);
			}
			this.df.dfSettings.mode = dfMode;
		}

		public virtual void SetDFSelfTest(bool selfTest)
		{
			if (selfTest)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.TESTON);
			}
			else
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.TESTOFF);
			}
			this.df.dfSettings.selfTest = selfTest;
		}

		public virtual void SetDFDimmed(bool dim)
		{
			if (dim)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.DIMON);
			}
			else
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.DIMOFF);
			}
			this.df.dfSettings.dimDisplay = dim;
		}

		public virtual void SetDFAttenuator(bool atten)
		{
			if (atten)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.ATTON);
			}
			else
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.ATTOFF);
			}
			this.df.dfSettings.attenuatorOn = atten;
		}

		/// <summary>
		/// Bearings from 0 to 206 map to command 33 + bearing, for example 10 gives 43. Any other
		/// value maps to 49 + bearing, for example 300 gives 349 and -10 gives 39.
		/// </summary>
		public virtual void SetDFCalBearing(int bearing)
		{
			if (bearing >= 0 && bearing <= 206)
			{
				this.SendDFCommand((uint)(33 + bearing));
			}
			else
			{
				this.SendDFCommand((uint)(49 + bearing));
			}
			this.df.dfSettings.calBearingValue = bearing;
		}

		public virtual void SetDFS0()
		{
			this.SendDFCommand((uint)DirectionFinder.DFCommands.S0);
		}

		public virtual void SetDFS9()
		{
			this.SendDFCommand((uint)DirectionFinder.DFCommands.S9);
		}
		
		/// <summary>
		/// Antenna values other than these three send nothing.
		/// </summary>
		public virtual void SetAntenna(Channel.Antenna antenna)
		{
			switch (antenna)
			{
				
				case Channel.Antenna.VHF:
					this.SendDFCommand((uint)DirectionFinder.DFCommands.LWBAND);
					break;
				case Channel.Antenna.UHF1:
					this.SendDFCommand((uint)DirectionFinder.DFCommands.MDBAND);
					break;
				case Channel.Antenna.UHF2:
					this.SendDFCommand((uint)DirectionFinder.DFCommands.HIBAND);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sends DEFAULT, waits 300 ms, re-sends the address, re-sends the receiver type and, only
		/// while CONNECTED, turns automatic output back on. Each command captures dfAddress when it
		/// is created, which is why swapping the address around the address command is enough. rx
		/// must not be null.
		/// </summary>
		public virtual void SetDFToDefault()
		{
			this.SendDFCommand((uint)DirectionFinder.DFCommands.DEFAULT);

			System.Threading.Thread.Sleep(300);  //Sleep the thread for a little while. 
			uint adr = this.df.dfAddress;  //Have to do this dance to make sure the command is sent
			this.df.dfAddress = (uint)DirectionFinder.DFCommands.BADADDR;  //to the right DF. (as in not a broadcast)
			// The address command goes out under BADADDR so it is not sent to the DF's old
			// address; the DF is then given ADDR1 plus its own address, which the site uses again.
			this.SendDFCommand((uint)DirectionFinder.DFCommands.ADDR1 + adr);
			this.df.dfAddress = adr;

			this.SendDFCommand((uint)this.rx.RxType);

			if (this.Status == SiteStatus.CONNECTED)
			{
				this.SendDFCommand((uint)DirectionFinder.DFCommands.ENABLE);
			}
		}

		public virtual void ResetDFProcessor()
		{
			this.SendDFCommand((uint)DirectionFinder.DFCommands.RESET);
		}
		#endregion


		#region DF Serial Communication

		/// <summary>
		/// Every DF command is preceded by a SerialCalCommand to the same address. Both pass
		/// through SendCommand, so a retry also sends a fresh cal command.
		/// </summary>
		protected virtual void SendDFCommand(SerialCommand cmd)
		{
			SerialCalCommand calCmd = new SerialCalCommand(this.df.dfAddress);
			this.SendCommand(calCmd);
			this.SendCommand(cmd);
		}


		/// <summary>
		/// Picks a command class by number. Reply-bearing commands get handlers that refresh
		/// dfSettings or confirm the receiver type. ENABLE and DISABLE get no timeout handler, so
		/// their timeouts are never retried.
		/// </summary>
		public virtual void SendDFCommand(uint cmdNumber)
		{
			SerialPollCommand cmd;

			switch (cmdNumber)
			{
				case (uint)DirectionFinder.DFCommands.REQPARAM:
					cmd = new SerialDFParametersCommand(this.df.dfAddress);
					((SerialDFParametersCommand)cmd).CommandReceived += new SerialCommand.CommandEventHandler(DFParameterCmdReceived);
					((SerialDFParametersCommand)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
				case (uint)DirectionFinder.DFCommands.ENABLE:
					cmd = new SerialAutoOutputOn(this.df.dfAddress);
					break;
				case (uint)DirectionFinder.DFCommands.DISABLE:
					cmd = new SerialAutoOutputOff(this.df.dfAddress);
					break;
				case (uint)DirectionFinder.DFCommands.SINGLEDFREQ:
					cmd = new SerialPollCommand((uint)DirectionFinder.DFCommands.SINGLEDFREQ, this.df.dfAddress);
					cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
				case (uint)DirectionFinder.DFCommands.SINGLEDFREQP:
					cmd = new SerialPollCommand((uint)DirectionFinder.DFCommands.SINGLEDFREQP, this.df.dfAddress);
					cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
				case (uint)DirectionFinder.DFCommands.AZRANGE:
					cmd = new SerialDFPanelCommand(this.df.dfAddress);
					((SerialDFPanelCommand)cmd).CommandReceived += new SerialCommand.CommandEventHandler(DFPanelCmdReceived);
					((SerialDFPanelCommand)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
				// Receiver type values serve as DF command numbers. C# rejects duplicate case
				// labels, so they can't equal the DF command values matched above.
				case (uint)Receiver.RXTYPE.ICOM:
					cmd = new SerialICOM8500Command(this.df.dfAddress);
					((SerialICOM8500Command)cmd).CommandReceived += new SerialCommand.CommandEventHandler(rxTypeCmd_CommandReceived);
					((SerialICOM8500Command)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(rxTypeCmd_CommandTimedOut);
					break;
				case (uint)Receiver.RXTYPE.AOR5000:
					cmd = new SerialAOR5000Command(this.df.dfAddress);
					((SerialAOR5000Command)cmd).CommandReceived += new SerialCommand.CommandEventHandler(rxTypeCmd_CommandReceived);
					((SerialAOR5000Command)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(rxTypeCmd_CommandTimedOut);
					break;
				case (uint)Receiver.RXTYPE.AOR8600:
					cmd = new SerialAOR8600Command(this.df.dfAddress);
					((SerialAOR8600Command)cmd).CommandReceived += new SerialCommand.CommandEventHandler(rxTypeCmd_CommandReceived);
					((SerialAOR8600Command)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(rxTypeCmd_CommandTimedOut);
					break;
				case (uint)DirectionFinder.DFCommands.DEFAULT:
					cmd = new SerialPlainJaneCommand(cmdNumber, this.df.dfAddress);
					((SerialPlainJaneCommand)cmd).Name = "Set Default";
					((SerialPlainJaneCommand)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
				case (uint)DirectionFinder.DFCommands.RESET:
					cmd = new SerialPlainJaneCommand(cmdNumber, this.df.dfAddress);
					((SerialPlainJaneCommand)cmd).Name = "Reset Processor";
					((SerialPlainJaneCommand)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
				// Every other number, such as averages, sweep rates, cal bearings and band
				// commands, becomes a plain command with the standard retry handler.
				default:
					cmd = new SerialPlainJaneCommand(cmdNumber, this.df.dfAddress);
					((SerialPlainJaneCommand)cmd).CommandTimedOut += new SerialCommand.CommandEventHandler(PolledDFCommandTimedOut);
					break;
			}
			// Applied after the handlers are wired and before the first send, so retries of the
			// same object keep this timeout.
			cmd.timeOut = this.dfCmdTimeOut;
			this.SendDFCommand(cmd);
		}

		/// <summary>
		/// SendCommand increments nTimesSent, so the first timeout, at a count of 1, triggers one
		/// automatic resend. From the second timeout on, the user is asked, but only while
		/// CONNECTED; otherwise the command is dropped. The same object is resent, so its handlers
		/// stay attached.
		/// </summary>
		private void PolledDFCommandTimedOut(object sender, EventArgs e)
		{
			SerialPollCommand cmd = sender as SerialPollCommand;
			if (cmd.nTimesSent < 2)
			{
				this.SendDFCommand(cmd);
				return;
			}
			if (this.Status == SiteStatus.CONNECTED)
			{
				this.DFNotResponding(cmd);
			}
		}

		/// <summary>
		/// Yes resends the same command, which will prompt again if it times out again. No sets
		/// DOWN, which can start the down alarm.
		/// </summary>
		protected virtual void DFNotResponding(SerialPollCommand cmd)
		{
			if (MessageBox.Show("The direction finder at " + this.Name +
				" did not respond to the " + cmd.Name + " command.\n Would you like to resend the command",
				"DF Communication Error", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.SendDFCommand(cmd);
			}
			else
			{
				this.Status = SiteStatus.DOWN;
			}
		}

		/// <summary>
		/// Copies the panel fields from the reply into dfSettings before raising
		/// DFPanelUpdateReceived.
		/// </summary>
		protected void DFPanelCmdReceived(object sender, EventArgs e)
		{
			SerialDFPanelCommand cmd = sender as SerialDFPanelCommand;
			this.df.dfSettings.attenuatorOn = cmd.attenuator;
			this.df.dfSettings.averages = cmd.averages;
			this.df.dfSettings.dimDisplay = cmd.dimmed;
			this.df.dfSettings.sweepRate = cmd.sweepRate;
			this.OnDFPanelUpdateReceived();
		}

		protected void DFParameterCmdReceived(object sender, EventArgs e)
		{
			SerialDFParametersCommand cmd = sender as SerialDFParametersCommand;
			this.df.dfSettings.selfTest = cmd.selfTest;
			this.df.dfSettings.mode = cmd.mode;
			this.OnDFParameterUpdateReceived();
		}
		#endregion

		#region Receiver Serial Communication

		/// <summary>
		/// Frequencies of 50 or less are ignored entirely. For others, the value is stored on rx
		/// before FreqSetCommand is read. If no command is available, only the stored value
		/// changes. Timeouts go through the retrying RX path.
		/// </summary>
		public virtual void SetRXFrequency(double frequency)
		{
            if (frequency > 50)
            {
                this.rx.Frequency = frequency;
                SerialRXSetFrequencyCommand cmd = this.rx.FreqSetCommand;
                if (cmd != null)
                {
                    cmd.CommandReceived += new SerialCommand.CommandEventHandler(this.RXSetFrequencyReceived);
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(this.PolledRXCommandTimedOut);
                    this.SendRXCommand(cmd);
                }
            }
		}


		/// <summary>
		/// The setting is stored and the mission file is marked changed even when no command is
		/// available. Unlike frequency commands, timeouts here go to the OnCommandTimedOut hook,
		/// which is empty in this class, so they are not retried.
		/// </summary>
		public virtual int RXSquelch
		{
			get
			{
				return this.rx.SquelchSetting;
			}
			set
			{
				this.rx.SquelchSetting = value;
				SerialPollCommand cmd = this.rx.SquelchSetCommand;
				if (cmd != null)
				{
					cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(this.cmd_CommandTimedOut);
					cmd.CommandReceived += new SerialCommand.CommandEventHandler(this.squelchCmd_CommandReceived);
					this.SendRXCommand(cmd);
				}
				OptionsDialog.MissionFileChanged = true;
			}
		}


		/// <summary>
		/// Relays squelch and volume timeouts to the overridable hook.
		/// </summary>
		private void cmd_CommandTimedOut(object sender, EventArgs e)
		{
			this.OnCommandTimedOut(sender);


		}
		protected virtual void OnCommandTimedOut(object sender)
		{

		}

		private void squelchCmd_CommandReceived(object sender, EventArgs e)
		{

			this.OnSquelchCommandReceived(sender);

		}
		protected virtual void OnSquelchCommandReceived(object sender)
		{
		}



		/// <summary>
		/// Follows the same pattern as RXSquelch: store, send if a command exists, flag the mission
		/// file, and report timeouts through OnCommandTimedOut.
		/// </summary>
		public virtual int RXVolume
		{
			get
			{
				return this.rx.VolumeSetting;
			}
			set
			{
				this.rx.VolumeSetting = value;
				SerialPollCommand cmd = this.rx.VolSetCommand;
				if (cmd != null)
				{
					cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(this.cmd_CommandTimedOut);
					cmd.CommandReceived += new SerialCommand.CommandEventHandler(this.volCmd_CommandReceived);
					this.SendRXCommand(cmd);
				}
				OptionsDialog.MissionFileChanged = true;
			}
		}


		private void volCmd_CommandReceived(object sender, EventArgs e)
		{
			this.OnVolumeCommandReceived(sender);
		}
		protected virtual void OnVolumeCommandReceived(object sender)
		{

		}
		protected virtual void PolledRXCommandTimedOut(object sender, EventArgs e)
		{
			this.RXCommandTimedOut(sender);
		}

		/// <summary>
		/// Same one-automatic-resend rule as the DF path, but it resends through SendRXCommand, so
		/// ICOM retries rejoin the queue.
		/// </summary>
		protected virtual void RXCommandTimedOut(Object sender)
		{
			SerialPollCommand cmd = sender as SerialPollCommand;
			if (cmd.nTimesSent < 2)
			{
				this.SendRXCommand(cmd);
				return;
			}
			if (this.Status == SiteStatus.CONNECTED)
			{
				this.RXNotResponding(cmd);
			}
		}


		/// <summary>
		/// Only AOR5000 receivers are asked for a version. The reply handler casts rx to
		/// ReceiverAOR5000, so rx must still be that type when the reply arrives.
		/// </summary>
		public virtual void GetRXVersion()
		{
			if (this.rx.RxType == Receiver.RXTYPE.AOR5000)
			{
				SerialRXAORVersionCommand cmd = new SerialRXAORVersionCommand(this.rx.Address);
				cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(this.PolledRXCommandTimedOut);
				cmd.CommandReceived += new SerialCommand.CommandEventHandler(this.versionCmd_CommandReceived);
				this.SendRXCommand(cmd);
			}
		}

		private void versionCmd_CommandReceived(object sender, EventArgs e)
		{
			((ReceiverAOR5000)this.rx).Version = ((SerialRXAORVersionCommand)sender).Version;
		}

		/// <summary>
		/// Yes resends the command; No marks the site DOWN.
		/// </summary>
		public virtual void RXNotResponding(SerialPollCommand c)
		{
			if (MessageBox.Show("Receiver at " + this.Name + " did not respond to the last " +
				c.Name + " command.\nWould you like to resend the command",
				"Receiver Communications Error", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.SendRXCommand(c);
			}
			else
			{
				this.Status = SiteStatus.DOWN;
			}
		}


		protected virtual void RXSetFrequencyReceived(object sender, EventArgs e)
		{ }

		public virtual void SendRXGetFrequencyCmd()
		{
            this.SendRXGetFrequencyCmd(true);
		}

        /// <summary>
        /// OTHER receivers are never polled. The poll gets the RX timeout but only a received
        /// handler here.
        /// </summary>
        public virtual void SendRXGetFrequencyCmd(bool timeOut)
        {
            if (this.rx.RxType != Receiver.RXTYPE.OTHER)
            {
                SerialPollCommand cmd = this.rx.FreqGetCommand;
                if (cmd != null)
                {
                    cmd.CommandReceived += new SerialCommand.CommandEventHandler(this.RXGetFrequencyReceived);
                    cmd.timeOut = this.rxCmdTimeOut;
                    this.SendRXCommand(cmd);
                }
            }
        }
		/// <summary>
		/// A control site adopts the reported frequency and raises ControlSiteFrequencyReceived.
		/// Every site restarts the check timer, which keeps polling alive, and compares the
		/// reported frequency with NetworkFrequency by exact double equality to set
		/// SiteOnFrequency. The last line records the reported frequency on non-control sites too.
		/// </summary>
		protected virtual void RXGetFrequencyReceived(object sender, EventArgs e)
		{
			SerialRXGetFrequencyCommand cmd = sender as SerialRXGetFrequencyCommand;
			if (this.isControlSite)
			{
				this.rx.Frequency = cmd.frequency;
				if (this.ControlSiteFrequencyReceived != null) this.ControlSiteFrequencyReceived.Invoke(this, new EventArgs());
			}
			this.checkOperationTimer.Start();

			if (OptionsDialog.NetworkFrequency == cmd.frequency)
			{
				this.SiteOnFrequency = true;
			}
			else
			{
				this.SiteOnFrequency = false;
			}
			this.rx.Frequency = cmd.frequency;
		}

		/// <summary>
		/// This base version only updates bookkeeping; the nTimesSent count it keeps drives the
		/// retry rule in both timeout paths.
		/// </summary>
		protected virtual void SendCommand(SerialCommand cmd)
		{
			cmd.nTimesSent++;
			cmd.TimedOut = false;
		}
		/// <summary>
		/// ICOM commands wait in the queue and reach SendCommand when dequeued; all other receivers
		/// send immediately.
		/// </summary>
		public virtual void SendRXCommand(SerialCommand cmd)
		{
            if (this.rx.RxType == Receiver.RXTYPE.ICOM)
            {
				this.receiverCommandQueue.Enqueue(cmd);
            }
            else
            {
                this.SendCommand(cmd);
            }
		}

		private void receiverCommandQueue_ElementDequeued(object sender, QueuedTimerEventArgs<SerialCommand> e)
		{
			this.SendCommand(e.Element);
		}

		#endregion

		#region Receiver Set/Get methods

		/// <summary>
		/// The old receiver is disposed first. ICOM and AOR types start unconfirmed and take
		/// receiverAddress; confirmation comes from the DF's reply to the type command. PCR1500 is
		/// confirmed at once and connects straight away. SR2200 creates ReceiverAOR2200 without
		/// setting an address. OTHER is confirmed and tuned to the network frequency.
		/// </summary>
		public virtual void SetReceiver(Receiver.RXTYPE rxType)
		{
			if (this.rx != null)
			{
				this.rx.Dispose();
			}
			switch (rxType)
			{
				case Receiver.RXTYPE.ICOM:
					this.rx = new ReceiverICOM(this);
					this.rx.confirmed = false;
					this.rx.Address = receiverAddress;
					break;
				case Receiver.RXTYPE.AOR5000:
					this.rx = new ReceiverAOR5000(this);
					this.rx.confirmed = false;
					this.rx.Address = receiverAddress;
					break;
				case Receiver.RXTYPE.AOR8600:
					this.rx = new ReceiverAOR8600(this);
					this.rx.confirmed = false;
					this.rx.Address = receiverAddress;
					break;
				case Receiver.RXTYPE.PCR1500:
					this.rx = new ReceiverPCR1500(this);
					this.rx.confirmed = true;
					this.OnConnected();
					break;
				case Receiver.RXTYPE.SR2200:
					this.rx = new ReceiverAOR2200(this);
					this.rx.confirmed = false;
					break;
				case Receiver.RXTYPE.OTHER:
					this.rx = new ReceiverOther(this);
					this.rx.confirmed = true;
					this.rx.Frequency = OptionsDialog.NetworkFrequency;
					break;
			}
			this.SiteReceiverHasChanged();
		}

        protected void SiteReceiverHasChanged()
        {
			if (this.ReceiverChanged != null)
			{
				this.ReceiverChanged(this, null);
			}
        }

		/// <summary>
		/// Tunes through the Frequency property, so outside playback this sends a set-frequency
		/// command. It then tells the DF the receiver type and asks AOR5000 receivers for their
		/// version.
		/// </summary>
		protected void OnConnected()
		{
			if (this.rx != null)
			{
				this.Frequency = OptionsDialog.NetworkFrequency;

				this.SendDFCommand((uint)this.rx.RxType);
				if (this.rx.RxType == Receiver.RXTYPE.AOR5000)
				{
					this.GetRXVersion();
				}
			}
		}

		/// <summary>
		/// Clears confirmation, then takes the normal DF retry path. Status changes to CONNECTED
		/// re-send the type while it stays unconfirmed.
		/// </summary>
		private void rxTypeCmd_CommandTimedOut(object sender, EventArgs e)
		{
			this.rx.confirmed = false;
			this.PolledDFCommandTimedOut(sender, e);
		}

		private void rxTypeCmd_CommandReceived(object sender, EventArgs e)
		{
			this.rx.confirmed = true;
		}

		#endregion

		#region Site Operational Methods

		public virtual bool Connect()
		{
            return true;
		}
		public virtual bool Disconnect(bool quitting)
		{
            return true;
		}

		/// <summary>
		/// Only an enabled site starts. PermanentlyDisabled, which EndBearingDataCollection sets,
		/// is cleared before the check timer starts.
		/// </summary>
		public override void StartBearingDataCollection()
		{
			if (this.enabled)
			{
				base.StartBearingDataCollection();
				this.checkOperationTimer.PermanentlyDisabled = false;
				this.checkOperationTimer.Start();
			}
		}
		/// <summary>
		/// Sets the sweep rate to SWP0 and arms the one-shot restore in localBlankingTimer_Tick.
		/// </summary>
		public void BlankLocalSite()
		{
			if (this.local == true)
			{
				this.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP0);
				this.localBlankingTimer.Start();
			}
		}
		public override void EndBearingDataCollection()
		{
			this.checkOperationTimer.PermanentlyDisabled = true;
			if (this.downTimer != null)
			{
				this.downTimer.Stop();
			}
			base.EndBearingDataCollection();
		}
		/// <summary>
		/// One-shot: the timer stays stopped until a frequency reply or the next bearing update
		/// restarts it, so with no reply polling pauses.
		/// </summary>
		protected void checkOperationTimer_Tick(object sender, EventArgs e)
		{
			this.checkOperationTimer.Stop();
			if (this.Status == SiteStatus.CONNECTED)
			{
				this.SendRXGetFrequencyCmd();
			}
		}
		#endregion

        /// <summary>
        /// The check timer is stopped while the update is handled and restarted at the end, so a
        /// frequency poll fires only after 5000 without further bearings. A control site polls its
        /// frequency, and any other site is retuned if it has drifted from the network frequency.
        /// PCR1500 receivers add their S-meter reading to the update, and any exception from that
        /// step is swallowed so the bearing is still stored.
        /// </summary>
        public override BearingUpdate bearingValue
        {
            get { return base.bearingValue; }
            set
            {
				this.checkOperationTimer.Stop();
                if (this.isControlSite)
                {
                    this.SendRXGetFrequencyCmd();
                }
                else if (this.Frequency != OptionsDialog.NetworkFrequency)
                {
                    this.SetRXFrequency(OptionsDialog.NetworkFrequency);
                }
                try
                {
                    if (this.rx.RxType == Receiver.RXTYPE.PCR1500)
                    {
                        value.sMeter = ((ReceiverPCR1500)this.rx).SMeterReading;
                    }
                }
                catch (Exception)
                {
                }
                base.bearingValue = value;
				this.checkOperationTimer.Start();
            }
        }

        /// <summary>
        /// During live collection each bearing restarts the 1000 ms label timer and restores the
        /// regular font. The label therefore turns italic only after a second with no bearings. In
        /// playback the label is just refreshed.
        /// </summary>
        public override Bearing bearing
        {
            get { return base.bearing; }
            set
            {
                base.bearing = value;
                if (this.enabled && OptionsDialog.DataCollectionRunning && this.statusLabel != null)
                {
                    this.statusLabelTimer.Stop();
                    this.UpdateStatusLabel();
                    this.statusLabelTimer.Start();
                    if (this.statusLabel.Font.Italic == true)
                    {
                        this.statusLabel.Font = new Font(statusLabel.Font, FontStyle.Regular);
                    }
                }
                if (this.enabled && Playback.InPlaybackMode && this.statusLabel != null)
                {
                    this.UpdateStatusLabel();
                }
            }
        }

        public virtual void StartScan()
        { }


		/// <summary>
		/// Italic marks a label whose bearing has not been refreshed within the timer interval; the
		/// next bearing restores the regular style.
		/// </summary>
		private void statusLabelTimer_Tick(object sender, EventArgs e)
		{
			this.statusLabel.Font = new Font(statusLabel.Font, FontStyle.Italic);
			this.statusLabel.Invalidate();
		}

        /// <summary>
        /// Stops the staleness timer so the cleared label isn't later turned italic.
        /// </summary>
        public override void RemoveBearings()
        {
            base.RemoveBearings();
            if (this.statusLabel != null)
            {
                this.statusLabelTimer.Stop();
                this.statusLabel.Text = "Normal";
            }
        }
    }
}
