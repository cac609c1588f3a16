/*
 * Runs a site whose unit is reached over a TCP socket: commands are queued in CommandList, written
 * to the socket, and the bytes read back go through an MPT-specific decoder. Each complete message
 * is matched against the pending commands. A match fires that command's reply handler, which
 * copies values into the site's settings; an unmatched message starting with a zero byte is parsed
 * as a bearing and quality. Connect starts a timer that offers a retry unless the socket's connect
 * event stops it first, and on connect the receiver type, a parameter request and a banner probe
 * are sent. Timed-out commands are resent until their send count passes two, and a flag with a
 * two-second timer holds back get-frequency polls after a frequency is set.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Serialization;
using Galtebex.SerialLibrary;
using Galtebex.ZenmeLia;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Every outgoing command passes through SendCommand, which records it in CommandList before
    /// writing it. Replies are matched back in siteDataDecoder_MessageComplete, so the list and the
    /// socket must stay in step.
    /// </summary>
    public class MPTSite: LocalDirectConnectedSite
    {
        /// <summary>
        /// Raised after each non-empty socket read, once the bytes have been processed; it carries
        /// empty EventArgs, so handlers must query the site for what changed.
        /// </summary>
        public event EventHandler DFMessageReceived;

        /// <summary>
        /// While true, SendRXGetFrequencyCmd sends nothing. SetRXFrequency sets it.
        /// blockGetFreqTimer clears it two seconds after the set reply arrives, and StartScan
        /// clears it at once.
        /// </summary>
        protected bool blockGetFreq = false;
        System.Windows.Forms.Timer blockGetFreqTimer;
        /// <summary>
        /// Becomes true when the port-check reply contains the pass-through banner; nothing in this
        /// class sets it back to false, so it stays true across reconnects.
        /// </summary>
        private bool radioModemConnected = false;
        private bool urlEnabled = false;
        private string ipAddress;
        private int ipPort;
        /// <summary>
        /// When non-empty, Connect resolves this host name and makes the result the socket host for
        /// that attempt; the ipAddress field keeps its old value.
        /// </summary>
        private string url;
        /// <summary>
        /// Mirrors the unit's volume. The parameter reply writes this field directly, so refreshing
        /// it does not send a volume command back.
        /// </summary>
        private int dfVolume;
        /// <summary>
        /// Acts as a connect timeout: Connect starts it, Socket_OnConnect stops it, and its tick
        /// asks the user whether to retry.
        /// </summary>
        private System.Windows.Forms.Timer connectionTimer;

        DopComSocket socket;

        //  Properties
        public bool RadioModemConnected
        { 
            get
            { 
                return radioModemConnected;
            }
        }

        public bool URLEnabled
        {
            get { return urlEnabled; } 
            set { urlEnabled = value; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                // The socket is written first, so this setter needs socket to exist;
                // InitializeMPTSite creates it before assigning the default address.
                socket.HostAddress = value;
                ipAddress = value;
            }
        }

        public int IpPort
        {
            get { return ipPort; }
            set
            {
                socket.RemotePort = value;
                ipPort = value;
            }
        }

        public string URL
        {
            get { return url; }
            set { url = value;}
        }

        public int DfVolume
        {
            get { return dfVolume; }
            set
            {
                // Setting the same value sends nothing. The byte cast keeps only 0 to 255, so 260
                // would go out as 4 while the field holds 260.
                if (value != dfVolume)
                {
                    dfVolume = value;
                    SerialMPTCommandByteReturn cmd = new SerialMPTCommandByteReturn(4, (byte)value);
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    cmd.Name = "DF Volume";
                    SendDFCommand(cmd);
                }
            }
        }

        public MPTSite()
        {
            InitializeMPTSite();
        }

        public MPTSite(LocalSite site) : base(site)
        {
            InitializeMPTSite();
        }

        /// <summary>
        /// Order matters here: the socket must be created and wired before IpAddress and IpPort are
        /// set, because their setters write to it. The socket is non-blocking, so data arrives
        /// through the OnRead event instead of a waiting read.
        /// </summary>
        protected void InitializeMPTSite()
        {
            socket = new DopComSocket();
            socket.Socket.Initialize();
            socket.Socket.OnRead += new EventHandler(Socket_OnRead);
            socket.Socket.Blocking = false;
            socket.Socket.OnConnect += new EventHandler(Socket_OnConnect);
            socket.Socket.Options = SocketTools.SocketWrench.SocketOptions.SocketKeepalive;
            socket.Socket.Protocol = SocketTools.SocketWrench.SocketProtocol.TcpProtocolDefault;
            socket.Socket.OnDisconnect += new EventHandler(Socket_OnDisconnect);
            socket.Socket.OnError += new SocketTools.SocketWrench.OnErrorEventHandler(Socket_OnError);
            IpAddress = "127.0.0.1";
            IpPort = 2101;
            this.connectionTimer = new System.Windows.Forms.Timer();
            this.connectionTimer.Tick += new EventHandler(connectionTimer_Tick);
            // The connect timeout is read from the options only once, here; later changes to that
            // option do not reach a site that already exists.
            this.connectionTimer.Interval = OptionsDialog.IPConnectTime;
            df.dfType = DirectionFinder.DFTYPE.MPT;
            url = String.Empty;

            blockGetFreqTimer = new System.Windows.Forms.Timer();
            // The two-second hold starts when the unit answers a set-frequency command, not when
            // the command is sent.
            blockGetFreqTimer.Interval = 2000;
            blockGetFreqTimer.Tick += new System.EventHandler(blockGetFreqTimer_Tick);
        }


        void blockGetFreqTimer_Tick(object sender, System.EventArgs e)
        {
            // The timer stops itself, so each start gives a single tick that clears the flag.
            blockGetFreqTimer.Stop();
            blockGetFreq = false;
        }

        private void connectionTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping before the modal prompt keeps further ticks from opening more prompts while
            // it is shown; answering Yes calls Connect, which starts the timer again.
            this.connectionTimer.Stop();
            DialogResult reply = MessageBox.Show("Unable to connect to " + this.Name + ".\r\nWould you like to try again?",
                "Connection Error", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (reply == DialogResult.Yes)
            {
                Connect();
            }
        }

        private void Socket_OnError(object sender, SocketTools.SocketWrench.ErrorEventArgs e)
        {
            SocketTools.SocketWrench.ErrorCode error = e.Error;
            // Only a connection abort is handled; every other socket error is ignored here. A
            // socket that is not idle is first torn down with quitting false, because Connect only
            // dials from the idle state.
            if (error == SocketTools.SocketWrench.ErrorCode.WSAECONNABORTED)
            {
                if (this.socket.Socket.Status != SocketTools.SocketWrench.SocketStatus.SocketConnectionIdle)
                {
                    this.Disconnect(false);
                }
                Connect();
            }
        }

        private void Socket_OnDisconnect(object sender, System.EventArgs e)
        {
            // Only the status changes; the connect timer is not started, so no retry prompt
            // follows a disconnect from the other end.
            status = SiteStatus.DISCONNECTED;
        }

        /// <summary>
        /// On connect: stop the connect-failure prompt, tell the unit which receiver is attached,
        /// ask for all DF parameters (REQPARAM), then probe for a radio modem pass-through banner.
        /// </summary>
        private void Socket_OnConnect(object sender, System.EventArgs e)
        {
            this.connectionTimer.Stop();
            Status = SiteStatus.CONNECTED;
            SendReceiverSetCmd(rx.RxType);

            SendDFCommand((uint)DirectionFinder.DFCommands.REQPARAM);

            //  Verify com port responds to auto command
            SerialMPTCommandStringReturn cmd = new SerialMPTCommandStringReturn(16);
            cmd.CommandReceived += new SerialCommand.CommandEventHandler(portCheck_CommandReceived);
            cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(cmd);

            if (rx.RxType == Receiver.RXTYPE.AOR5000)
                GetRXVersion();

        }


        void portCheck_CommandReceived(object sender, System.EventArgs e)
        {
            SerialMPTCommandStringReturn newcmd = (SerialMPTCommandStringReturn)sender;
            string myReply = newcmd.RetString;

            // NUL characters at either end are removed before splitting on carriage returns. The
            // banner may be on any line, and the first line that contains it sets the flag; a
            // reply without it leaves the flag as it was.
            string[] lines = myReply.Trim('\0').Split('\r');
            foreach (string line in lines)
            {
                if (line.Contains("RADIO MODEM PASS THROUGH"))
                {
                    radioModemConnected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Unit and application values are offset: sweep rate and antenna are one lower on the unit
        /// and mode is one higher, so a unit sweep rate of 0 is stored as 1. Both update events
        /// fire after every field is set.
        /// </summary>
        private void parmCmd_CommandReceived(object sender, System.EventArgs e)
        {
            SerialMPTCommandParameters cmd = (SerialMPTCommandParameters)sender;
            df.dfSettings.attenuatorOn = cmd.Attenuator;
            DecodeAverageSetting(cmd.Averages);
            df.dfSettings.sweepRate = (DirectionFinder.SweepRate)(cmd.SweepRate + 1);
            df.hWVers = cmd.HdwVersion;
            df.sWVers = cmd.SwVersion;
            df.antennaSwitch = (DirectionFinder.ANTSW)(cmd.Antenna + 1);
            df.dfSettings.mode = (DirectionFinder.Mode)(cmd.Mode - 1);
            // The field is written rather than the DfVolume property, so no volume command is sent
            // back to the unit.
            dfVolume = cmd.DfVolume;
            OnDFPanelUpdateReceived();
            OnDFParameterUpdateReceived();
        }

        /// <summary>
        /// The listed counts 1, 2, 4, 10 and 20 are stored directly, with unit value 4 stored as
        /// AVG5.
        /// </summary>
        void DecodeAverageSetting(int averages)
        {
            switch (averages)
            {
                case 1:
                    df.dfSettings.averages = DirectionFinder.Averages.AVG1;
                    break;
                case 2:
                    df.dfSettings.averages = DirectionFinder.Averages.AVG2;
                    break;
                case 4:
                    df.dfSettings.averages = DirectionFinder.Averages.AVG5;
                    break;
                case 10:
                    df.dfSettings.averages = DirectionFinder.Averages.AVG10;
                    break;
                case 20:
                    df.dfSettings.averages = DirectionFinder.Averages.AVG20;
                    break;
                // Any other count is rounded to a supported setting that is sent to the unit
                // rather than stored: 3 gives AVG2, 5 or 6 give AVG5, 7 to 14 give AVG10, and 0,
                // negatives or 15 and above give AVG20. For example, 6 sends unit value 4; the
                // reply comes back through avgCmd_CommandReceived and is stored then if it carries
                // a listed value.
                default:
                    DirectionFinder.Averages ndx = DirectionFinder.Averages.AVG2;
                    if (averages == 3)
                    {
                        ndx = DirectionFinder.Averages.AVG2;
                    }
                    else if ((averages > 4) && (averages < 7))
                    {
                        ndx = DirectionFinder.Averages.AVG5;
                    }
                    else if ((averages >= 7) && (averages < 15))
                    {
                        ndx = DirectionFinder.Averages.AVG10;
                    }
                    else
                    {
                        ndx = DirectionFinder.Averages.AVG20;
                    }
                    this.SetDirectionFinderAverages(ndx);
                    break;
            }
        }

        void Socket_OnRead(object sender, System.EventArgs e)
        {
            // A negative count is a read failure, zero means there is nothing to process, and only
            // a positive count is decoded.
            serialData.nBytesRead = socket.Read(serialData.buffer);

            if (serialData.nBytesRead < 0)
            {
                // Failures are only written to the debug output and the connection is left as it
                // is; would-block just means no data was ready yet.
                switch (socket.Socket.LastError)
                {
                    case SocketTools.SocketWrench.ErrorCode.WSAEINTR:
                        System.Diagnostics.Debug.Print("Socket_OnRead() TimedOut.");
                        break;

                    case SocketTools.SocketWrench.ErrorCode.WSAEWOULDBLOCK:
                        System.Diagnostics.Debug.Print("Socket_OnRead() WSAEWOULDBLOCK. - read in progress ...");
                        break;

                    case SocketTools.SocketWrench.ErrorCode.WSAENOTCONN:
                        System.Diagnostics.Debug.Print("Socket_OnRead() Socket not connected.");
                        break;

                    default:
                        System.Diagnostics.Debug.Print("Socket_OnRead() Error: '{0}'.", socket.Socket.LastError.ToString());
                        break;
                }
            }
            else if (serialData.nBytesRead > 0)
            {
                // Subscribers are notified only after the read bytes have been processed.
                ProcessSerialData();
                //  Tell anyone interested that we have received a message
                if (DFMessageReceived != null)
                {
                    DFMessageReceived(this, new EventArgs());
                }
            }
        }

        protected override void MakeDataDecoder()
        {
            // A new decoder replaces any earlier one on each call, and only the new instance is
            // wired to siteDataDecoder_MessageComplete.
            siteDataDecoder = new SiteDataDecoderMPT();
            siteDataDecoder.MessageComplete += new SiteDataDecoder.MessageCompleteEventHandler(siteDataDecoder_MessageComplete);
        }

        void siteDataDecoder_MessageComplete(object sender, MessageCompleteEventArgs e)
        {
            bool found = false;
            // Only the first index bytes of the accumulation buffer form the message, so exactly
            // that many are copied for the decoders to test.
            byte[] msgArray = new byte[e.SerialData.index];
            Array.Copy(e.SerialData.accBuf, msgArray, msgArray.Length);
            // The first pending command whose Decode accepts the message gets the reply and is
            // removed. The loop stops right after the removal, so enumeration never continues over
            // the changed list, and commands later in the list are not tried.
            foreach (CommandData cmd in this.CommandList )
            {
                if (cmd.command.Decode(msgArray))
                {
                    cmd.command.OnCommandReceived();
                    this.CommandList.Remove(cmd);
                    found = true;
                    break;
                }
            }
            // A message that no pending command claims goes to GetDataFromUndecodedMessage, which
            // subclasses may override.
            if (!found)
                GetDataFromUndecodedMessage(e);
        }

        protected virtual void GetDataFromUndecodedMessage(MessageCompleteEventArgs e)
        {
            // Only messages whose first byte is zero are read. The text starts two bytes in and is
            // expected as degrees, a comma, then quality; a missing comma or an unparsable number
            // throws from the indexing or from Parse.
            if (e.SerialData.accBuf[0] == 0)
            {
                String data = System.Text.Encoding.ASCII.GetString(e.SerialData.accBuf, 2, serialData.index - 2);

                string[] strings = data.Split(',');
                double ddeg = double.Parse(strings[0], System.Globalization.CultureInfo.InvariantCulture);
                // Worked example: 123.5,100 gives bearing 124, rounded away from zero, and quality
                // 100/16 = 6.25, which rounds to 6. A quality of 160 gives 10, which is clamped to
                // 9, so quality always ends in the range 0 to 9.
                int bearing = (int)Math.Round(ddeg, MidpointRounding.AwayFromZero);
                int qty = int.Parse(strings[1]);
                int quality = (int)Math.Round((double)qty / (double)16, MidpointRounding.AwayFromZero);
                if (quality > 9) quality = 9;
                if (quality < 0) quality = 0;
                this.bearingValue = new BearingUpdate(bearing, quality);
            }
        }

        public override int RXSquelch
        {
            get
            {
                return base.RXSquelch;
            }
            set
            {
                base.RXSquelch = value;
            }
        }

        public override int RXVolume
        {
            get
            {
                return base.RXVolume;
            }
            set
            {
                base.RXVolume = value;
            }
        }

        public override bool Connect()
        {
            // The socket is dialled only when the base connect succeeds and the socket is idle; a
            // socket that is already connecting or connected is left alone, and the base result is
            // returned either way.
            bool result = base.Connect();
            if (result&& this.socket.Socket.Status == SocketTools.SocketWrench.SocketStatus.SocketConnectionIdle)
            {
                if (url != String.Empty)
                {
                    string hostaddress = "";
                    // If the name does not resolve, no connect is attempted and the timer is not
                    // started, so no retry prompt appears.
                    bool result1 = socket.Socket.Resolve(url, ref hostaddress);
                    if (result1)
                    {
                        socket.HostAddress = hostaddress;
                        socket.Socket.Connect();
                        // If OnConnect does not fire within the timer interval, the tick offers a
                        // retry.
                        this.connectionTimer.Start();
                    }
                }
                else
                {
                    socket.Socket.Connect();
                    this.connectionTimer.Start();
                }
            }
            return result;
        }

        public override bool Disconnect(bool quitting)
        {
            // The socket is closed only if the base class agrees to disconnect; otherwise nothing
            // changes and false is returned.
            if (base.Disconnect(quitting))
            {
                socket.Socket.Disconnect();
                this.Status = SiteStatus.DISCONNECTED;
                return true;
            }
            return false;
        }

        public void StartAudioMonitoring(ushort ipPort)
        {
            // Compression is switched on before the start command is sent. The ipPort parameter
            // hides the field of the same name, so the port sent is the argument, not the socket's
            // remote port.
            if (AudioMonitoringEnabled)
            {
                SerialMPTCommandByteReturn comp = new SerialMPTCommandByteReturn(42, (byte)0x01);
                comp.Name = "Enable Compression";
                SendDFCommand(comp);

                SerialMPTCommandShortReturn newcmd = new SerialMPTCommandShortReturn(40, ipPort);
                newcmd.Name = "Start Audio Monitoring";
                SendDFCommand(newcmd);
            }
        }

        public override void SetRXFrequency(double frequency)
        {
            // The flag is set before the base call, so get-frequency polls are held back from the
            // moment the set command is issued.
            blockGetFreq = true;
            base.SetRXFrequency(frequency);
        }

        protected override void RXSetFrequencyReceived(object sender, EventArgs e)
        {
            // The hold timer starts before the base handler runs, so the two seconds are measured
            // from the reply.
            blockGetFreqTimer.Start();
            base.RXSetFrequencyReceived(sender, e);
        }

        public override void StartScan()
        {
            base.StartScan();
            // The flag is cleared after the base scan start, so polling resumes at once even while
            // a hold timer is still running; that timer later clears a flag that is already clear.
            blockGetFreq = false;
        }

        public override void SendRXGetFrequencyCmd()
        {
            if (!blockGetFreq)
                base.SendRXGetFrequencyCmd();
        }

        public override void SetDFAttenuator(bool atten)
        {
            // Sends 1 for on and 0 for off. The stored setting changes only when the reply
            // arrives, and it takes the reply's return value.
            SerialMPTCommandByteReturn attenCmd = new SerialMPTCommandByteReturn(3, (byte)(atten ? 1 : 0));
            attenCmd.CommandReceived += new SerialCommand.CommandEventHandler(attenCmd_CommandReceived);
            attenCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(attenCmd);
        }

        void attenCmd_CommandReceived(object sender, System.EventArgs e)
        {
            this.df.dfSettings.attenuatorOn = ((SerialMPTCommand)sender).RetValue > 0;
        }

        public override void SetAntenna(Channel.Antenna antenna)
        {
            // Antenna numbers are one lower on the unit, the inverse of the plus one applied in
            // parmCmd_CommandReceived.
            SerialMPTCommandByteReturn AntennaCmd = new SerialMPTCommandByteReturn(10, (byte)(antenna - 1));
            AntennaCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(AntennaCmd);
        }

        public override void SetDFCalBearing(int bearing)
        {
            // The bearing is scaled by ten, so 45 goes out as 450; the ushort cast wraps
            // negatives, so -1 becomes 65526.
            SerialMPTCommandShortReturn calCmd = new SerialMPTCommandShortReturn(13, (ushort)(bearing * 10));
            calCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(calCmd);
        }

        public override void SetDFDimmed(bool dim)
        {
            // Not supported
        }

        public override void SetDFS0()
        {
            // SetDFS0 and SetDFS9 use the same command 25 and differ only in the byte, 0 or 9;
            // neither has a reply handler.
            SerialMPTCommandByteReturn dfSelfTestCmd = new SerialMPTCommandByteReturn(25, (byte)0);
            dfSelfTestCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(dfSelfTestCmd);
        }

        public override void SetDFS9()
        {
            SerialMPTCommandByteReturn dfSelfTestCmd = new SerialMPTCommandByteReturn(25, (byte)9);
            dfSelfTestCmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(dfSelfTestCmd);
        }

        public override void SetDFSelfTest(bool selfTest)
        {
            // Not supported
        }

        public override void SetDFToDefault()
        {
            // The reply goes to parmCmd_CommandReceived, which casts the sender to
            // SerialMPTCommandParameters, so this defaults command must be of that type or the
            // cast throws.
            SerialMPTSetDefaultsCommand cmd = new SerialMPTSetDefaultsCommand();
            cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            cmd.CommandReceived += new SerialCommand.CommandEventHandler(parmCmd_CommandReceived);
            SendDFCommand(cmd);
        }

        public override void SetDirectionFinderAverages(DirectionFinder.Averages avg)
        {
            // Unlisted values fall back to unit value 2. AVG5 is sent as 4, the inverse of
            // DecodeAverageSetting, so a listed setting survives the round trip unchanged.
            byte ndx = 2;
            switch (avg)
            {
                case DirectionFinder.Averages.AVG1:
                    ndx = 1;
                    break;
                case DirectionFinder.Averages.AVG2:
                    ndx = 2;
                    break;
                case DirectionFinder.Averages.AVG5:
                    ndx = 4;
                    break;
                case DirectionFinder.Averages.AVG10:
                    ndx = 10;
                    break;
                case DirectionFinder.Averages.AVG20:
                    ndx = 20;
                    break;
            }

            SerialMPTCommandByteReturn cmd = new SerialMPTCommandByteReturn(2, ndx);
            cmd.CommandReceived += new SerialCommand.CommandEventHandler(avgCmd_CommandReceived);
            cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(cmd);
        }

        void avgCmd_CommandReceived(object sender, System.EventArgs e)
        {
            // The reply value is decoded like a parameter reply, so an unlisted value here sends a
            // further averages command with the rounded setting.
            this.DecodeAverageSetting(((SerialMPTCommand)sender).RetValue);
        }

        // Not Available for MPT
        public override void SetDirectionFinderMode(DirectionFinder.Mode dfMode)
        {
            // Not supported
        }


        public override void SetDirectionFinderSweepRate(DirectionFinder.SweepRate swpRate)
        {
            // SweepRate is one higher on the PC side than on the unit; the replies add the one back.
            SerialMPTCommandByteReturn cmd = new SerialMPTCommandByteReturn(1, (byte)((byte)swpRate - 1));
            cmd.CommandReceived += new SerialCommand.CommandEventHandler(swpCmd_CommandReceived);
            cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
            SendDFCommand(cmd);
        }

        void swpCmd_CommandReceived(object sender, System.EventArgs e)
        {
            // The stored rate comes from the reply, not the request, plus one; a reply of 2 stores
            // rate 3.
            this.df.dfSettings.sweepRate = (DirectionFinder.SweepRate)(((SerialMPTCommand)sender).RetValue + 1);
        }

        public override void SetReceiver(Receiver.RXTYPE rxType)
        {
            // A new receiver object replaces the old one on each call, even when the type is
            // unchanged.
            rx = new MPTReceiver(this);
            rx.RxType = rxType;
            // When not connected, the type is sent later by Socket_OnConnect, which reads it back
            // from rx.RxType.
            if (status == SiteStatus.CONNECTED)
                SendReceiverSetCmd(rxType);
            SiteReceiverHasChanged();
        }

        void SendReceiverSetCmd(Receiver.RXTYPE rxType)
        {
            // 0xFF marks a type with no unit code. Only the four listed types send command 6, and
            // none of them uses code 2.
            byte ndx = 0xFF;
            switch (rxType)
            {
                case Receiver.RXTYPE.ICOM:
                    ndx = 0;
                    break;
                case Receiver.RXTYPE.PCR1500:
                    ndx = 1;
                    break;
                case Receiver.RXTYPE.AOR8600:
                    ndx = 3;
                    break;
                case Receiver.RXTYPE.AOR5000:
                    ndx = 4;
                    break;
            }
            if (ndx < 0xFF)
            {
                SerialMPTCommandByteReturn cmd = new SerialMPTCommandByteReturn(6, ndx);
                cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                SendDFCommand(cmd);
            }
        }

        public override void SendDFCommand(uint cmdNumber)
        {
            SerialMPTCommand cmd = null;
            // Several numbers map to fixed commands with their own handlers; any number not listed
            // is sent as a raw command code of that value.
            switch (cmdNumber)
            {
                case (uint)DirectionFinder.DFCommands.REQPARAM:	// Parameter Request
                    cmd = new SerialMPTCommandParameters();
                    cmd.Name = "DF Parameters";
                    cmd.CommandReceived += new SerialCommand.CommandEventHandler(parmCmd_CommandReceived);
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    break;

                case (uint)DirectionFinder.DFCommands.ENABLE:	// DF Mode
                    cmd = new SerialMPTCommandByteReturn(8, (byte)1);
                    cmd.Name = "DF Mode";
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    break;

                case DirectionFinder.ID_HARDWARE_CMD:	// Hardware Request
                    cmd = new SerialMPTCommandStringReturn(14);
                    cmd.Name = "Identify Hardware";
                    cmd.CommandReceived += new SerialCommand.CommandEventHandler(hardware_CommandReceived);
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    break;

                case DirectionFinder.ID_SOFTWARE_CMD:	// Software Request
                    cmd = new SerialMPTCommandStringReturn(15);
                    cmd.Name = "Identify Software";
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    cmd.CommandReceived +=new SerialCommand.CommandEventHandler(software_CommandReceived);
                    break;
                // 997 builds the same parameter request and reply handling as REQPARAM.
                case 997: // Compressed parameter request
                    cmd = new SerialMPTCommandParameters();
                    cmd.Name = "DF Paramters";
                    cmd.CommandReceived += new SerialCommand.CommandEventHandler(parmCmd_CommandReceived);
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    break;
                // Receiver type values also act as command numbers. They send the receiver set
                // command directly and leave cmd null, so nothing more is sent below.
                case (uint)Receiver.RXTYPE.ICOM:
                    SendReceiverSetCmd(Receiver.RXTYPE.ICOM);
                    break;
                case (uint)Receiver.RXTYPE.AOR5000:
                    SendReceiverSetCmd(Receiver.RXTYPE.AOR5000);
                    break;
                case (uint)Receiver.RXTYPE.AOR8600:
                    SendReceiverSetCmd(Receiver.RXTYPE.AOR8600);
                    break;
                case (uint)Receiver.RXTYPE.PCR1500:
                    SendReceiverSetCmd(Receiver.RXTYPE.PCR1500);
                    break;
                case (uint)DirectionFinder.DFCommands.DEFAULT:	// Set Default
                    cmd = new SerialMPTCommand(35);
                    cmd.Name = "Set Default";
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    break;
                // The reset command has no timeout handler, so it is never resent.
                case (uint)DirectionFinder.DFCommands.RESET:	// Reset Processor
                    cmd = new SerialMPTCommand(36);
                    cmd.Name = "Reset Processor";
                    break;
                // DISABLE leaves cmd null and sends nothing.
                case (uint)DirectionFinder.DFCommands.DISABLE:
                    break;
                default:
                    // The number is cast to ushort, so values above 65535 wrap.
                    cmd = new SerialMPTCommand((ushort)cmdNumber);
                    cmd.Name = "DF";
                    cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                    break;
            }
            if (cmd != null)
            {
                SendDFCommand((SerialCommand)cmd);
            }
        }

        // Gets software version
        void software_CommandReceived(object sender, System.EventArgs e)
        {
            this.df.sWVers = ((SerialMPTCommandStringReturn)sender).RetString;
        }

        void cmd_CommandTimedOut(object sender, System.EventArgs e)
        {
            // Every command that uses this handler must derive from SerialPollCommand, or the cast
            // throws. A command is resent until its send count passes two; after that the user is
            // told and the command is not resent.
            SerialPollCommand cmd = (SerialPollCommand)sender;
            if (cmd.nTimesSent > 2)
            {
                MessageBox.Show("MPT Direction Finder at " + this.Name + " did not respond to " + cmd.Name + " command",
                    "DF Command Error");
                return;
            }
            // Resends go through SendDFCommand even for receiver commands such as the AOR5000
            // version query.
            SendDFCommand(cmd);
        }
        // Gets hardware version
        void hardware_CommandReceived(object sender, System.EventArgs e)
        {
            this.df.hWVers = ((SerialMPTCommandStringReturn)sender).RetString;
        }

        protected override void SendDFCommand(SerialCommand cmd)
        {
            SendCommand(cmd);
        }

        public override void SendRXCommand(SerialCommand cmd)
        {
            cmd.timeOut = rxCmdTimeOut + 1000;  // Give receiver time to talk back
            SendCommand(cmd);
        }

        protected override void SendCommand(SerialCommand cmd)
        {
            // A disabled site drops every command without notice. Each command's timeout is set to
            // the IP response time before the base call.
            if (enabled)
            {
                cmd.timeOut = (uint)OptionsDialog.IPResponseTime;
                base.SendCommand(cmd);
                // The command is listed for reply matching and written only while connected; when
                // not connected, the base call still runs but nothing reaches the socket.
                if (status == SiteStatus.CONNECTED)
                {
                    CommandData c = new CommandData(cmd);
                    CommandList.Add(c);
                    socket.Write(cmd.txCmd, cmd.txCmd.Length);
                }
            }
        }

        public override void GetRXVersion()
        {
            // Only the AOR5000 has a version query; for other types nothing is sent.
            if (this.rx.RxType == Receiver.RXTYPE.AOR5000)
            {
                SerialRXMPTAORVersionCommand cmd = new SerialRXMPTAORVersionCommand(74u);
                cmd.CommandTimedOut += new SerialCommand.CommandEventHandler(cmd_CommandTimedOut);
                cmd.CommandReceived += new SerialCommand.CommandEventHandler(aorVersionCmd_CommandReceived);
                SendRXCommand((SerialCommand)cmd);
            }         
        }

        /// <summary>
        /// The cast requires the receiver to be an MPTReceiver, the type SetReceiver creates.
        /// </summary>
        void aorVersionCmd_CommandReceived(object sender, System.EventArgs e)
        {
            ((MPTReceiver)this.rx).Aor5000Version = ((SerialRXMPTAORVersionCommand)sender).Version;
        }
    }
}
