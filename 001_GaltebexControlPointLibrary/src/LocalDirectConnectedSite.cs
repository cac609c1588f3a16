namespace Galtebex.ControlPointLibrary
{
    using System.Windows.Forms ;
    using System;
    using System.Collections.Generic ;
    using Galtebex.GPSTime ;

    /// <summary>
    /// This class represents a local site in a direct connect monitoring system that is addressable via a serial connection, that is,
    /// a Galtebex DDF6001, or a Sigma series equalizer.
    /// 
    /// </summary>
    public class LocalDirectConnectedSite : LocalSite
    {
        /// <summary>
        /// An encapsulated structure for receiving serial data bytes into.
        /// </summary>
        public struct LocalSerialData
        {
            /// <summary>
            /// A buffer for the collection of bytes
            /// </summary>
            public byte [] buffer;

            /// <summary>
            /// An accumulation buffer containing the last complete message to have been delivered.
            /// </summary>
            public byte [] accBuf;
            
            /// <summary>
            /// Current index, for EXPECT_LENGTH and BODY states.
            /// </summary>
            public int index;
            
            /// <summary>
            /// Number of elements received in the buffer in the last read cycle.
            /// </summary>
            public int nBytesRead;
            
            /// <summary>
            /// Current state, one of the enumerated VALUES of 'WaitingForInput', 'ExpectingLength' or 'Body'.
            /// </summary>
            public int state;
            
            /// <summary>
            /// Length of the body of the expected message.
            /// </summary>
            public int length;
            
            /// <summary>
            /// The CRC accumulator.
            /// </summary>
            public uint crcCheck;

            /// <summary>
            /// Initializes a new instance of the <see cref="LocalSerialData"/> struct, 
            /// sets size of buffer, 
            /// state of receiving data to inState
            /// </summary>
            public LocalSerialData(int inState)
            {
                // The receive buffer is twice the size of the accumulation buffer;
                // TransferBytesToSerialDataStructure copies at most buffer.Length bytes per read
                // and drops the rest.
                this.buffer = new byte[2048];
                this.accBuf = new byte[1024];
                this.index = 0;
                this.nBytesRead = 0;
                this.state = inState;
                this.length = 0;
                this.crcCheck = 0;
            }
        }

        /// <summary>
        /// Class to record the transmission of a serial command, including its DateTime when most 
        /// recently sent 
        /// </summary>
        public class CommandData
        {
            /// <summary>
            /// The command that was sent to the remote unit
            /// </summary>
            public SerialCommand command;

            /// <summary>
            /// Time when the command was sent 
            /// </summary>
            public DateTime tSent;

            /// <summary>
            /// Initializes the <see cref="CommandData"/> class.
            /// </summary>
            /// <param name="cmd">The command.</param>
            public CommandData(SerialCommand cmd)
            {
                this.command = cmd;
                this.tSent = GPSTimeSynchronizer.Now;
            }
        }

        /// <summary>
        /// serialData init for rx data from local site
        /// </summary>
        protected LocalSerialData serialData ; 
        
        /// <summary>
        /// Sent commands, awaiting reception of responses.
        /// </summary>
        protected List<CommandData> CommandList;

        /// <summary>
        /// Timer that periodically polls the sent command queue for responses that have
        /// not been received.
        /// 
        /// </summary>
        private System.Windows.Forms.Timer CommandTimer;

        /// <summary>
        /// Decoder for the data received from the site.
        /// </summary>
        protected SiteDataDecoder siteDataDecoder;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDirectConnectedSite"/> class.
        /// </summary>
        public LocalDirectConnectedSite()
        {
            this.InitializeDirectConnectedSite();
        }

        /// <summary>
        /// Performs the necessary initialization of the site.
        /// </summary>
        private void InitializeDirectConnectedSite()
        {
            // This is a Windows Forms timer, so CheckCommandTimeout runs on the UI thread, the
            // same thread that MessageComplete handling reaches through Parent.Invoke, and the
            // command list is not touched from two threads.
            this.CommandTimer = new Timer();
            this.CommandTimer.Interval = 100;
            this.CommandTimer.Tick += new EventHandler(this.CheckCommandTimeout);
            // The response timeout in milliseconds is kept in the timer's Tag;
            // CommandResponseTimeOut reads and writes it as a boxed int, so anything other than an
            // int stored here makes the getter throw.
            this.CommandTimer.Tag = 2000;
            this.CommandTimer.Enabled = true;
            this.CommandList = new List<CommandData>();
            // State 0 is the decoder's starting state.
            this.serialData = new LocalSerialData(0);
            this.df.dfType = DirectionFinder.DFTYPE.DDF6001;
            // Must run last, after the constructor of any derived class's base has run, since an
            // override may rely on the site settings already copied in.
            this.MakeDataDecoder();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDirectConnectedSite"/> class.
        /// </summary>
        /// <param name="cSite">The base LocalSite instance, from which we will duplicate all settings.</param>
        public LocalDirectConnectedSite(LocalSite cSite)
            : base(cSite)
        {
            this.InitializeDirectConnectedSite();
        }

        /// <summary>
        /// Makes the data decoder.  Site dependent
        /// </summary>
        virtual protected void MakeDataDecoder() 
        { 
            this.siteDataDecoder = new SiteDataDecoderSerial(); 
            this.siteDataDecoder.MessageComplete += new SiteDataDecoder.MessageCompleteEventHandler(this.siteDataDecoder_MessageComplete);
        }

        /// <summary>
        /// Gets or sets the command response time out.
        /// 
        /// </summary>
        public int CommandResponseTimeOut
        {
            get
            {
                // The per-command check in CheckCommandTimeout uses each command's own timeOut,
                // not this value.
                return (int)(this.CommandTimer.Tag);
            }

            set
            {
                this.CommandTimer.Tag = value;
            }
        }

        /// <summary>
        /// Overides baseclass method
        /// </summary>
        /// <param name="frequency">new rx frequency</param>
        public override void SetRXFrequency(double frequency)
        {
            base.SetRXFrequency(frequency);
        }

        /// <summary>
        /// Checks the command timeout.  Called periodically as a timer event.  Test the comand queue to identify
        /// any commands that are now timed out.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CheckCommandTimeout(object sender, EventArgs e)
        {
            // Expired entries are gathered first and removed afterwards, because removing from
            // CommandList inside the foreach would throw.
            List<CommandData> todelete = new List<CommandData>();
            TimeSpan td ; 
            foreach (CommandData cData in this.CommandList)
            {
                td = GPSTimeSynchronizer.Now - cData.tSent;
                // Example: a command sent at 10:00:00.000 with a timeOut of 500 is removed on the
                // first tick after 10:00:00.500, so within about 100 ms more.
                if (td.TotalMilliseconds > (int)cData.command.timeOut)
                {
                    todelete.Add(cData);
                }
            }

            if (todelete.Count > 0)
            {
                // The timer is stopped while entries are removed so no tick starts in the middle;
                // TimedOut is set, and CommandTimedOut raised, only after the entry has left the list.
                this.CommandTimer.Stop();
                foreach (CommandData cdelete in todelete)
                {
                    this.CommandList.Remove(cdelete);
                    cdelete.command.TimedOut = true;
                    cdelete.command.OnCommandTimedOut();
                }

                this.CommandTimer.Start();
            }
        }

        /// <summary>
        /// Virtual base class method to process serial data, site will override as needed
        /// This method is called from transfer bytes receive data event.
        /// data would not include the bytes from serial asyn data event,
        /// instead it will be put into a dataBuffer.
        /// This data is then transfered to the serial data structure for this
        /// site, then this method will process it from the struct data.
        /// This is the method to decode then from the data decoder 
        /// from serial or sttcp polymorphic.
        /// </summary>
        virtual protected void ProcessSerialData()
        {
            // Any received data counts as proof that the link is up.
            this.Status = SiteStatus.CONNECTED;
            this.siteDataDecoder.ProcessSerialData(ref this.serialData);
        }

        /// <summary>
        /// Handles the MessageComplete event of the siteDataDecoder control.
        /// 
        /// siteDataDecoder_MessageComplete is the event handler method for 
        /// siteDataDecoder_MessageComplete EventArgs.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MessageCompleteEventArgs"/> instance containing the event data.</param>
        private void siteDataDecoder_MessageComplete(object sender, MessageCompleteEventArgs e)
        {
            bool commandResponse = false;
            LocalSerialData serData = e.SerialData;
            // index is the position of the last byte of the message, so the copy holds index + 1
            // bytes; an index below 3 makes the header test below read past the copy.
            byte[] tmpBuf = new byte[serData.index + 1];

                for (int i = 0; i <= serData.index; i++)
                {
                    tmpBuf[i] = serData.accBuf[i];
                }

            // Only frames that begin 254 254 0xE0 and end with 253 are handled; all other messages
            // are ignored.
            if (tmpBuf[0] == 254 && tmpBuf[1] == 254 && tmpBuf[2] == (byte)0xe0 && tmpBuf[serData.index] == 253)
            {
                //
                //  Resolve Outstanding Commands
                //
                for (int i = 0; i < this.CommandList.Count; i++)
                {
                    if (CommandList[i].command.Decode(tmpBuf))
                    {
                        CommandList[i].command.OnCommandReceived();
                        this.CommandList.RemoveAt(i);
                        commandResponse = true;
                        break;
                    }
                }

                if (!commandResponse)
                {
                    // Byte 3 holds the sender's address; an unsolicited frame is treated as a
                    // bearing poll from the direction finder or a frequency report from the
                    // receiver.
                    if (tmpBuf[3] == df.dfAddress)
                    {
                        //
                        //  Processing Status Bearings
                        //
                        SerialPollingCommand serialPolling;
                        serialPolling = new SerialPollingCommand(df.dfAddress);
                        if (serialPolling.Decode(tmpBuf) && serialPolling.valid)
                        {
                            // The bearing is only replaced when the poll decodes and is flagged
                            // valid.
                            this.bearingValue = new BearingUpdate(serialPolling.bearing, (int)serialPolling.sMeter);
                        }
                    }
                    else if (tmpBuf[3] == rx.Address)
                    {
                        //
                        //  Processing Receiver Frequency
                        //
                        SerialRXGetFrequencyCommand recvRF;
                        // Receiver types without a matching decoder leave recvRF null and their
                        // frequency reports are ignored.
                        switch (this.rx.RxType)
                        {
                            case Receiver.RXTYPE.ICOM:
                                recvRF = new SerialICOMRXGetFrequencyCommand(this.rx.Address);
                                break;
                            case Receiver.RXTYPE.AOR5000:
                            case Receiver.RXTYPE.AOR8600:
                                recvRF = new SerialAORRXGetFrequencyCommand(this.rx.Address);
                                break;
                            default:
                                recvRF = null;
                                break;
                        }

                        if (recvRF != null)
                        {
                            if (recvRF.Decode(tmpBuf) == true)
                            {
                                //check that receiver is on siterx frequency
                                if (this.rx.Frequency == recvRF.frequency)
                                {
                                    SiteOnFrequency = true;
                                }  
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Start data collection, connect and start sending DF
        /// </summary>
        public override void StartBearingDataCollection()
        {
            if (enabled)
            {
                if (Connect())
                {
                    base.StartBearingDataCollection();
                    // Gives the device a short pause after the base start before the first DF
                    // command goes out.
                    System.Threading.Thread.Sleep(100);
                    // ENABLE starts and DISABLE stops the DF output.
                    SendDFCommand((uint)DirectionFinder.DFCommands.ENABLE);
                }
            }
        }

        /// <summary>
        /// End data collection, stop sending DF 
        /// </summary>
        public override void EndBearingDataCollection()
        {
            base.EndBearingDataCollection();
            SendDFCommand((uint)DirectionFinder.DFCommands.DISABLE);
        }

        /// <summary>
        /// Disconnect from serial port
        /// Clears command list
        /// </summary>
        /// <returns>True for success</returns>
        public override bool Disconnect(bool quitting)
        {
            if (base.Disconnect(quitting))
            {
                this.CommandList.Clear();
            }

            // Returns true even when the base disconnect fails and the command list is kept.
            return true;
        }
    }
}
