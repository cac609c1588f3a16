namespace Galtebex.ControlPointLibrary
{
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using Galtebex.SerialLibrary;
    using Galtebex.Utilities;
    using System.IO.Ports;

    /// <summary>
    /// Specialized LocalDirectConnectedSite that is directly connected to the host via a COM port, either internal or USB.
    /// </summary>
    public class LocalCOMSite : LocalDirectConnectedSite
    {
        /// <summary>
        /// Serial port for the services
        /// </summary>
        protected DopComSerial COMPort;

        /// <summary>
        /// The parent that will receive the serial data event message and execution thread
        /// </summary>
        protected Form Parent;

        /// <summary>
        /// The com port data handler
        /// </summary>
        protected SerialDataReceivedEventHandler COMPortDataHandler;

        /// <summary>
        /// Sychronization event for copying data from the serial port data receive thread
        /// </summary>
        private ManualResetEvent syncEvent;

        /// <summary>
        /// transfer buffer for data from event thread
        /// </summary>
        private byte[] threadXferBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalCOMSite"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public LocalCOMSite(Form parent)
        {
            // In playback mode no port, handler, parent or sync event is made, so members using
            // COMPort or syncEvent throw on such an instance.
            if (!Playback.InPlaybackMode)
            {
                this.COMPortDataHandler = new SerialDataReceivedEventHandler(COMPort_DataReceived);
                this.MakeSerialPort();
                this.Parent = parent;
                // Starts signalled so the first data event can take the transfer slot without
                // waiting.
                syncEvent = new ManualResetEvent(true);
            }
        }

        public LocalCOMSite(Form parent, string port)
        {
            if (!Playback.InPlaybackMode)
            {
                this.COMPortDataHandler = new SerialDataReceivedEventHandler(COMPort_DataReceived);
                this.MakeSerialPort(port);
                this.Parent = parent;
                syncEvent = new ManualResetEvent(true);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalCOMSite"/> class.
        /// </summary>
        /// <param name="cSite">The base LocalSite instance, from which we will duplicate all settings.</param>
        /// <param name="parent">The parent.</param>
        public LocalCOMSite(LocalSite cSite, Form parent) : base(cSite)
        {
            this.COMPortDataHandler = new SerialDataReceivedEventHandler(COMPort_DataReceived);
            this.MakeSerialPort();
            this.Parent = parent;
            syncEvent = new ManualResetEvent(true);
        }

        /// <summary>
        /// Makes the serial port.
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        private void MakeSerialPort(string portName)
        {
            // Any name that is neither a Windows "COM" nor a Mono "/dev/tty" port falls back to COM1.
            if (portName.Contains("COM") || portName.StartsWith("/dev/tty"))
            {
                this.COMPort = new DopComSerial(portName, 2400, Parity.None, 8, StopBits.One);
                // Only a port that opened without an error string is claimed from the shared
                // available list and hooked to the data handler.
                if (this.COMPort.errorString == "")
                {
                    OptionsDialog.RemoveCOMPort(COMPort.PortName);
                    this.COMPort.ComPort.Handshake = Handshake.None;
                    // Overrides the 2000 ms default set in the base constructor.
                    this.CommandResponseTimeOut = 500;
                    this.COMPort.DataReceived += this.COMPortDataHandler;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Unable to open " + portName + ".  Check to see if another program is using it", 
                        "Serial Port Error");
                }
            }
            else
            {
                MakeSerialPort("COM1");
            }
        }

        /// <summary>
        /// Makes the serial port.
        /// </summary>
        private void MakeSerialPort()
        {
            string[] comConfigure;
            comConfigure = OptionsDialog.AvailableCOMPorts;

            if (comConfigure.Length > 0)
            {
                //
                //  Use first port for base entity that we remove from list.
                //
                this.COMPort = new DopComSerial(comConfigure[0], 2400, Parity.None, 8, StopBits.One);
                OptionsDialog.RemoveCOMPort(COMPort.PortName);
                this.COMPort.ComPort.Handshake = Handshake.None;
                this.CommandResponseTimeOut = 500;
                this.COMPort.DataReceived += this.COMPortDataHandler;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(
                    "All Serial Ports are currently used.\nSelect options menu to free up a serial port");
            }
        }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        public string Port
        {
            get
            {
                return this.COMPort.PortName;
            }

            set
            {
                // The old port is closed and handed back to the free list before the rename; the
                // new name is removed from the list even when it is unchanged.
                if (this.COMPort.PortName != value)
                {
                    if (this.COMPort.ComPort.IsOpen)
                    {
                        this.COMPort.ComPort.Close();
                    }

                    OptionsDialog.AddCOMPort(this.COMPort.PortName);
                    this.COMPort.PortName = value;
                }
                
                OptionsDialog.RemoveCOMPort(value);
            }
        }

        /// <summary>
        /// Virtual Connect as per LocalSite base class
        /// Opens the COM port of the local site
        /// </summary>
        /// <returns>true for success</returns>
        public override bool Connect()
        {
            if (!this.COMPort.ComPort.IsOpen)
            {
                try
                {
                    this.COMPort.ComPort.Open();
                    // Status becomes CONNECTED only when Open succeeds; a port that is already
                    // open returns true without changing it.
                    this.Status = SiteStatus.CONNECTED;
                    this.OnConnected();
                }
                catch (Exception)
                {
                    MessageBox.Show(
                        "Unable to open port " + this.COMPort.PortName.ToString() + 
                        "\nCheck to see if another application is using it", 
                        "COM Port Error", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Warning);
                    return false;
                }
            } 

            return true;
        }

        /// <summary>
        /// Virtual Disconnect as per LocalSite base class
        /// </summary>
        /// <returns>true for success</returns>
        public override bool Disconnect(bool quitting)
        {
            if (base.Disconnect(quitting))
            {
                this.Status = SiteStatus.CLOSING;
                // Closing runs on its own thread because closing the port while the data event is
                // waiting on Parent.Invoke can block the UI thread.
                Thread t = new Thread(new ThreadStart(this.CloseCOMPort));
                t.Start();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Close done in thread for event
        /// </summary>
        private void CloseCOMPort()
        {
            // Waits up to 200 ms for a data event that holds the slot, then takes the slot itself
            // so no read runs during the close.
            syncEvent.WaitOne(200, false);
            syncEvent.Reset();

            if (this.COMPort.ComPort.IsOpen)
            {
                this.COMPort.ComPort.Close();
                System.Threading.Thread.Sleep(100);
            }

            this.Status = SiteStatus.DISCONNECTED;

            syncEvent.Set();
        }

        /// <summary>
        /// Releases the objects used by this <see cref="LocalCOMSite"/>.
        /// 
        /// </summary>
        override public void Dispose()
        {
            if (this.COMPort != null)
            {
                // Closes the port unless Disconnect's close thread already is, then waits for it.
                if (this.Status != SiteStatus.CLOSING)
                {
                    this.CloseCOMPort();
                }

                while (this.COMPort.ComPort.IsOpen)
                {
                    System.Threading.Thread.Sleep(100);
                }

                this.COMPort.ComPort.Dispose();
                OptionsDialog.AddCOMPort(this.COMPort.PortName);
            }

            base.Dispose();
        }

        /// <summary>
        /// COM port data receiveed events
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.IO.Ports.SerialDataReceivedEventArgs"/> instance containing the event data.</param>
        private void COMPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (e.EventType == SerialData.Chars)
            {
                //check if there is any data in the com port driver Buffer
                bool threadXferInProgress = false;

                // Takes the transfer slot so reading and closing never overlap; the slot is
                // released before Invoke so the close thread is not held up.
                syncEvent.WaitOne();
                syncEvent.Reset();

                try
                {
                    if (this.COMPort.ComPort.BytesToRead > 0)
                    {
                        //declare a variable to hold the bytes you are going to read
                        int tmpTransferCounter = this.COMPort.ComPort.BytesToRead;

                        //allocate the correct number of bytes to the transfer buffer
                        threadXferBuffer = new byte[tmpTransferCounter];
                        threadXferInProgress = true;
                        lock (threadXferBuffer)
                        {
                            tmpTransferCounter = COMPort.Read(threadXferBuffer, 0, tmpTransferCounter);
                        }

                        if (tmpTransferCounter < threadXferBuffer.Length)
                        {
                            Array.Resize(ref threadXferBuffer, tmpTransferCounter);
                        }
                    }
                }
                catch
                {
                    threadXferInProgress = false;
                }

                syncEvent.Set();

                // No data is passed on once closing has started.
                if (threadXferInProgress && this.Status != SiteStatus.CLOSING)
                {
                    try
                    {
                        // Invoke runs the copy on the parent form's thread and blocks until it
                        // completes, so the decoder and command list are only touched on the UI
                        // thread.
                        this.Parent.Invoke(new EventHandler(this.TransferBytesToSerialDataStructure));
                    }
                    catch (Exception )
                    {
                        DataLogger.WriteErrorMesage("Exception", "LocalCOMSite", "COMPort_DataReceived");
                    }
                }
            }
        }

        /// <summary>
        /// Transfers the bytes to the serial data structure defined by localdirectconnectedsite
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TransferBytesToSerialDataStructure(Object sender, EventArgs e)
        {
            if (this.Status != SiteStatus.CONNECTED)
            {
                this.Status = SiteStatus.CONNECTED;
            }

            if (threadXferBuffer != null)
            {
                int i;
                lock (threadXferBuffer)
                {
                    for (i = 0; i < this.threadXferBuffer.Length; i++)
                    {
                        // At most buffer.Length bytes are taken; the excess of a larger read is
                        // dropped.
                        if (i == this.serialData.buffer.Length)
                        {
                            break;
                        }
                        
                        this.serialData.buffer[i] = this.threadXferBuffer[i];
                    } 

                    if (this.threadXferBuffer.Length > this.serialData.buffer.Length)
                    {
                        this.serialData.nBytesRead = this.serialData.buffer.Length;
                    }
                    else
                    {
                        this.serialData.nBytesRead = this.threadXferBuffer.Length;
                    }
                }

                this.ProcessSerialData();
            }
        }

        /// <summary>
        /// SendCommand
        /// Overides the default SendCommand to implement serial I/O
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        override protected void SendCommand(SerialCommand cmd)
        {
            // Commands are silently dropped unless the site is enabled and connected.
            if (this.enabled && this.status == SiteStatus.CONNECTED)
            {
                base.SendCommand(cmd);

                if (this.COMPort.ComPort.IsOpen)
                {
                    CommandData cData = new CommandData(cmd);
                    // The command is listed before it is written so a fast reply can still be
                    // matched to it.
                    this.CommandList.Add(cData);
                    this.COMPort.Write(cmd.txCmd, 0, cmd.txCmd.Length);
                    // Spaces out consecutive commands on the 2400 baud line; this blocks the
                    // calling thread for 100 ms.
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
    }
}
