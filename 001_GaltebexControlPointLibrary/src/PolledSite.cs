/*
 * Polls a local site's DF unit for bearings on a WinForms timer and puts every command on a queue
 * shared with whatever sends it. The timer's Tag holds a PollingState. A receiver frequency change
 * pauses polling as CommandPause, and polling resumes when the reply arrives or when the user
 * declines to resend after a timeout. DF commands hold collection around the send and restart it
 * afterwards. Poll timeouts are counted; on the fifth the user chooses to continue or to hold
 * collection and mark the site DOWN.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;

namespace Galtebex.ControlPointLibrary
{
    public class PolledSite : LocalSite
    {
        /// <summary>
        /// Kept in PollTimer.Tag. CommandPause is the only state that the reply and timeout
        /// handlers check before restarting the timer.
        /// </summary>
        enum PollingState { Stopped, Held, Polling, CommandPause };
        /// <summary>
        /// Stays null when the parameterless constructor is used, and SendCommand then drops every
        /// command.
        /// </summary>
        Queue<SerialCommand> cmdQue;
        Timer PollTimer = null;
        /// <summary>
        /// Counts poll timeouts since collection last started or the user chose to keep polling; a
        /// successful reply does not reset it.
        /// </summary>
        int pollingTries;
        public PolledSite()
        {
            SetupPollTimer();
            // Only this constructor takes the interval from the options dialog; the others keep
            // the 500 ms default.
            PollTime = Utilities.OptionsDialog.PollingInterval;
        }

        public PolledSite(Queue<SerialCommand> q)
        {
            SetupPollTimer();
            cmdQue = q;
        }

        public PolledSite(uint dfAdr, uint rxAdr, Queue<SerialCommand> q)
            : base(dfAdr, rxAdr)
        {
            SetupPollTimer();
            cmdQue = q;
        }

        public PolledSite(LocalSite cSite, Queue<SerialCommand> q) : base(cSite)
        {
            SetupPollTimer();
            cmdQue = q;
        }

        void SetupPollTimer()
        {
            /* Setup the poll Timer*/
            PollTimer = new Timer();
            PollTimer.Interval = 500; // 1/2 second
            PollTimer.Tag = PollingState.Stopped;
            PollTimer.Tick += new EventHandler(PollTimer_Tick);
        }

        /// <summary>
        /// Holds polling only if the timer was running, sends, then restarts collection. The
        /// restart resets pollingTries and sets the status to POLLING again.
        /// </summary>
        public override void SendDFCommand(uint cmdNumber)
        {
            bool collectionStarted = PollTimer.Enabled;
            if (PollTimer.Enabled)
                HoldBearingDataCollection();
            base.SendDFCommand(cmdNumber);
            
            // resume polling for bearings if necessary
            if (collectionStarted)
                StartBearingDataCollection();
        }

        public override void SetRXFrequency(double frequency)
        {
            // Pauses only a running timer. When polling is stopped or held the Tag is left alone,
            // so the reply handler updates the status instead of resuming.
            if (PollTimer.Enabled)
            {
                PollTimer.Stop();
                PollTimer.Tag = PollingState.CommandPause;
            }
            base.SetRXFrequency(frequency);
        }

        protected override void RXSetFrequencyReceived(object sender, EventArgs e)
        {
            if ((PollingState)PollTimer.Tag == PollingState.CommandPause)
            {
                PollTimer.Start();
                PollTimer.Tag = PollingState.Polling;
            }
            else
            {
                // Leaves CONNECTED and POLLING unchanged and raises any other status, such as
                // DOWN, to CONNECTED.
                if (Status != SiteStatus.CONNECTED && Status != SiteStatus.POLLING)
                    Status = SiteStatus.CONNECTED;
            }
        }

        protected override void PolledRXCommandTimedOut(object sender, EventArgs e)
        {
            SerialPollCommand cmd = sender as SerialPollCommand;
            
            // Yes re-queues the same command and leaves the timer paused. No resumes a paused
            // timer and marks the site DOWN. The next tick then sets the status back to POLLING.
            if (MessageBox.Show("Receiver at " + Name + " did not respond to the last " + cmd.Name +
            " command.\nWould you like to resend the command", "Receiver Communications Error", 
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                SendCommand(cmd);
            }
            else
            {
                // resume polling for bearings if necessary
                if ((PollingState)PollTimer.Tag == PollingState.CommandPause)
                {
                    PollTimer.Start();
                    PollTimer.Tag = PollingState.Polling;
                }
                // update site status
                Status = SiteStatus.DOWN;
            }
        }


        /// <summary>
        /// Commands from a disabled site, or from one built without a queue (the parameterless
        /// constructor), are dropped. The lock guards the queue shared with other users.
        /// </summary>
        protected override void SendCommand(SerialCommand cmd)
        {
            // enqueue cmd if queue exists
            if (enabled && cmdQue != null)
            {
                lock (cmdQue)
                {
                    cmdQue.Enqueue(cmd);
                }
            }
        }

        public override void StartBearingDataCollection()
        {
            // The timer starts only for an enabled site, but the base collection start runs either
            // way.
            if (enabled)
            {
                PollTimer.Start();
                PollTimer.Tag = PollingState.Polling;
                pollingTries = 0;
                Status = SiteStatus.POLLING;
            }
            base.StartBearingDataCollection();
        }
        
        public override void EndBearingDataCollection()
        {
            PollTimer.Stop();
            PollTimer.Tag = PollingState.Stopped;
            Status = SiteStatus.CONNECTED;
            base.EndBearingDataCollection();
        }

        /// <summary>
        /// Unlike EndBearingDataCollection, holding leaves Status as it was.
        /// </summary>
        public override void HoldBearingDataCollection()
        {
            PollTimer.Stop();
            PollTimer.Tag = PollingState.Held;
            base.HoldBearingDataCollection();
        }

        /// <summary>
        /// Each tick queues a fresh poll command with its own handlers. The timer keeps running
        /// while the reply is pending, so slow replies can leave several polls queued.
        /// </summary>
        void PollTimer_Tick(object sender, EventArgs e)
        {
            SerialPollingCommand cmd = new SerialPollingCommand(df.dfAddress);
            cmd.CommandReceived += new SerialCommand.CommandEventHandler(PollingCmdReceived);
            cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PollingCmdTimedOut);
            SendCommand(cmd);

            if(Status != SiteStatus.POLLING)
                Status = SiteStatus.POLLING;
        }

        void PollingCmdReceived(object sender, EventArgs e)
        {
            SerialPollingCommand cmd = sender as SerialPollingCommand;
            // Invalid replies are ignored and keep the previous bearing.
            if (cmd.valid)
                bearingValue = new BearingUpdate(cmd.bearing, (int)cmd.sMeter);
        }

        void PollingCmdTimedOut(object sender, EventArgs e)
        {
            // The prompt appears only when the count equals exactly 5. Yes restarts the count. No
            // holds collection without resetting it, so further timeouts from polls already queued
            // do not prompt again.
            if (++pollingTries == 5)
            {
                if (MessageBox.Show("Site " + Name + " has not responded to the last 5 poll attempts.\nWould you like to continue polling it", "Polling Error", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    pollingTries = 0;
                }
                else
                {
                    HoldBearingDataCollection();
                    Status = SiteStatus.DOWN;
                }
            }
        }

        /// <summary>
        /// The interval is in milliseconds.
        /// </summary>
        public int PollTime
        {
            get
            {
                return PollTimer.Interval;
            }
            set
            {
                PollTimer.Interval = value;
            }
        }
    }
}
