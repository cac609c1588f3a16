/*
 * Drives a direction-finder unit over one serial link that carries several numbered sub-ports, and
 * turns what comes back into bearings, position, speed, heading and receiver state. Incoming bytes
 * flow from ProcessSerialData through SortOutMessage, which builds one message per sub-port, to
 * FigureOutWhichMsg. That method first matches each message against the pending commands in
 * CommandList and otherwise decodes it as a bearing, GGA, VTG or HDM sentence. Outgoing commands
 * go through SendCommand, which registers them in CommandList before framing and writing them;
 * ICOM receiver commands are first queued and released by a 50 ms UI timer. Heading from the GPS
 * and compass feeds the true bearing, and the compass heading is corrected by a declination that
 * CalcDeclination derives from a spherical harmonic coefficient file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Text;
using System.Windows.Forms;
using Galtebex.SerialLibrary;
using Galtebex.Utilities;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Extends LocalMobileSite for a locally attached unit. It owns the serial framing state, the
    /// per-port message buffers, the receiver command queue, and the compass calibration dialog.
    /// </summary>
    public class LocalActiveMobileSite : LocalMobileSite
    {
        /// <summary>
        /// Signature for MobileSiteOffFrequency, raised with the frequency the receiver reported
        /// when it does not match the network frequency.
        /// </summary>
        public delegate void SiteOffFrequencyEventHandler(object sender, MobileFreqChangeEventArgs e);

        public bool CompassPresent
        {
            get { return compassPresent; }
        }

        /// <summary>
        /// Write positions into the matching FxMsg buffers. A nonzero value means a message on that
        /// sub-port is only partly received, and it may continue in the next frame.
        /// </summary>
        private int idxF0;
        private int idxF1;
        private int idxF2;
        private int idxF3;
        private int idxF4;
        /// <summary>
        /// Per-sub-port message buffers. SizeArray grows them by the frame length, and
        /// SortOutMessage trims each one to the finished message before decoding, so their length
        /// changes from frame to frame.
        /// </summary>
        private byte[] F0Msg;
        private byte[] F1Msg;
        private byte[] F2Msg;
        private byte[] F3Msg;
        private byte[] F4Msg;
        /// <summary>
        /// Sub-port byte of the frame now being parsed. The payload bytes that follow are routed by
        /// it, and it also records which sub-port the GPS, compass or AOR receiver was heard on.
        /// </summary>
        private byte lastPort;
        /// <summary>
        /// Payload length taken from the second byte of the current frame. The frame ends when
        /// serialData.state reaches msgLen + 2.
        /// </summary>
        private int msgLen;
        /// <summary>
        /// Becomes true on the first HDM sentence that decodes and never goes back to false. It
        /// changes how VTG headings are used and allows compass calibration.
        /// </summary>
        private bool compassPresent;
        /// <summary>
        /// Sub-port tried for the AOR receiver. The search runs from 0xF2 up to 0xF4, and once a
        /// reply arrives the value is fixed to the sub-port it came on.
        /// </summary>
        private byte aorPort;
        private bool aorFound;
        /// <summary>
        /// Sub-ports on which HDM and GPS sentences were last seen. AORPort skips them while
        /// searching, and compassPort is the target of the calibration commands.
        /// </summary>
        private byte compassPort;
        private byte gpsPort;
        /// <summary>
        /// Reusable decoders for sentences that no pending command claims. Each Decode call
        /// overwrites the values read by the previous one.
        /// </summary>
        private Serial6002CmdDFBearing dfBearingMessage;
        private SerialNMEACompassMessage compassMessage;
        private SerialNMEAGGAMessage gpsGGAMessage;
        private SerialNMEAVTGMessage gpsVTGMessage;

        public LocalActiveMobileSite(Form parent)
            : base(parent)
        {
        }

        public LocalActiveMobileSite(Form parent, string port)
            : base(parent, port)
        {
        }

        public LocalActiveMobileSite(LocalSite cSite, Form parent)
            : base(cSite, parent)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Sets Name before the base initialisation, presumably so the base can use it, then
        /// creates the buffers and decoders. It sets the port to 9600 baud, applies the receiver
        /// type from the options, and starts the ICOM queue timer.
        /// </summary>
        protected override void InitializeMobileSite()
        {
            Name = "DDF6002";
            base.InitializeMobileSite();

            // One-byte placeholders only. SizeArray resizes each buffer to the real frame length
            // before any byte is stored.
            F0Msg = new byte[1];
            F1Msg = new byte[1];
            F2Msg = new byte[1];
            F3Msg = new byte[1];
            F4Msg = new byte[1];

            idxF0 = 0;
            idxF1 = 0;
            idxF2 = 0;
            idxF3 = 0;
            idxF4 = 0;

            dfBearingMessage = new Serial6002CmdDFBearing();
            compassMessage = new SerialNMEACompassMessage();
            gpsGGAMessage = new SerialNMEAGGAMessage();
            gpsVTGMessage = new SerialNMEAVTGMessage();

            // With no serial port object the baud rate is left as it is, but the rest of the setup
            // still runs.
            if (COMPort != null)
            {
                COMPort.ComPort.BaudRate = 9600;
            }

            // Selecting the receiver here also marks it as confirmed, because of the SetReceiver
            // override below.
            SetReceiver((Receiver.RXTYPE)OptionsDialog.MobileReceiver);
            // The AOR search starts at the first sub-port above the two that carry bearing
            // messages (0xF0) and receiver replies ending in 0xFD (0xF1).
            aorPort = 0xF2;
            icomRXCmdControl = new ICOMRXCmdControl();
            // This is a Windows Forms timer, so icomTimer_Tick runs on the UI thread. It runs
            // every 50 ms from the moment the site is set up.
            icomTimer = new System.Windows.Forms.Timer();
            icomTimer.Tick += new EventHandler(icomTimer_Tick);
            icomTimer.Interval = 50;
            icomTimer.Enabled = true;
        }

        /// <summary>
        /// The setter is overridden only to add the PCR1500 notification; storage is left to the
        /// base class.
        /// </summary>
        public override BearingUpdate bearingValue
        {
            get
            {
                return base.bearingValue;
            }
            set
            {
                // For a PCR1500 receiver, each bearing update is also reported as a receiver
                // message. This happens before the base setter stores the new value.
                if ((rx.RxType == Receiver.RXTYPE.PCR1500) && (ReceiverMessageReceived != null))
                {
                    ReceiverMessageReceived(this, new EventArgs());
                }

                base.bearingValue = value;
            }
        }

        public override Bearing bearing
        {
            get
            {
                return base.bearing;
            }
            set
            {
                base.bearing = value;
            }
        }

        public override GeographicalLocation location
        {
            get
            {
                return base.location;
            }
            set
            {
                base.location = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        public event EventHandler CompassMessageReceived;
        public event EventHandler GPSVTGMessageReceived;
        public event EventHandler ReceiverMessageReceived;
        public event EventHandler DFMessageReceived;
        public event EventHandler LocationChanged;
        /// <summary>
        /// Raised from MobileRXGetFrequencyReceived with the reply command as sender. It is not
        /// raised when the reported frequency matches.
        /// </summary>
        public event SiteOffFrequencyEventHandler MobileSiteOffFrequency;
        public event EventHandler CompassDiscovered;

        /// <summary>
        /// Write-only switch for the search result. Setting it to true tunes the receiver to the
        /// network frequency and, for an AOR5000, asks for its version, so it is set only after
        /// aorPort holds the sub-port that answered.
        /// </summary>
        private bool AORFound
        {
            set
            {
                aorFound = value;

                if (value)
                {
                    // Both calls address the AOR receiver. They go to the sub-port that was just
                    // found, because aorFound is already true and AORPort no longer moves.
                    SetRXFrequency(OptionsDialog.NetworkFrequency);
                    GetRXVersion();
                }
            }
        }

        /// <summary>
        /// While the receiver has not been found, moves aorPort past any sub-port already claimed
        /// by the compass or GPS. For example, with aorPort 0xF2, gpsPort 0xF2 and compassPort
        /// 0xF3, it returns 0xF4. Once the receiver is found, the stored port is returned
        /// unchanged.
        /// </summary>
        private byte AORPort
        {
            get
            {
                if (!aorFound)
                {
                    // The loop rechecks both ports after each step, so a claimed port reached by
                    // stepping past the other one is skipped as well.
                    while ((aorPort == compassPort) || (aorPort == gpsPort))
                    {
                        aorPort++;
                    }
                }

                return aorPort;
            }
        }

        #region  Icom

        /// <summary>
        /// The queue timer plus the two optional windows. Each window field is cleared by its
        /// FormClosed handler, so null means the window is not open.
        /// </summary>
        private System.Windows.Forms.Timer icomTimer;
        private MobileDataDisplay mobileDataDisplay;
        private CalCompassDlg calCompassDlg;
        private ICOMRXCmdControl icomRXCmdControl;

        /// <summary>
        /// Releases at most one queued ICOM command per tick. A command that has timed out is
        /// retried or dropped, and any other command is sent.
        /// </summary>
        private void icomTimer_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped while the tick runs. A message box in ProcessRXTimedoutCommand
            // runs a modal message loop, and without this pause the timer could fire nested ticks
            // during it.
            icomTimer.Enabled = false;
            Serial6002RXICOMCommand newCmd = icomRXCmdControl.NextCommand();

            if (newCmd != null)
            {
                // sendingBlocked stays set while the timed-out command is handled, and it is
                // released again at the end of this branch whatever the outcome.
                if (newCmd.TimedOut)
                {
                    icomRXCmdControl.sendingBlocked = true;

                    // True means retry: either the command has been sent fewer than two times, or
                    // the user answered Yes to the resend prompt.
                    if (ProcessRXTimedoutCommand(newCmd))
                    {
                        // On the first timeout the command is sent again at once. On a retry the
                        // user asked for, the queue is cleared and the command goes back in with
                        // its send count and timeout flag reset.
                        if (newCmd.nTimesSent < 2)
                        {
                            SendCommand(newCmd);
                        }
                        else
                        {
                            icomRXCmdControl.ClearQueue();
                            newCmd.TimedOut = false;
                            icomRXCmdControl.sendingBlocked = false;
                            newCmd.nTimesSent = 0;
                            SendRXCommand(newCmd);
                        }
                    }
                    else
                    {
                        // If the user declines, every queued ICOM command is dropped along with
                        // the failed one.
                        icomRXCmdControl.ClearQueue();
                    }
                    icomRXCmdControl.sendingBlocked = false;
                }
                else
                {
                    SendCommand(newCmd);
                }
            }
            // Restarts the timer only after the message box has closed, if one was shown.
            icomTimer.Enabled = true;
        }
        #endregion

        /// <summary>
        /// Parses frames of the form port byte, length byte, then that many payload bytes, and
        /// passes each payload byte to SortOutMessage. For example, F2 03 41 42 0D is sub-port 0xF2
        /// with three payload bytes: the state counts 2, 3, 4 and returns to 0 when it reaches 5 (3
        /// + 2).
        /// </summary>
        protected override void ProcessSerialData()
        {
            for (int idx = 0; idx < serialData.nBytesRead; idx++)
            {
                // Any byte from 0xF0 to 0xF4 restarts the frame as a header, even when it appears
                // where a payload byte is expected. Parsing then resumes from that byte.
                if ((serialData.buffer[idx] == 0xF0) || (serialData.buffer[idx] == 0xF1) ||
                    (serialData.buffer[idx] == 0xF2) || (serialData.buffer[idx] == 0xF3) ||
                    (serialData.buffer[idx] == 0xF4))
                {
                    lastPort = serialData.buffer[idx];
                    serialData.state = 0;
                }
                // serialData.state carries across calls, so a frame split between two reads
                // continues where it stopped.
                switch (serialData.state)
                {
                    case 0: //port byte
                        serialData.state++;
                        break;
                    case 1: //size byte
                        // The length byte sizes the sub-port buffer before any payload byte is
                        // stored in it.
                        msgLen = serialData.buffer[idx];
                        SizeArray(idx);
                        serialData.state = 2;
                        break;
                    default:
                        // A byte that arrives after the frame is complete, with no new port byte
                        // before it, only resets the state and is discarded.
                        if (serialData.state < msgLen + 2)
                        {
                            SortOutMessage(lastPort, serialData.buffer[idx]);
                            serialData.state++;
                            if (serialData.state == (msgLen + 2))
                            {
                                serialData.state = 0;
                            }
                        }
                        else
                        {
                            serialData.state = 0;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Makes room in the buffer of the current sub-port for a frame of msgLen bytes. The
        /// parameter k is not used, and a port byte outside 0xF0–0xF4 changes nothing.
        /// </summary>
        private void SizeArray(int k)
        {
            switch (lastPort)
            {
                case 0xF0:
                    {
                        ResizeArray(ref F0Msg, msgLen, idxF0);
                    }
                    break;

                case 0xF1:
                    {
                        ResizeArray(ref F1Msg, msgLen, idxF1);
                    }
                    break;

                case 0xF2:
                    {
                        ResizeArray(ref F2Msg, msgLen, idxF2);
                    }
                    break;

                case 0xF3:
                    {
                        ResizeArray(ref F3Msg, msgLen, idxF3);
                    }
                    break;

                case 0xF4:
                    {
                        ResizeArray(ref F4Msg, msgLen, idxF4);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// When no message is in progress (index 0), the buffer becomes exactly len bytes.
        /// Otherwise it grows by len, so the partial message is kept and the next frame can extend
        /// it. For example, 5 bytes stored and a new 4-byte frame gives a larger buffer with the
        /// first 5 bytes intact.
        /// </summary>
        private void ResizeArray(ref byte[] a, int len, int index)
        {
            if (index == 0)
            {
                Array.Resize(ref a, len);
            }
            else
            {
                Array.Resize(ref a, a.Length + len);
            }
        }

        /// <summary>
        /// Opens the serial port if it is not already open and marks the site connected. If the
        /// port is already open, it returns true without touching Status.
        /// </summary>
        public override bool Connect()
        {
            if (!COMPort.ComPort.IsOpen)
            {
                try
                {
                    COMPort.ComPort.Open();
                    Status = Site.SiteStatus.CONNECTED;
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to open port " + ((DopCom)COMPort).PortName.ToString() + "\nCheck to see if another application is using it",
                        "COM Port Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Appends one payload byte to the message of its sub-port, and when the terminator
        /// arrives, trims the buffer and decodes it. Sub-port 0xF1 ends on 0xFD, and the others end
        /// on carriage return. The return value is not used by ProcessSerialData.
        /// </summary>
        private bool SortOutMessage(uint port, byte ch)
        {
            //Received Data on  some port
            Status = Site.SiteStatus.CONNECTED;

            // Line feeds never enter a buffer. This is why CR-LF terminated sentences end at the
            // CR.
            if (ch == 10)
            {
                return true; //ignore LF Char
            }

            switch (port)
            {
                case 0xF0:
                    {
                        // If the buffer is already full, the write position is reset and the byte
                        // is dropped instead of being written out of range.
                        if (idxF0 >= F0Msg.Length)
                        {
                            idxF0 = 0;
                            return true;
                        }

                        // The terminator is stored as the last byte, and the buffer is cut to the
                        // message length. Decoders therefore see exactly the received message,
                        // including the CR.
                        if (ch == 13)
                        {
                            F0Msg[idxF0] = ch;
                            Array.Resize(ref F0Msg, idxF0 + 1);

                            // DFMessageReceived fires for every complete message on 0xF0, before
                            // decoding, whether or not the message then decodes.
                            if (DFMessageReceived != null)
                            {
                                DFMessageReceived(this, new System.EventArgs());
                            }

                            FigureOutWhichMsg(F0Msg, 0xF0);
                            idxF0 = 0; //Reset to 0
                        }
                        else
                        {
                            F0Msg[idxF0] = ch;
                            idxF0++;
                        }
                    }
                    break;

                case 0xF1:
                    {
                        if (idxF1 >= F1Msg.Length)
                        {
                            idxF1 = 0;
                            return true;
                        }

                        // Sub-port 0xF1 messages end on 0xFD, and ReceiverMessageReceived is
                        // raised before the message is decoded.
                        if (ch == 0xFD)
                        {
                            F1Msg[idxF1] = ch;
                            Array.Resize(ref F1Msg, idxF1 + 1);

                            if (ReceiverMessageReceived != null)
                            {
                                ReceiverMessageReceived(this, new System.EventArgs());
                            }

                            FigureOutWhichMsg(F1Msg, 0xF1);
                            idxF1 = 0; //reset to 0
                        }
                        else
                        {
                            F1Msg[idxF1] = ch;
                            idxF1++;
                        }
                    }
                    break;

                case 0xF2:
                    {
                        if (idxF2 >= F2Msg.Length)
                        {
                            idxF2 = 0;
                            return true;
                        }

                        if (ch == 13)
                        {
                            F2Msg[idxF2] = ch;
                            Array.Resize(ref F2Msg, idxF2 + 1);

                            FigureOutWhichMsg(F2Msg, 0xF2);
                            idxF2 = 0;
                            return false;
                        }
                        else
                        {
                            F2Msg[idxF2] = ch;
                            idxF2++;
                            // On sub-ports 0xF2–0xF4 a full buffer grows by one byte, so a
                            // sentence longer than the frame size still has room for its CR.
                            if (idxF2 == F2Msg.Length)
                            {
                                Array.Resize(ref F2Msg, idxF2 + 1);
                            }
                        }
                    }
                    break;

                case 0xF3:
                    {
                        if (idxF3 >= F3Msg.Length)
                        {
                            idxF3 = 0;
                            return true;
                        }

                        if (ch == 13)
                        {
                            F3Msg[idxF3] = ch;
                            Array.Resize(ref F3Msg, idxF3 + 1);

                            FigureOutWhichMsg(F3Msg, 0xF3);
                            idxF3 = 0;
                            return false;
                        }
                        else
                        {
                            F3Msg[idxF3] = ch;
                            idxF3++;
                            if (idxF3 == F3Msg.Length)
                            {
                                Array.Resize(ref F3Msg, idxF3 + 1);
                            }
                        }
                    }
                    break;

                case 0xF4:
                    {
                        if (idxF4 >= F4Msg.Length)
                        {
                            idxF4 = 0;
                            return true;
                        }

                        if (ch == 13)
                        {
                            F4Msg[idxF4] = ch;
                            Array.Resize(ref F4Msg, idxF4 + 1);

                            FigureOutWhichMsg(F4Msg, 0xF4);
                            idxF4 = 0;

                            return false;
                        }
                        else
                        {
                            F4Msg[idxF4] = ch;
                            idxF4++;
                            if (idxF4 == F4Msg.Length)
                            {
                                Array.Resize(ref F4Msg, idxF4 + 1);
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
            // Sub-ports 0xF0 and 0xF1 reach this return as well after they finish a message, so
            // false does not mean that nothing was decoded.
            return false;
        }

        /// <summary>
        /// Hands a finished message first to the pending commands, and only if none accepts it, to
        /// the unsolicited decoders chosen by sub-port. A message that no command claims, and whose
        /// sub-port and content fit no branch, is ignored.
        /// </summary>
        private void FigureOutWhichMsg(byte[] theMsg, byte whichPort)
        {
            bool decoded = false;

            //Loop until the command list has a matching command
            //or the command list is empty

            System.Text.StringBuilder theMessage;

            //Build a regular string for easier comparison of message type
            foreach (CommandData cmdData in CommandList)
            {
                theMessage = new System.Text.StringBuilder();
                foreach (byte b in theMsg)
                {
                    theMessage.Append((char)b);
                }
                theMessage.ToString();

                // The first pending command whose Decode accepts the bytes owns the reply.
                // Commands are tried in list order.
                if (cmdData.command.Decode(theMsg))
                {
                    // The command is removed before its completion handler runs, so a handler that
                    // sends the same command again adds a new entry instead of finding the old
                    // one.
                    CommandList.Remove(cmdData);
                    cmdData.command.OnCommandReceived();
                    decoded = true;
                    if ((cmdData.command as Serial6002RXAORCommand) != null)
                    {
                        if (ReceiverMessageReceived != null)
                        {
                            ReceiverMessageReceived(this, new EventArgs());
                        }
                    }

                    if ((cmdData.command as Serial6002RXICOMCommand) != null)
                    {
                        cmdData.command.rcvd = true;
                    }

                    // The loop stops right after the removal, so the enumeration never continues
                    // over the changed collection.
                    break;
                }
            }
            if (!decoded)
            {
                theMessage = new System.Text.StringBuilder();
                foreach (byte b in theMsg)
                {
                    theMessage.Append((char)b);
                }
                string tempMsg = theMessage.ToString();
                // On 0xF0, unclaimed messages are bearing reports. All other sub-ports above 0xF1
                // are searched for NMEA sentence types by their text.
                if (whichPort == 0xF0)
                {
                    if (dfBearingMessage.Decode(theMsg))
                    {
                        if (mobileDataDisplay != null)
                        {
                            mobileDataDisplay.Bearing = dfBearingMessage.Bearing;
                        }
                        // No bearing update is produced while heading is negative. Otherwise the
                        // relative bearing is turned into a true bearing: a relative bearing of
                        // 300 with heading 90 gives 390, which wraps to 30.
                        if (heading >= 0)
                        {
                            double trueBearing = dfBearingMessage.Bearing + heading;
                            if (trueBearing >= 360)
                            {
                                trueBearing -= 360;
                            }
                            // Rounding is away from zero, so a true bearing of 29.5 becomes 30.
                            // The S-meter value is carried along with the bearing.
                            bearingValue = new BearingUpdate((int)Math.Round(trueBearing, MidpointRounding.AwayFromZero),
                                dfBearingMessage.SMeter);
                            // After each bearing, the receiver is asked for its frequency without
                            // a timeout handler. For AOR receivers this happens only once the
                            // receiver has been found.
                            if (rx.RxType == Receiver.RXTYPE.ICOM)
                            {
                                SendRXGetFrequencyCmd(false);
                            }
                            else
                            {
                                if (((rx.RxType == Receiver.RXTYPE.AOR5000) || (rx.RxType == Receiver.RXTYPE.AOR8600)) && aorFound)
                                {
                                    SendRXGetFrequencyCmd(false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Sentences from 0xF1 fall through unhandled here. GGA is checked first, then
                    // VTG, then HDM.
                    if (whichPort > 0xF1)
                    {
                        if (tempMsg.Contains("GGA"))
                        {
                            //GPSGGA Messages
                            if (gpsGGAMessage.Decode(theMsg))
                            {
                                location = new GeographicalLocation(gpsGGAMessage.Latitude, gpsGGAMessage.Longitude);
                                altitude = gpsGGAMessage.Altitude;
                                if (mobileDataDisplay != null)
                                {
                                    mobileDataDisplay.GeoLocation = location;
                                }
                                visible = true;
                                if (LocationChanged != null)
                                {
                                    LocationChanged(this, new EventArgs());
                                }
                                // The GPS sub-port is recorded only after a sentence decodes,
                                // which keeps the AOR search off that port.
                                gpsPort = lastPort;
                            }
                        }
                        else
                        {
                            if (tempMsg.Contains("VTG"))
                            {
                                if (gpsVTGMessage.Decode(theMsg))
                                {
                                    speed = gpsVTGMessage.Speed;
                                    if (mobileDataDisplay != null)
                                    {
                                        mobileDataDisplay.Speed = speed;
                                        mobileDataDisplay.GPSHeading = gpsVTGMessage.TrueHeading;
                                    }
                                    // With a compass fitted and enabled, the GPS track replaces
                                    // the heading only above 4.0, and the compass supplies it at
                                    // lower speed. With the compass disabled, every VTG track is
                                    // used. Without a compass, the track is used above 1.0, so a
                                    // stationary vehicle keeps its last heading.
                                    if (compassPresent)
                                    {
                                        if (OptionsDialog.CompassDisabled)
                                        {
                                            Heading = gpsVTGMessage.TrueHeading;
                                        }
                                        else
                                        {
                                            if (speed > 4.0)
                                            {
                                                Heading = gpsVTGMessage.TrueHeading;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (speed > 1.0)
                                        {
                                            Heading = gpsVTGMessage.TrueHeading;
                                        }
                                    }
                                    if (GPSVTGMessageReceived != null)
                                    {
                                        GPSVTGMessageReceived(this, new EventArgs());
                                    }
                                    gpsPort = lastPort;
                                }
                            }
                            else
                            {
                                if (tempMsg.Contains("HDM"))
                                {
                                    if (compassMessage.Decode(theMsg))
                                    {
                                        // The declination comes from the last GGA position and
                                        // altitude. CalcDeclination returns 0 if the coefficient
                                        // file is missing.
                                        double dec = CalcDeclination(altitude, location.latitude.Value, location.longitude.Value,
                                            Application.StartupPath + "\\WMM.COF");
                                        // Converts radians to degrees. For example, 0.2 rad
                                        // becomes about 11.46°, so a magnetic heading of 100 gives
                                        // a heading of about 111.46.
                                        dec *= 180 / Math.PI;
                                        if (mobileDataDisplay != null)
                                        {
                                            mobileDataDisplay.Compass = compassMessage.MagneticHeading;
                                            mobileDataDisplay.Declination = dec;
                                        }
                                        // The first HDM sentence that decodes marks the compass as
                                        // present and raises CompassDiscovered once.
                                        if (!compassPresent)
                                        {
                                            compassPresent = true;
                                            if (CompassDiscovered != null)
                                            {
                                                CompassDiscovered(this, new EventArgs());
                                            }
                                        }
                                        if (!OptionsDialog.CompassDisabled)
                                        {
                                            // The compass sets the heading only below 4.0, which
                                            // mirrors the VTG rule above. A magnetic heading of
                                            // exactly 800 is never applied.
                                            if (speed < 4.0)
                                            {
                                                if (compassMessage.MagneticHeading != 800)
                                                {
                                                    Heading = compassMessage.MagneticHeading + dec;
                                                }
                                            }
                                        }
                                        if (CompassMessageReceived != null)
                                        {
                                            CompassMessageReceived(this, new EventArgs());
                                        }
                                    }
                                    // Unlike the GPS port, the compass port is recorded for any
                                    // sentence that contains HDM, even one whose decode failed.
                                    compassPort = lastPort;
                                }
                            }
                        } //Not Decoded Messages
                    }
                }
            }
        }
        /// <summary>
        /// Registers the command in CommandList so its reply can be matched, then writes it in
        /// frames of up to 15 payload bytes, each with the port byte and length byte in front. If
        /// the site is disabled or the port is closed, nothing is sent or registered.
        /// </summary>
        protected void SendCommand(Serial6002Command cmd)
        {
            if (enabled && COMPort.ComPort.IsOpen)
            {
                // Every send counts toward nTimesSent. The timeout handlers compare it with 2 to
                // choose between an automatic resend and asking the user.
                cmd.nTimesSent++;
                cmd.TimedOut = false;
                CommandData newCmdData = new CommandData(cmd);
                // The command is added before any bytes are written, so even a very fast reply
                // finds it in the list.
                CommandList.Add(newCmdData);

                byte[] cmdString;
                int nBytes;
                int idx = -1;

                // For a 20-byte command, the first frame has 17 bytes (port, 15, 15 payload
                // bytes), and the second has 7 bytes (port, 5, 5 payload bytes).
                for (nBytes = cmd.txCmd.Length; nBytes > 0; nBytes -= 15)
                {
                    if (nBytes < 15)
                    {
                        cmdString = new byte[nBytes + 2];
                    }
                    else
                    {
                        cmdString = new byte[17];
                    }

                    cmdString[0] = cmd.FPort;
                    cmdString[1] = (byte)(cmdString.Length - 2);

                    // idx runs over txCmd across all frames, so each frame continues from the byte
                    // after the previous one.
                    for (int i = 0; i < cmdString[1]; i++)
                    {
                        cmdString[i + 2] = cmd.txCmd[++idx];
                    }

                    ((DopCom)COMPort).Write(cmdString, 0, cmdString.Length);
                }
            }
        }

        private void SendDFCommand(Serial6002DFCommand cmd)
        {
            SendCommand(cmd);
        }

        /// <summary>
        /// ICOM commands are only queued, and icomTimer_Tick sends them later. The queue takes them
        /// only while the site is enabled and connected; otherwise the command is dropped.
        /// </summary>
        private void SendRXCommand(Serial6002RXICOMCommand cmd)
        {
            // checkOperationTimer is paused around the hand-off and restarted only if it was
            // running before. A stopped timer stays stopped.
            bool timerEnabled = checkOperationTimer.Enabled;
            if (timerEnabled)
            {
                checkOperationTimer.Stop();
            }

            if (enabled && (Status == Site.SiteStatus.CONNECTED))
            {
                icomRXCmdControl.AddCommandToQueue(cmd);
            }

            if (timerEnabled)
            {
                checkOperationTimer.Start();
            }
        }

        /// <summary>
        /// Non-ICOM receiver commands skip the queue and are written at once through SendCommand,
        /// with the same pause of checkOperationTimer.
        /// </summary>
        private void SendRXCommand(Serial6002RXCommand cmd)
        {
            bool timerEnabled = checkOperationTimer.Enabled;
            if (timerEnabled)
            {
                checkOperationTimer.Stop();
            }

            SendCommand(cmd);

            if (timerEnabled)
            {
                checkOperationTimer.Start();
            }
        }

        /// <summary>
        /// Builds a DF command from its number. Three numbers get their own command types with
        /// reply handlers and the retry handler; every other number, listed or not, becomes a plain
        /// command. All of them use dfCmdTimeOut.
        /// </summary>
        public override void SendDFCommand(uint cmdNumber)
        {
            Serial6002DFCommand newCmd;

            switch (cmdNumber)
            {
                case 982: //mCmdHardware:
                    {
                        newCmd = new Serial6002CmdDFHardware();
                        newCmd.CommandReceived += new SerialCommand.CommandEventHandler(HW_CommandReceived);
                        newCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(DF_CommandTimedOut);
                        break;
                    }
                case 983: //mCmdSoftware:
                    {
                        newCmd = new Serial6002CmdDFSoftware();
                        newCmd.CommandReceived += new SerialCommand.CommandEventHandler(SW_CommandReceived);
                        newCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(DF_CommandTimedOut);
                        break;
                    }
                case 997: //mCmdPanel:
                    {
                        newCmd = new Serial6002CmdDFPanel();
                        newCmd.CommandReceived += new SerialCommand.CommandEventHandler(Panel_CommandReceived);
                        newCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(DF_CommandTimedOut);
                        break;
                    }
                case 672: //mCmdNetworkID:
                    {
                        newCmd = new Serial6002DFCommand(cmdNumber);
                        break;
                    }
                case 673: //mCmdNetworkRqstMask:
                    {
                        newCmd = new Serial6002DFCommand(cmdNumber);
                        break;
                    }
                case 674: //mCmdNetworkAlertMask:
                    {
                        newCmd = new Serial6002DFCommand(cmdNumber);
                        break;
                    }
                case 998: //mCmdSetAll:
                    {
                        newCmd = new Serial6002DFCommand(cmdNumber);
                        break;
                    }
                case 999: //mCmdLocal:
                    {
                        newCmd = new Serial6002DFCommand(cmdNumber);
                        break;
                    }
                default:
                    {
                        newCmd = new Serial6002DFCommand(cmdNumber);
                        break;
                    }
            }
            newCmd.timeOut = dfCmdTimeOut;
            SendDFCommand(newCmd);
        }

        /// <summary>
        /// Reply handlers copy the decoded values from the command that sent the event into the
        /// site state.
        /// </summary>
        private void HW_CommandReceived(object sender, System.EventArgs e)
        {
            Serial6002CmdDFHardware hwCmd = (Serial6002CmdDFHardware)sender;

            hwRevision = hwCmd.Revision;
        }

        private void SW_CommandReceived(object sender, System.EventArgs e)
        {
            Serial6002CmdDFSoftware swCmd = (Serial6002CmdDFSoftware)sender;

            swRevision = swCmd.Revision;
        }

        /// <summary>
        /// Copies the panel settings into df.dfSettings, then notifies the base through
        /// OnDFPanelUpdateReceived.
        /// </summary>
        private void Panel_CommandReceived(object sender, System.EventArgs e)
        {
            Serial6002CmdDFPanel panelCmd = (Serial6002CmdDFPanel)sender;

            df.dfSettings.attenuatorOn = panelCmd.Attenuator;
            df.dfSettings.averages = panelCmd.Averages;
            df.dfSettings.dimDisplay = panelCmd.Dimmed;
            df.dfSettings.sweepRate = panelCmd.SweepRate;
            OnDFPanelUpdateReceived();
        }

        /// <summary>
        /// The first timeout sends the command again. After that, the user is asked whether to
        /// resend only while the site is connected, and a No marks the site DOWN. If the site is
        /// not connected, the command is simply dropped.
        /// </summary>
        private void DF_CommandTimedOut(object sender, EventArgs e)
        {
            Serial6002DFCommand timedOutCmd = sender as Serial6002DFCommand;
            if (timedOutCmd.nTimesSent < 2)
            {
                SendDFCommand(timedOutCmd);
            }
            else
            {
                if (Status == Site.SiteStatus.CONNECTED)
                {
                    if (MessageBox.Show("The direction finder did not respond to the " +
                        timedOutCmd.Name + " command.\n Would you like to resend the command", "DF Communication Error",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        SendDFCommand(timedOutCmd);
                    }
                    else
                    {
                        Status = Site.SiteStatus.DOWN;
                    }
                }
            }
        }

        /// <summary>
        /// Sends command 998, waits 300 ms on the calling thread, then sends the receiver type's
        /// enum value as a DF command number.
        /// </summary>
        public override void SetDFToDefault()
        {
            SendDFCommand(998); //mCmdSetAll
            System.Threading.Thread.Sleep(300);
            SendDFCommand((uint)rx.RxType);
        }

        /// <summary>
        /// Does nothing when the frequency has not changed. Otherwise it records the frequency,
        /// builds a set-frequency command for ICOM, AOR5000 or AOR8600, and sends nothing for any
        /// other type.
        /// </summary>
        public override void SetRXFrequency(double frequency)
        {
            if (rx.Frequency != frequency)
            {
                rx.Frequency = frequency;
                if (rx.RxType == Receiver.RXTYPE.ICOM)
                {
                    Serial6002RXICOMPlainCommand changeFrequencyCmd = new Serial6002RXICOMPlainCommand(rx.Address, rx.FrequencyCommand);
                    changeFrequencyCmd.Name = "Set Frequency";
                    SendRXCommand(changeFrequencyCmd);
                }
                else
                {
                    if (rx.RxType == Receiver.RXTYPE.AOR5000)
                    {
                        rx.Frequency = frequency;
                        // The command goes to AORPort. While the receiver has not been found, a
                        // timeout moves the search on to the next sub-port through
                        // AORSearch_CommandTimedOut.
                        Serial6002RXAORSetFrequency setFreqCmd = new Serial6002RXAORSetFrequency(rx.FrequencyCommand, AORPort);
                        if (!aorFound)
                        {
                            setFreqCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(AORSearch_CommandTimedOut);
                        }
                        SendRXCommand(setFreqCmd);
                    }
                    else
                    {
                        if (rx.RxType == Receiver.RXTYPE.AOR8600)
                        {
                            Serial6002RXAORSetFrequency setFreqCmd = new Serial6002RXAORSetFrequency(rx.FrequencyCommand, AORPort);
                            if (!aorFound)
                            {
                                setFreqCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(AORSearch_CommandTimedOut);
                            }
                            SendRXCommand(setFreqCmd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the receiver for its frequency, and MobileRXGetFrequencyReceived handles the reply.
        /// For AOR receivers the timeout behaviour depends on the search state; ICOM commands get
        /// no timeout handler here.
        /// </summary>
        public override void SendRXGetFrequencyCmd(bool timeout)
        {
            switch (rx.RxType)
            {
                case Receiver.RXTYPE.ICOM:
                    {
                        Serial6002RXICOMGetFrequencyCommand rxCmd = new Serial6002RXICOMGetFrequencyCommand(rx.Address);
                        rxCmd.CommandReceived += new SerialCommand.CommandEventHandler(MobileRXGetFrequencyReceived);
                        SendRXCommand(rxCmd);
                        break;
                    }
                case Receiver.RXTYPE.AOR5000:
                case Receiver.RXTYPE.AOR8600:
                    {
                        Serial6002RXAORGetFrequencyCommand rxCmd = new Serial6002RXAORGetFrequencyCommand(AORPort);
                        rxCmd.CommandReceived += new SerialCommand.CommandEventHandler(MobileRXGetFrequencyReceived);
                        // Once the receiver has been found, a timeout is handled only if the
                        // caller asked for it. Before that, every timeout feeds the port search.
                        if (aorFound)
                        {
                            if (timeout)
                            {
                                rxCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledRXCommandTimedOut);
                            }
                        }
                        else
                        {
                            rxCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(AORSearch_CommandTimedOut);
                        }
                        SendRXCommand(rxCmd);
                        break;
                    }
            }
        }

        /// <summary>
        /// Each sub-port gets two sends. After that the search moves to the next free sub-port up
        /// to 0xF4. If none answers and the site is connected, the user can retry from 0xF2 or mark
        /// the site DOWN.
        /// </summary>
        private void AORSearch_CommandTimedOut(object sender, EventArgs e)
        {
            Serial6002RXAORCommand timedOutCmd = sender as Serial6002RXAORCommand;
            if (timedOutCmd.nTimesSent < 2)
            {
                SendRXCommand(timedOutCmd);
            }
            else
            {
                if (aorPort < 0xF4)
                {
                    aorPort++;
                    // aorPort has just been incremented, and reading AORPort may move it further
                    // past the GPS or compass port before the command is sent again.
                    timedOutCmd.FPort = AORPort;
                    SendRXCommand(timedOutCmd);
                }
                else
                {
                    if (Status == Site.SiteStatus.CONNECTED)
                    {
                        if (MessageBox.Show("Cannot find AOR receiver.\r\nCheck receiver power and connnection on the DDF6002", "Receiver Error",
                            MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                        {
                            aorPort = 0xF2;
                            SendRXGetFrequencyCmd();
                        }
                        else
                        {
                            Status = Site.SiteStatus.DOWN;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a frequency reply. An AOR reply also fixes aorPort to the sub-port the reply
        /// came on and marks the receiver found, which tunes it and asks for its version.
        /// </summary>
        private void MobileRXGetFrequencyReceived(object sender, EventArgs e)
        {
            double freq;
            if (sender is Serial6002RXICOMGetFrequencyCommand)
            {
                freq = (sender as Serial6002RXICOMGetFrequencyCommand).Frequency;
            }
            else
            {
                freq = (sender as Serial6002RXAORGetFrequencyCommand).Frequency;
                aorPort = lastPort;
                AORFound = true;
            }
            // checkOperationTimer is started on every frequency reply, whatever its state before.
            checkOperationTimer.Start();
            // The reply is rounded to six decimals before the comparison, so 146.5200004 counts as
            // 146.52 and is on frequency.
            if (OptionsDialog.NetworkFrequency == Math.Round(freq, 6))
            {
                SiteOnFrequency = true;
            }
            else
            {
                SiteOnFrequency = false;
            }

            if (!SiteOnFrequency)
            {
                if (MobileSiteOffFrequency != null)
                {
                    MobileSiteOffFrequency(sender, new MobileFreqChangeEventArgs(freq));
                }
            }
        }

        /// <summary>
        /// The sender's static type is Serial6002RXCommand, so this calls the overload that sends
        /// the command again itself.
        /// </summary>
        protected override void PolledRXCommandTimedOut(object sender, EventArgs e)
        {
            Serial6002RXCommand timedOutCmd = sender as Serial6002RXCommand;
            ProcessRXTimedoutCommand(timedOutCmd);
        }

        /// <summary>
        /// Only decides whether to retry, without sending. It returns true after fewer than two
        /// sends, or when a connected site's user answers Yes; icomTimer_Tick does the resend.
        /// </summary>
        private bool ProcessRXTimedoutCommand(Serial6002RXICOMCommand c)
        {
            if (c.nTimesSent < 2)
            {
                return true;
            }
            if (Status == Site.SiteStatus.CONNECTED)
            {
                if (MessageBox.Show("Local receiver did not respond to the last " + c.Name + " command.\nWould you like to resend the command",
                    "Receiver Communications Error", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the ICOM overload, this one sends the command again before returning true. It
        /// returns false without a prompt once the site is not connected.
        /// </summary>
        private bool ProcessRXTimedoutCommand(Serial6002RXCommand c)
        {
            if (c.nTimesSent < 2)
            {
                SendRXCommand(c);
                return true;
            }
            else
            {
                if (Status == Site.SiteStatus.CONNECTED)
                {
                    if (MessageBox.Show("Local receiver did not respond to the last " + c.Name + " command.\nWould you like to resend the command",
                        "Receiver Communications Error", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        SendRXCommand(c);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The setter stores the setting, sends it in the receiver's command form, and marks the
        /// mission file changed even for receiver types that send nothing.
        /// </summary>
        public override int RXSquelch
        {
            get
            {
                return base.RXSquelch;
            }
            set
            {
                rx.SquelchSetting = value;
                switch (rx.RxType)
                {
                    case Receiver.RXTYPE.ICOM:
                        {
                            Serial6002RXICOMPlainCommand setSquelchCmd = new Serial6002RXICOMPlainCommand(rx.Address, rx.SquelchCommand);
                            SendRXCommand(setSquelchCmd);
                            break;
                        }
                    case Receiver.RXTYPE.AOR5000:
                        {
                            // AOR squelch and volume go to the aorPort field directly rather than
                            // through AORPort, so before the search ends they use the port as last
                            // set.
                            Serial6002RXAOR5000SetSquelch setSquelchCmd = new Serial6002RXAOR5000SetSquelch(rx.SquelchCommand, aorPort);
                            setSquelchCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledRXCommandTimedOut);
                            SendRXCommand(setSquelchCmd);
                            break;
                        }
                    case Receiver.RXTYPE.AOR8600:
                        {
                            Serial6002RXAOR8600SetSquelch setSquelchCmd = new Serial6002RXAOR8600SetSquelch(rx.SquelchCommand, aorPort);
                            setSquelchCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledRXCommandTimedOut);
                            SendRXCommand(setSquelchCmd);
                            break;
                        }
                    default:
                        break;
                }
                OptionsDialog.MissionFileChanged = true;
            }
        }

        /// <summary>
        /// Same pattern as RXSquelch, applied to the volume setting.
        /// </summary>
        public override int RXVolume
        {
            get
            {
                return base.RXVolume;
            }
            set
            {
                rx.VolumeSetting = value;
                switch (rx.RxType)
                {
                    case Receiver.RXTYPE.ICOM:
                        {
                            Serial6002RXICOMPlainCommand setVolumeCmd = new Serial6002RXICOMPlainCommand(rx.Address, rx.VolumeCommand);
                            SendRXCommand(setVolumeCmd);
                            break;
                        }
                    case Receiver.RXTYPE.AOR5000:
                        {
                            Serial6002RXAOR5000SetVolume setVolumeCmd = new Serial6002RXAOR5000SetVolume(rx.VolumeCommand, aorPort);
                            setVolumeCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledRXCommandTimedOut);
                            SendRXCommand(setVolumeCmd);
                            break;
                        }
                    case Receiver.RXTYPE.AOR8600:
                        {
                            Serial6002RXAOR8600SetVolume setVolumeCmd = new Serial6002RXAOR8600SetVolume(rx.VolumeCommand, aorPort);
                            setVolumeCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledRXCommandTimedOut);
                            SendRXCommand(setVolumeCmd);
                            break;
                        }
                    default:
                        break;
                }
                OptionsDialog.MissionFileChanged = true;
            }
        }

        /// <summary>
        /// Only the AOR5000 has a version query. The reply is stored on the receiver object.
        /// </summary>
        public override void GetRXVersion()
        {
            if (rx.RxType == Receiver.RXTYPE.AOR5000)
            {
                Serial6002RXAOR5000GetVersion getVersionCmd = new Serial6002RXAOR5000GetVersion(aorPort);
                getVersionCmd.CommandReceived += new SerialCommand.CommandEventHandler(versionCmd_CommandReceived);
                getVersionCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(PolledRXCommandTimedOut);
                SendRXCommand(getVersionCmd);
            }
        }

        /// <summary>
        /// The cast assumes rx is a ReceiverAOR5000, which holds because only GetRXVersion attaches
        /// this handler, and only for that type.
        /// </summary>
        private void versionCmd_CommandReceived(object sender, EventArgs e)
        {
            ((ReceiverAOR5000)rx).Version = (sender as Serial6002RXAOR5000GetVersion).Version;
        }

        /// <summary>
        /// Opens at most one data display at a time. The closed handler clears the field, so a
        /// later call opens a new one.
        /// </summary>
        public void ShowMobileDataDisplay()
        {
            if (mobileDataDisplay == null)
            {
                mobileDataDisplay = new MobileDataDisplay();
                mobileDataDisplay.FormClosed += new FormClosedEventHandler(mobileDataDisplay_FormClosed);
                mobileDataDisplay.Show();
            }
        }

        void mobileDataDisplay_FormClosed(object sender, FormClosedEventArgs e)
        {
            mobileDataDisplay = null;
        }

        /// <summary>
        /// Sends one calibration step to the compass sub-port with a 2000 ms timeout. Nothing is
        /// sent until an HDM sentence has shown a compass is present.
        /// </summary>
        public void CalibrateCompass()
        {

            if (compassPresent)
            {
                SerialCalCompassCommand calCompassCmd = new SerialCalCompassCommand(compassPort);
                calCompassCmd.CommandReceived += new SerialCommand.CommandEventHandler(CompassCal_CommandReceived);
                calCompassCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(CompassCal_CommandTimedOut);
                calCompassCmd.timeOut = 2000;
                SendCommand(calCompassCmd);
            }
        }

        /// <summary>
        /// Aborts the calibration, closes the dialog, and reports the timeout. Closing the dialog
        /// also runs its FormClosed handler, which sends the stop command and clears the field.
        /// </summary>
        private void CompassCal_CommandTimedOut(object sender, EventArgs e)
        {

            SendCommand(new SerialAbortCompasCalibrationCmd(compassPort));
            if (calCompassDlg != null)
            {
                calCompassDlg.Close();
            }
            MessageBox.Show("Compass did not respond to " +
                (sender as Serial6002Command).Name + " command.\r\n" +
                " Compass calibration terminated", "Compass Calibration Error");
        }

        /// <summary>
        /// Opens the calibration dialog on the first reply. Later replies either show the next
        /// position to turn to, or, when NextPos is "Done", show the noise score and magnetic
        /// environment and finish the dialog.
        /// </summary>
        private void CompassCal_CommandReceived(object sender, EventArgs e)
        {
            SerialCalCompassCommand calCompassCmd = sender as SerialCalCompassCommand;
            if (calCompassDlg == null)
            {
                calCompassDlg = new CalCompassDlg();
                calCompassDlg.Continue += new EventHandler(calCompassDlg_Continue);
                calCompassDlg.FormClosed += new FormClosedEventHandler(calCompassDlg_FormClosed);
                calCompassDlg.Abort += new EventHandler(calCompassDlg_Abort);
                calCompassDlg.Show();
            }
            if (calCompassCmd.NextPos == "Done")
            {
                calCompassDlg.NoiseScore = calCompassCmd.NoiseScore;
                calCompassDlg.MagneticEnvironment = calCompassCmd.MagEnvironment;
                calCompassDlg.CalibrationComplete();
            }
            else
            {
                calCompassDlg.Heading = calCompassCmd.NextPos;
            }
        }

        void calCompassDlg_Abort(object sender, EventArgs e)
        {
            SendCommand(new SerialAbortCompasCalibrationCmd(compassPort));
        }

        /// <summary>
        /// Closing the dialog by any route sends a stop command and clears the field, so the next
        /// calibration creates a new dialog.
        /// </summary>
        void calCompassDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            SendCommand(new SerialStopCompassCalibrationCmd(compassPort));
            calCompassDlg = null;
        }

        /// <summary>
        /// Each Continue from the user sends the next calibration step. The dialog then advances
        /// through the replies it receives.
        /// </summary>
        void calCompassDlg_Continue(object sender, EventArgs e)
        {
            CalibrateCompass();
        }

        /// <summary>
        /// Collection starts only while the site is enabled. Ending always runs the base logic and
        /// then sends DF command 980.
        /// </summary>
        public override void StartBearingDataCollection()
        {
            if (enabled)
            {
                base.StartBearingDataCollection();
            }
        }

        public override void EndBearingDataCollection()
        {
            base.EndBearingDataCollection();
            SendDFCommand(980);
        }

        /// <summary>
        /// Adds the heading with one decimal to each log line, so a heading of 123.456 is logged as
        /// 123.5 after a tab.
        /// </summary>
        protected override string MakeLogString(Bearing value)
        {
            return base.MakeLogString(value) + "\t" + heading.ToString("0.0");
        }

        protected override void FillInPlaybackRecord(ref PlaybackRecord p)
        {
            base.FillInPlaybackRecord(ref p);
            // Heading is stored as a whole number rounded away from zero, so 45.5 becomes 46.
            p.heading = (int)Math.Round(heading, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Receivers selected on this site are treated as confirmed at once.
        /// </summary>
        public override void SetReceiver(Receiver.RXTYPE rxType)
        {
            base.SetReceiver(rxType);
            rx.confirmed = true;
        }

        /// <summary>
        /// Clears the queued ICOM commands first, so nothing queued is released after the base
        /// disconnects.
        /// </summary>
        public override bool Disconnect(bool quitting)
        {
            icomRXCmdControl.ClearQueue();
            return base.Disconnect(quitting);
        }

        /// <summary>
        /// Computes the magnetic declination (in radians) at the given altitude (metres),
        /// latitude and longitude (degrees) from the spherical harmonic model in the given file.
        /// </summary>
        public static double CalcDeclination(double alt, double glat, double glon, string FileName)
        {
            // Model terms up to degree and order 12. g coefficients are stored at [m, n] and h
            // coefficients at [n, m - 1], so one 13×13 matrix holds both.
            double[,] coef = new double[13, 13];
            double[,] secular = new double[13, 13];
            double[,] timeCoef = new double[13, 13];
            // Holds the Schmidt normalisation factors, flattened at n + m * 13. Later in the
            // method the same array is reused for the normalised Legendre values.
            double[] snorm = new double[169];
            double[] fn = new double[13];
            double[] fm = new double[13];
            double[,] k = new double[13, 13];
            double epoch = 1995;

            // Without the file the method logs the problem and returns 0, so the heading gets no
            // correction.
            if (!File.Exists(FileName))
            {
                DataLogger.WriteErrorMesage("File Missing", "LocalMobileSite", "CalcDeclination");
                return 0;
            }

            int n, m;

            try
            {
                using (StreamReader reader = new StreamReader(FileName))
                {
                    coef[0, 0] = 0;
                    secular[0, 0] = 0;

                    //Header line holds the model epoch
                    string line = reader.ReadLine();
                    // The epoch is the six characters that start at the first digit of the header
                    // line. A header with no digit keeps the default epoch.
                    int firstDigit = 0;
                    bool digitFound = false;
                    foreach (char ch in line)
                    {
                        if (ch >= '0' && ch <= '9')
                        {
                            digitFound = true;
                            break;
                        }
                        firstDigit++;
                    }
                    if (digitFound)
                    {
                        epoch = Convert.ToDouble(line.Substring(firstDigit, 6), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        epoch = 1995;
                    }

                    // Each following line holds n, m, g, h and their yearly changes, separated by
                    // spaces. Reading stops at the first line that contains "9999", and lines with
                    // m greater than n are skipped.
                    line = reader.ReadLine();
                    do
                    {
                        string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        n = Convert.ToInt32(fields[0]);
                        m = Convert.ToInt32(fields[1]);
                        double gnm = Convert.ToDouble(fields[2], System.Globalization.CultureInfo.InvariantCulture);
                        double hnm = Convert.ToDouble(fields[3], System.Globalization.CultureInfo.InvariantCulture);
                        double dgnm = Convert.ToDouble(fields[4], System.Globalization.CultureInfo.InvariantCulture);
                        double dhnm = Convert.ToDouble(fields[5], System.Globalization.CultureInfo.InvariantCulture);
                        if (m <= n)
                        {
                            coef[m, n] = gnm;
                            secular[m, n] = dgnm;
                            if (m != 0)
                            {
                                // h terms exist only for m > 0, so the m = 0 column has just the g
                                // term.
                                coef[n, m - 1] = hnm;
                                secular[n, m - 1] = dhnm;
                            }
                        }
                        line = reader.ReadLine();
                    } while (!line.Contains("9999"));

                    //Schmidt normalisation of the coefficients
                    snorm[0] = 1;
                    // Applies the Schmidt factors in place and fills the recursion constants k.
                    // For example, snorm[1] is 1 × 1 / 1 = 1, snorm[2] is 1 × 3 / 2 = 1.5, and
                    // k[0, 2] is 1 / (3 × 1) = 1/3.
                    for (n = 1; n <= 12; n++)
                    {
                        snorm[n] = snorm[n - 1] * (2 * n - 1) / n;
                        int j = 2;
                        for (m = 0; m <= n; m++)
                        {
                            k[m, n] = (float)((n - 1) * (n - 1) - m * m) / (float)((2 * n - 1) * (2 * n - 3));
                            if (m > 0)
                            {
                                // j is 2 only for m = 1, which doubles that step. For n = 1 this
                                // gives (1 × 2) / 2 = 1, so snorm[14] = snorm[1] = 1.
                                double flnmj = (float)((n - m + 1) * j) / (float)(n + m);
                                snorm[n + m * 13] = snorm[n + (m - 1) * 13] * Math.Sqrt(flnmj);
                                j = 1;
                                coef[n, m - 1] = snorm[n + m * 13] * coef[n, m - 1];
                                secular[n, m - 1] = snorm[n + m * 13] * secular[n, m - 1];
                            }
                            coef[m, n] = snorm[n + m * 13] * coef[m, n];
                            secular[m, n] = snorm[n + m * 13] * secular[m, n];
                        }
                        // fn holds n + 1 for the radial term and fm holds m for the east term, as
                        // floating values.
                        fn[n] = (float)(n + 1);
                        fm[n] = (float)n;
                        k[1, 1] = 0;
                    }
                }
            }
            catch (Exception)
            {
                DataLogger.WriteErrorMesage("Exception", "LocalMobileSite", "CalcDeclination");
            }

            // The GGA altitude arrives in metres and the model works in kilometres. If reading
            // failed partway, the steps below still run with the coefficients read so far.
            alt /= 1000;
            double[,] dp = new double[13, 13];
            double[] sp = new double[13];
            double[] cp = new double[13];
            double[] pp = new double[13];

            // Ellipsoid semi-axes and the model's reference radius, in kilometres. They are used
            // to turn the geodetic position into spherical coordinates.
            double semiMajor = 6378.137;
            double semiMinor = 6356.7523142;
            double earthRadius = 6371.2;
            double a2 = semiMajor * semiMajor;
            double b2 = semiMinor * semiMinor;
            double c2 = a2 - b2;
            double a4 = a2 * a2;
            double b4 = b2 * b2;
            double c4 = a4 - b4;

            dp[0, 0] = 0;
            sp[0] = 0;
            cp[0] = pp[0] = 1;

            double degToRad = Math.PI / 180;
            double rlon = glon * degToRad;
            double rlat = glat * degToRad;
            double sinLon = Math.Sin(rlon);
            double sinLat = Math.Sin(rlat);
            double cosLon = Math.Cos(rlon);
            double cosLat = Math.Cos(rlat);
            double sinLat2 = sinLat * sinLat;
            double cosLat2 = cosLat * cosLat;
            sp[1] = sinLon;
            cp[1] = cosLon;

            DateTime now = GPSTimeSynchronizer.Now;
            // The time offset from the epoch uses year plus month / 12. For example, June two
            // years after the epoch gives 2.5 years of secular change.
            double dt = now.Year + now.Month / 12.0 - epoch;

            //Geodetic to spherical coordinates
            double q = Math.Sqrt(a2 - c2 * sinLat2);
            // ct and st are the cosine and sine of the spherical colatitude, and r is the distance
            // from the Earth's centre. ca and sa later rotate the field back to the geodetic
            // frame.
            double q1 = alt * q;
            double q2 = (q1 + a2) / (q1 + b2) * ((q1 + a2) / (q1 + b2));
            double ct = sinLat / Math.Sqrt(q2 * cosLat2 + sinLat2);
            double st = Math.Sqrt(1.0 - ct * ct);
            double r2 = alt * alt + 2.0 * q1 + (a4 - c4 * sinLat2) / (q * q);
            double r = Math.Sqrt(r2);
            double d = Math.Sqrt(a2 * cosLat2 + b2 * sinLat2);
            double ca = (alt + d) / r;
            double sa = c2 * cosLat * sinLat / (r * d);

            // Builds sin(m·λ) and cos(m·λ) by the angle-addition formulas, starting from the m = 1
            // terms.
            for (m = 2; m <= 12; m++)
            {
                sp[m] = sp[1] * cp[m - 1] + cp[1] * sp[m - 1];
                cp[m] = cp[1] * cp[m - 1] - sp[1] * sp[m - 1];
            }

            // ar becomes (a/r)^(n+2) as n rises, starting from (a/r)^2 and multiplied by a/r once
            // per degree.
            double aor = earthRadius / r;
            double ar = aor * aor;
            double br = 0;
            double bt = 0;
            double bp = 0;
            double bpp = 0;

            // For each degree and order, computes the normalised Legendre value and its
            // derivative, adds the secular change to the coefficients, and accumulates the radial
            // (br), southward (bt) and eastward (bp) components.
            for (n = 1; n <= 12; n++)
            {
                ar *= aor;
                for (m = 0; m <= n; m++)
                {
                    //Associated Legendre functions and their derivatives
                    if (n == m)
                    {
                        // Three recursions: the diagonal m = n from the previous diagonal, the
                        // single case n = 1, m = 0, and all other terms from the two lower degrees
                        // using k.
                        snorm[n + m * 13] = st * snorm[n - 1 + (m - 1) * 13];
                        dp[m, n] = st * dp[m - 1, n - 1] + ct * snorm[n - 1 + (m - 1) * 13];
                    }
                    else if (n == 1 && m == 0)
                    {
                        snorm[n + m * 13] = ct * snorm[n - 1 + m * 13];
                        dp[m, n] = ct * dp[m, n - 1] - st * snorm[n - 1 + m * 13];
                    }
                    else if (n > 1 && n != m)
                    {
                        // Terms of degree n - 2 with m above n - 2 do not exist, so they are
                        // zeroed before the recursion reads them.
                        if (m > n - 2)
                        {
                            snorm[n - 2 + m * 13] = 0;
                        }
                        if (m > n - 2)
                        {
                            dp[m, n - 2] = 0;
                        }
                        snorm[n + m * 13] = ct * snorm[n - 1 + m * 13] - k[m, n] * snorm[n - 2 + m * 13];
                        dp[m, n] = ct * dp[m, n - 1] - st * snorm[n - 1 + m * 13] - k[m, n] * dp[m, n - 2];
                    }

                    //Time adjusted coefficients
                    timeCoef[m, n] = coef[m, n] + dt * secular[m, n];
                    if (m != 0)
                    {
                        timeCoef[n, m - 1] = coef[n, m - 1] + dt * secular[n, m - 1];
                    }

                    // For m = 0 the h term is absent, so only the g coefficient contributes to
                    // both sums.
                    double par = ar * snorm[n + m * 13];
                    double temp1;
                    double temp2;
                    if (m == 0)
                    {
                        temp1 = timeCoef[m, n] * cp[m];
                        temp2 = timeCoef[m, n] * sp[m];
                    }
                    else
                    {
                        temp1 = timeCoef[m, n] * cp[m] + timeCoef[n, m - 1] * sp[m];
                        temp2 = timeCoef[m, n] * sp[m] - timeCoef[n, m - 1] * cp[m];
                    }
                    bt -= ar * temp1 * dp[m, n];
                    bp += fm[m] * temp2 * par;
                    br += fn[n] * temp1 * par;

                    //Special case at the geographic poles
                    if (st == 0 && m == 1)
                    {
                        // At a geographic pole st is 0, and dividing bp by it is impossible. The
                        // east component is then rebuilt from the separate m = 1 series pp.
                        if (n == 1)
                        {
                            pp[n] = pp[n - 1];
                        }
                        else
                        {
                            pp[n] = ct * pp[n - 1] - k[m, n] * pp[n - 2];
                        }
                        double parp = ar * pp[n];
                        bpp += fm[m] * temp2 * parp;
                    }
                }
            }

            // Away from the poles, the east sum is divided by sin of the colatitude to give the
            // eastward field.
            if (st == 0)
            {
                bp = bpp;
            }
            else
            {
                bp /= st;
            }

            // The southward and radial parts are rotated into geodetic north with ca and sa. East
            // is by, and the declination in radians is atan2(east, north); for example, equal east
            // and north give π/4, or 45°.
            double bx = -bt * ca - br * sa;
            double by = bp;
            return Math.Atan2(by, bx);
        }
    }
}
