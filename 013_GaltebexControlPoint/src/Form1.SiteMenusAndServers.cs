/*
 * Keeps the form's scan, clock, remote-server and site-loading behaviour in step with the sites it
 * manages. Enabled local sites with memory-bank receivers are listed in a control-site menu.
 * Picking one makes it the single control site, whose frequency reports go to SetSitesToFrequency,
 * and fills a bank menu whose item positions are the bank numbers used to start a memory scan. A
 * background worker loop refreshes the clock label, and TCP and UDP listeners turn incoming
 * connections and datagrams into remote sites listed in a text-message menu. Loading from an ini
 * file creates local, virtual and beacon sites, then replays menu clicks to restore the saved
 * control site and scan bank, with controlSite, currentlyScanning and
 * OptionsDialog.MissionFileChanged tying these paths together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Galtebex.Utilities;
using System.Threading;
using System.ComponentModel;
using Galtebex.SerialLibrary;
using System.Globalization;
using Galtebex.ControlPointLibrary;
using Galtebex.GPSTime;
namespace Galtebex.ControlPoint
{
    public partial class Form1 : Form
    {
        #region site menu

        /// <summary>
        /// Removal is by reference: the menu item whose Tag is this very site object is dropped.
        /// EnableRXMemoryMenu is called only when something was actually removed, so an unlisted
        /// site is a no-op.
        /// </summary>
        private void RemoveSiteFromScanMenu(LocalSite siteToRemove)
        {
            ToolStripMenuItem tsmi = null;
            // The match is found first and removed after the loop, because removing from
            // DropDownItems while a foreach walks it would throw an InvalidOperationException.
            foreach (ToolStripMenuItem item in controlSiteToolStripMenuItem.DropDownItems )
            {
                if((LocalSite)item.Tag == siteToRemove)
                {
                    tsmi = item;
                    break;
                }
            }

            if (tsmi != null)
            {
                controlSiteToolStripMenuItem.DropDownItems.Remove(tsmi);
                EnableRXMemoryMenu();
            }
        }

        /// <summary>
        /// Wires a newly added site into the form. Its status label goes on statusStrip1, Ethernet
        /// sites also join the audio monitor if that form already exists, and the two subscriptions
        /// keep the scan menu following the site's enable state and receiver.
        /// </summary>
        private void localSites_SiteAdded(object sender, SiteListEventArgs<LocalSite> e)
        {
            e.site.SetStatusLabel(statusStrip1);

            if (audioMonitorForm != null)
            {
                if (e.site is LocalEthernetSite)
                {
                    audioMonitorForm.AddSite(e.site as LocalEthernetSite);
                }
            }

            e.site.SiteEnableStatusChanged += new EventHandler(localSite_SiteEnableStatusChanged);
            // AddSiteToScanMenu only adds, so a receiver change offers a site that is not yet
            // listed and leaves an existing entry as it is.
            e.site.ReceiverChanged +=new EventHandler(site_ReceiverChanged);
        }

        void site_ReceiverChanged(object sender, EventArgs e)
        {
            AddSiteToScanMenu((LocalSite)sender);
        }

        /// <summary>
        /// Enabling a site offers it in the scan menu and disabling removes it. The sender must be
        /// a LocalSite, because the as-cast would otherwise leave site null and the Enabled read
        /// would throw.
        /// </summary>
        void localSite_SiteEnableStatusChanged(object sender, EventArgs e)
        {
            LocalSite site = sender as LocalSite;

            if (site.Enabled)
            {
                AddSiteToScanMenu(site);
            }
            else
            {
                RemoveSiteFromScanMenu(site);
            }
        }

        /// <summary>
        /// Nothing changes in playback mode. A site is listed at most once (Tags compared by
        /// reference, Tag-less entries skipped), and only while enabled with an AOR5000, SR2200 or
        /// ICOM receiver. New entries go in at index 0, above existing ones, and the current
        /// control site is shown checked.
        /// </summary>
        private void AddSiteToScanMenu(LocalSite siteToAdd)
        {
            if (!Playback.InPlaybackMode)
            {
                bool allowAdd = true;

                foreach (ToolStripMenuItem item in controlSiteToolStripMenuItem.DropDownItems)
                {
                    if (item.Tag != null && (LocalSite)item.Tag == siteToAdd)
                    {
                        allowAdd = false;
                        break;
                    }
                }

                if (allowAdd && siteToAdd.Enabled)
                {

                    // Only AOR5000, SR2200 and ICOM receivers, the ones with memory banks, can be chosen to drive scanning.
                    if ((siteToAdd.rx.RxType == Receiver.RXTYPE.AOR5000) || (siteToAdd.rx.RxType == Receiver.RXTYPE.SR2200) || (siteToAdd.rx.RxType == Receiver.RXTYPE.ICOM))
                    {
                        ToolStripMenuItem tsmi = new ToolStripMenuItem(siteToAdd.Name);
                        tsmi.Tag = siteToAdd;

                        if (siteToAdd == controlSite)
                        {
                            tsmi.Checked = true;   
                        }

                        tsmi.Click += new EventHandler(controlSiteMenuItem_Click);

                        controlSiteToolStripMenuItem.DropDownItems.Insert(0, tsmi);
                    }
                }

                // The memory button's visibility is recomputed on every call, even when nothing
                // was added. With exactly one menu entry it is hidden; with that entry plus one
                // added site (count 2) it is shown.
                if (controlSiteToolStripMenuItem.DropDownItems.Count == 1)
                {
                    rxMemoryDropDownButton.Visible = false;
                }
                else
                {
                    rxMemoryDropDownButton.Visible = true;
                }
            }
        }
        /// <summary>
        /// Handles the control site's frequency reports and passes that frequency to
        /// SetSitesToFrequency.
        /// </summary>
        void controlSite_FrequencyReceived(object sender, EventArgs e)
        {
            LocalSite site = sender as LocalSite;
            SetSitesToFrequency(site.Frequency);
            
        }
        /// <summary>
        /// Checkmarks behave like radio buttons: all are cleared and the clicked item checked
        /// before anything else happens. An item without a Tag means no control site, so a running
        /// scan is stopped before the control site is cleared. Picking another site switches the
        /// control site and rebuilds the bank menu for its receiver. Each path that changes the
        /// choice marks the mission file as changed.
        /// </summary>
        private void controlSiteMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;

            foreach (ToolStripMenuItem item in controlSiteToolStripMenuItem.DropDownItems)
            {
                item.Checked = false;
            }

            tsmi.Checked = true;

            if (tsmi.Tag == null)
            {
                if (currentlyScanning)
                {
                    StopScan();
                }
                SetControlSite(null);

                OptionsDialog.MissionFileChanged = true;

                return;
            }
           
            //return if we already chose this site
            LocalSite controlSite = tsmi.Tag as LocalSite;
            if (controlSite == this.controlSite)
            {
                return;
            }

            SetControlSite(tsmi.Tag as LocalSite);

            BuildScanBankMenu();
            OptionsDialog.MissionFileChanged = true;

        }

        /// <summary>
        /// Rebuilds only when there is a control site and the item count differs from its
        /// receiver's bank count, so checkmarks survive while the count matches. Switching from a
        /// 10-bank receiver to a 4-bank one clears the menu and adds "Bank 0" to "Bank 3". Each
        /// item's position equals its bank number, which bankMenuItem_Click and BankToScan rely on.
        /// </summary>
        private void BuildScanBankMenu()
        {
            if ((controlSite != null) && (scanBankToolStripMenuItem.DropDownItems.Count != controlSite.rx.Banks))
            {
                scanBankToolStripMenuItem.DropDownItems.Clear();

                for (int i = 0; i < controlSite.rx.Banks; i++)
                {
                    ToolStripMenuItem tsmi = new ToolStripMenuItem("Bank " + i.ToString());

                    tsmi.Click += new EventHandler(bankMenuItem_Click);

                    scanBankToolStripMenuItem.DropDownItems.Add(tsmi);
                }
            }
        }

        /// <summary>
        /// The old site is released before the new one is taken. Reselecting the same site
        /// therefore ends with IsControlSite true and exactly one handler subscribed, while passing
        /// null just releases the current site.
        /// </summary>
        private void SetControlSite(LocalSite cSite)
        {
            if (controlSite != null)
            {
                controlSite.IsControlSite = false;
                controlSite.ControlSiteFrequencyReceived -= controlSiteFrequencyReceivedEventHandler;
                
              
            }

            if (cSite != null)
            {
                cSite.IsControlSite = true;
                cSite.ControlSiteFrequencyReceived += controlSiteFrequencyReceivedEventHandler;

            }

            controlSite = cSite;
        }

        /// <summary>
        /// Does nothing without a control site. Otherwise the clicked bank becomes the only checked
        /// one, and a scan starts at once only if runButton is checked. The file is marked changed
        /// either way, so the selection counts as a setting.
        /// </summary>
        private void bankMenuItem_Click(object sender, EventArgs e)
        {
            if (controlSite != null)
            {
                foreach (ToolStripMenuItem item in scanBankToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }

                ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
                tsmi.Checked = true;

                if (runButton.Checked)
                {
                    // Bank numbers come from menu positions, so the third item, "Bank 2", gives
                    // bank 2. The sender is an item of this menu, so IndexOf finds it.
                    uint bankToScan = (uint)scanBankToolStripMenuItem.DropDownItems.IndexOf(tsmi);
                    StartScanning(bankToScan);
                }

                OptionsDialog.MissionFileChanged = true;
            }
        }

        /// <summary>
        /// Requires a non-null controlSite, which it uses without checking. Manual tuning controls
        /// are disabled for the scan and re-enabled by StopScan. ICOM receivers get a bank-select
        /// command first, then an 800 ms Thread.Sleep that blocks the calling thread, so the form
        /// does not repaint when this runs from a click. The bank number is passed to the start
        /// command for every receiver type.
        /// </summary>
        private void StartScanning(uint bankToScan)
        {
            channelDropDownButton.Enabled = false;
            FreqDisplay.Enabled = false;
            tuneReceiverToolStripMenuItem.Enabled = false;

            if (controlSite.rx.RxType == Receiver.RXTYPE.ICOM)
            {
                SerialRXSetMemoryBankCommand bankCmd = controlSite.rx.GetSetMemoryBankCommand(bankToScan);
                controlSite.SendRXCommand(bankCmd);
                Thread.Sleep(800);
            }

            SerialRXStartMemoryScanCommand startCmd = controlSite.rx.GetStartMemoryScanCommand(bankToScan);
            controlSite.SendRXCommand(startCmd);
            currentlyScanning = true;
            controlSite.StartScan();
        }

        /// <summary>
        /// Position of the first checked bank item, or -1 when none is checked, for instance after
        /// stopScanToolStripMenuItem_Click clears every check.
        /// </summary>
        private int BankToScan
        {
            get
            {
                foreach (ToolStripMenuItem item in scanBankToolStripMenuItem.DropDownItems)
                {
                    if (item.Checked)
                    {
                        return scanBankToolStripMenuItem.DropDownItems.IndexOf(item);
                    }
                }

                return -1;
            }
        }
        /// <summary>
        /// Clearing the bank checks leaves BankToScan at -1, so the stopped state is what gets
        /// marked as the changed setting.
        /// </summary>
        private void stopScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in scanBankToolStripMenuItem.DropDownItems)
            {
                item.Checked = false;
            }
            OptionsDialog.MissionFileChanged = true;
            StopScan();

        }
        /// <summary>
        /// Ends scanning by tuning the control site's receiver back to its current Frequency and
        /// passing that frequency to SetSitesToFrequency, then re-enables the tuning controls. With
        /// no control site only the flag and the controls are reset.
        /// </summary>
        private void StopScan()
        {
            currentlyScanning = false;

            if (controlSite != null)
            {
                controlSite.SetRXFrequency(controlSite.Frequency);
                SetSitesToFrequency(controlSite.Frequency);
            }

            channelDropDownButton.Enabled = true;
            FreqDisplay.Enabled = true;
            tuneReceiverToolStripMenuItem.Enabled = true;
        }
        #endregion

        #region clock
        /// <summary>
        /// Shows the time once at start-up and then loops. DoWork sleeps 400 ms on a pool thread,
        /// and RunWorkerCompleted, raised back on the thread that started the worker, refreshes the
        /// label and starts the same worker again. The label therefore updates about every 400 ms,
        /// and the loop ends for good once Playback.InPlaybackMode is true at a completion.
        /// </summary>
        private void StartClock()
        {
            SetupGpsTime();
            UpdateDateTimeDisplay();
            BackgroundWorker clockWorker = new BackgroundWorker();
            clockWorker.DoWork += new DoWorkEventHandler(timeKeeper_DoWork);
            clockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(timeKeeper_RunWorkerCompleted);
            clockWorker.RunWorkerAsync();
        }
        
        private void UpdateDateTimeDisplay()
        {
            DateTime now;
            if (OptionsDialog.TimeZone == OptionsDialog.TimeZoneEnum.UTC)
            {
                now = GPSTimeSynchronizer.Now;
            }
            else
            {
                now = DateTime.UtcNow;
            }

            if(OptionsDialog.TimeFormat == OptionsDialog.TimeFormatEnum.TWENTY_FOUR)
            {
                timeToolText.Text = now.ToString();
            }
            else
            {
                timeToolText.Text = GPSTimeSynchronizer.Now.ToString("G", DateTimeFormatInfo.InvariantInfo);
            }
        }

        void timeKeeper_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UpdateDateTimeDisplay();
            // A BackgroundWorker is no longer busy when its completed handler runs, which is what
            // allows RunWorkerAsync to be called again from inside it.
            if (!Playback.InPlaybackMode)
            {
                (sender as BackgroundWorker).RunWorkerAsync();
            }
        }

        /// <summary>
        /// Only waits; it touches no controls because it runs off the UI thread.
        /// </summary>
        void timeKeeper_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(400);
        }
        #endregion
        #region remote server

        /// <summary>
        /// Installs the network monitor handlers at most once. The stored succeeded-handler
        /// delegate doubles as the installed flag, and both delegates are kept in fields. Repeated
        /// calls from MakeRemoteIPServer therefore add no second subscription.
        /// </summary>
        public void MakeAndInstallDialupEventHandlers() 
        {
            if (RemoteIPConnectionSucceededHandler == null)
            {
                RemoteIPConnectionSucceededHandler = new EventHandler(this.DialupConnectionSucceeded);
                RemoteIPConnectionDroppedHandler = new EventHandler(this.DialupConnectionDropped);
                NetworkMonitor.ConnectionSucceeded += RemoteIPConnectionSucceededHandler;
                NetworkMonitor.ConnectionLost += RemoteIPConnectionDroppedHandler;
            }

        }

        /// <summary>
        /// When the network comes up, the listening sockets are created again.
        /// </summary>
        void DialupConnectionSucceeded(object sender, EventArgs e)
        {
            MakeRemoteListeningSocket(); 
        }

         /// <summary>
         /// On a lost connection the TCP socket is reset unless it is already closed, and
         /// MakeRemoteIPServer asks for the connection again. Its handler-install step is skipped
         /// by the guard in MakeAndInstallDialupEventHandlers.
         /// </summary>
         void DialupConnectionDropped(object sender, EventArgs e)
        {
            if (tcpSocket != null && tcpSocket.Status != SocketTools.SocketWrench.SocketStatus.Closed)
            {
                tcpSocket.Reset();
            }
            MakeRemoteIPServer();
        }

        /// <summary>
        /// Acts only when a TCP or UDP server is enabled and slave connection mode is off. With a
        /// live connection the sockets are built now and the handlers installed for later drops.
        /// While waiting, only the handlers are installed and ConnectionSucceeded builds the
        /// sockets; with no connection nothing happens.
        /// </summary>
        private void MakeRemoteIPServer() 
        {
            if ((OptionsDialog.TCPSeverEnabled) || (OptionsDialog.UDPServerEnabled))
            {
                if ((!OptionsDialog.SlaveConnectionEnabled) )
                {
                    switch (NetworkMonitor.ConnectToInternet())
                    {
                        case NetworkMonitor.CONNECTION_STATUS.NO_CONNECTION:
                         
                            break;
                        case NetworkMonitor.CONNECTION_STATUS.CONNECTED:
                            MakeRemoteListeningSocket();
                            MakeAndInstallDialupEventHandlers();
                            break;
                        case NetworkMonitor.CONNECTION_STATUS.WAITING_FOR_CONNECTION:
                            MakeAndInstallDialupEventHandlers();
                            break;
                    }

                }
            }
        }

        private void MakeRemoteListeningSocket()
        {

            if (OptionsDialog.TCPSeverEnabled)
            {
                tcpSocket = new SocketTools.SocketWrench();
                tcpSocket.OnAccept += new SocketTools.SocketWrench.OnAcceptEventHandler(socket_OnAccept);

                if (!tcpSocket.IsInitialized)
                {
                    throw new Exception("Unable to initialize IP server");
                }

                //make this socket non-blocking
                tcpSocket.Blocking = false;



                if (!tcpSocket.Listen("0.0.0.0", OptionsDialog.TCPServerPort))
                {
                    IPPortInUse(tcpSocket, OptionsDialog.TCPServerPort);
                }
            }
            
            if (OptionsDialog.UDPServerEnabled)
            {
                if (udpSocket == null)
                {
                    udpSocket = new Galtebex.SerialLibrary.DopComSocket();
                    udpSocket.Socket.Protocol = SocketTools.SocketWrench.SocketProtocol.PROTOCOL_UDP;
                    udpSocket.Socket.Blocking = false;
                    udpSocket.Socket.OnRead += new EventHandler(udpSocket_OnRead);
                }

                if (!udpSocket.Socket.Bind("0.0.0.0", OptionsDialog.UDPServerPort))
                {
                    IPPortInUse(udpSocket.Socket, OptionsDialog.UDPServerPort);
                }
            }


        }

        /// <summary>
        /// Datagrams of up to 512 bytes are read and the buffer trimmed to the byte count; for
        /// example, 37 bytes read leaves a 37-element array. Remote UDP sites are keyed by IP
        /// address alone. Two senders on one host therefore share one site, which keeps the port of
        /// the first datagram seen.
        /// </summary>
        void udpSocket_OnRead(object sender, EventArgs e)
        {
            string ipAddress = "";
            int port = 0;
            RemoteUDPSite rUDPSite = null;
            byte[] buffer = new byte[512];
            int bytesRead = udpSocket.ReadFrom(buffer, ref ipAddress, ref port);
              Array.Resize<Byte>(ref buffer, bytesRead);

            // A positive sender port is taken to mean a datagram was read; otherwise the event is
            // ignored.
            if (port > 0)
            {

                bool addToTextMessageMenu = false;

                //see if we already populated this site
                foreach (RemoteUDPSite site in udpSites)
                {
                    if (site.IpAddress == ipAddress)
                    {
                        rUDPSite = site;
                        break;
                    }
                }
                //create an RemoteSite if we did not find an existing object
                if (rUDPSite == null)
                {
                    rUDPSite = new RemoteUDPSite(this, udpSocket, ipAddress, port);
                    AddRemoteDirectConnectedSite(rUDPSite);
                    udpSites.Add(rUDPSite);
                    //add it to the calling app's text messaging menu
                    addToTextMessageMenu = true;
                }
                //parse the message that we just got
                rUDPSite.ProcessReceivedBytes(buffer);

                // The menu entry is added only after the first datagram is processed, so it takes
                // whatever Name the site has at that point. Later calls to
                // AddSiteToTextMessagingMenu update the label.
                if (addToTextMessageMenu)
                {
                    AddSiteToTextMessagingMenu(rUDPSite);
                }
            }
        }

        /// <summary>
        /// WSAEACCES is reported with a hint to choose another port, and any other error shows the
        /// library's error text. The socket is left as it is.
        /// </summary>
        private void  IPPortInUse(SocketTools.SocketWrench socket, int port)
        {
                if (socket.LastError == SocketTools.SocketWrench.ErrorCode.WSAEACCES)
                {
                    MessageBox.Show("IP port " + port.ToString() + " is currently being used by another program.\r\n"
                        + "Try specifying an alternate port number for this server.", "IP Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(socket.LastErrorString, "IP Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

        /// <summary>
        /// Each accepted connection becomes its own RemoteTCPSite on the accepted handle, starting
        /// at the configured network frequency, with ConnectionLost wired for cleanup. It is
        /// registered as a direct-connected site but not added to the text-message menu here.
        /// </summary>
        void socket_OnAccept(object sender, SocketTools.SocketWrench.AcceptEventArgs e)
        {
             RemoteTCPSite rSite = new RemoteTCPSite(this, e.Handle);
            rSite.ConnectionLost +=new EventHandler(RemoteEthernetSite_ConnectionLost);
            rSite.Frequency = OptionsDialog.NetworkFrequency;
            AddRemoteDirectConnectedSite(rSite);
        }

        /// <summary>
        /// Shows the text-message menu and adds or refreshes the entry for the site that raised the
        /// event.
        /// </summary>
        private void RemoteSiteConnected(object sender, EventArgs e)
        {
                textMessageToolStripMenuItem.Visible = true;

                RemoteSite site = sender as RemoteSite;

                AddSiteToTextMessagingMenu(site);


        }

        /// <summary>
        /// Entries are matched to sites by reference through Tag. A known site only has its label
        /// updated to its current Name, so calling this again after a name change refreshes the
        /// menu. An unknown site gets a new entry at the end, and the menu is made visible.
        /// </summary>
        private void AddSiteToTextMessagingMenu(RemoteSite s)
        {

            foreach (ToolStripMenuItem tsmi in textMessageToolStripMenuItem.DropDownItems)
            {
                RemoteSite rs = tsmi.Tag as RemoteSite;
                if(rs == s)
                {
                    //update the name if needed
                    if (tsmi.Text != s.Name)
                    {
                        tsmi.Text = s.Name;
                    }

                    return;
                }

            }

            ToolStripMenuItem newTsmi = new ToolStripMenuItem(s.Name);
            newTsmi.Tag = s;
            newTsmi.Click += new EventHandler(TextMessage_Click);
            textMessageToolStripMenuItem.DropDownItems.Add(newTsmi);

            textMessageToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// Undoes a remote site's registration: the site leaves dopData.remoteDirectConnectedSites
        /// and the text-message menu, and the menu is hidden once empty. The site is disposed only
        /// after it has been removed from both.
        /// </summary>
        void RemoteEthernetSite_ConnectionLost(object sender, EventArgs e)
        {

            RemoteDirectConnectedSite remoteSite = sender as RemoteDirectConnectedSite;

            dopData.remoteDirectConnectedSites.Remove(remoteSite);

            //remove  from the text message menu
            ToolStripMenuItem tsmiToRemove = null;
            foreach (ToolStripMenuItem tsmi in textMessageToolStripMenuItem.DropDownItems)
            {
                if (tsmi.Tag == remoteSite)
                {
                    tsmiToRemove = tsmi;
                    break;
                }
            }

            if (tsmiToRemove != null)
            {
                textMessageToolStripMenuItem.DropDownItems.Remove(tsmiToRemove);
            }

            if (textMessageToolStripMenuItem.DropDownItems.Count == 0)
            {
                textMessageToolStripMenuItem.Visible = false;
            }

            remoteSite.Dispose();

        }

        /// <summary>
        /// Each remote site keeps one TextMessageForm that is reused: a visible form is brought to
        /// the front, and a hidden one is shown again.
        /// </summary>
        void TextMessage_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            RemoteSite remoteSite = tsmi.Tag as RemoteSite;

            if (remoteSite.TextMessageForm.Visible)
            {
                remoteSite.TextMessageForm.BringToFront();
            }
            else
            {
                remoteSite.TextMessageForm.Show();
            }
        }

        /// <summary>
        /// Requests for the current network frequency are ignored, as are all requests while a
        /// prompt is open. If remote setting is allowed, the frequency is applied at once;
        /// otherwise a non-modal dialog asks the operator. For example, with the network at 150.0 a
        /// request for 151.5 opens the dialog, and a request for 152.0 arriving before it closes is
        /// dropped.
        /// </summary>
        void site_RemoteRequestsFreqChange(object sender, RemoteFreqChangeRequestArgs d)
        {
            if ((d.frequency != OptionsDialog.NetworkFrequency) && (remoteRequestingFrequencyChange == false))
            {
                if (OptionsDialog.AllowRemoteFrequencySetting)
                {
                    SetSitesToFrequency(d.frequency);
                    return;
                }

                RemoteSite remoteSite = sender as RemoteSite;
                RemoteFreqRequestDlg freqDlg = new RemoteFreqRequestDlg(d.frequency);
                freqDlg.MessageText = "Site " + remoteSite.Name + " requests a frequency change to " + d.frequency.ToString();
                freqDlg.FormClosing += new FormClosingEventHandler(FreqChangedlg_FormClosing);
                // The flag is raised before Show and cleared by FreqChangedlg_FormClosing, so only
                // one prompt is open at a time.
                remoteRequestingFrequencyChange = true;
                freqDlg.Show();
            }
        }

        /// <summary>
        /// Applies the dialog's frequency only if it was accepted. The flag is cleared on every
        /// close so the next request can prompt.
        /// </summary>
        void FreqChangedlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            RemoteFreqRequestDlg dlg = sender as RemoteFreqRequestDlg;

            if (dlg.accepted)
            {
                SetSitesToFrequency(dlg.frequency);
            }

            remoteRequestingFrequencyChange = false;
        }

        #endregion
        #region settings methods
        /// <summary>
        /// Assigning the current name does nothing. Otherwise the old port is closed first, since
        /// SerialPort refuses a PortName change while open; the old name goes back on the options
        /// COM list and the new one is taken off. The new name is saved as COMPORT in the COM
        /// section, and the mission file is marked changed. Any exception, such as a port held by
        /// another process, shows a message and skips saving.
        /// </summary>
        public string PolledPort
        {
            get { return serialPort1.PortName; }
            set
            {
                try
                {
                    if (serialPort1.PortName != value)
                    {
                        // While the polling worker is running, the port is swapped under a lock on
                        // serialPort1. This stops the worker from using a closed or half-renamed
                        // port. A port name without "COM" or "/dev/tty" cancels the worker instead of reopening.
                        if (pollingWorker.IsBusy)
                        {
                            lock (serialPort1)
                            {
                                serialPort1.Close();

                                if (serialPort1.PortName.Contains("COM") || serialPort1.PortName.StartsWith("/dev/tty"))
                                {
                                    OptionsDialog.AddCOMPort(serialPort1.PortName);
                                }
                                serialPort1.PortName = value;
                                if (serialPort1.PortName.Contains("COM") || serialPort1.PortName.StartsWith("/dev/tty"))
                                {
                                    serialPort1.Open();
                                    OptionsDialog.RemoveCOMPort(serialPort1.PortName);
                                }
                                else
                                {
                                    pollingWorker.CancelAsync();
                                }
                            }
                        }
                        else
                        {

                            //close the existing port
                            if (serialPort1.IsOpen)
                            {
                                serialPort1.Close();
                            }

                            // With the worker idle, the new port is only named, not opened.
                            // Switching COM3 to COM5 closes COM3 if it is open, lists COM3 again,
                            // delists COM5 and then saves COMPORT as COM5.
                            if (serialPort1.PortName.Contains("COM") || serialPort1.PortName.StartsWith("/dev/tty"))
                            {
                                OptionsDialog.AddCOMPort(serialPort1.PortName);
                            }
                            serialPort1.PortName = value;
                            OptionsDialog.RemoveCOMPort(serialPort1.PortName);

                        }

                        // The Section of the CurrentIniFile object is left set to COM after this
                        // write.
                        IniFile ini = OptionsDialog.CurrentIniFile;
                        ini.Section = "COM";
                        ini.SetVal("COMPORT", serialPort1.PortName);

                        OptionsDialog.MissionFileChanged = true;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Cannot open port " + value + " another process may be using this port.",
                        "Serial Port Error");
                }
            }
        }

        /// <summary>
        /// Clears the control site first so the previous one is released before new sites load.
        /// NUMSITE in SITES gives the count, and each site's keys carry its index, e.g. TYPE2 and
        /// IPPORT2 for the third site. A missing TYPE means POLLED, and an unknown TYPE creates
        /// nothing. Type-specific settings are applied before LoadCommonSiteDataFromIniFile, and
        /// AddLocalSite runs last for each site.
        /// </summary>
        private void LoadSitesFromIniFile(IniFile iniFile)
        {
            SetControlSite(null);
            iniFile.Section = "SITES";
            int numSites = iniFile.GetIntVal("NUMSITE", 0);

            //create the sites in memory
            for (int i = 0; i < numSites; i++)
            {
                string type = iniFile.GetStrVal("TYPE" + i.ToString(), "POLLED");

                switch (type)
                {
                    case "POLLED":
                        PolledSite pSite = new PolledSite(cmdQue);
                        LoadCommonSiteDataFromIniFile(iniFile, i, pSite);
                        AddLocalSite(pSite);


                        // COMPORT is a single key, so every POLLED entry sets PolledPort from the
                        // same value, and after the first one the unchanged name makes the setter
                        // do nothing. The section is switched back because the loop keeps reading
                        // indexed SITES keys.
                        iniFile.Section = "COM";
                        this.PolledPort = iniFile.GetStrVal("COMPORT", "NONE");
                        iniFile.Section = "SITES";

                        break;

                    case "MODEM":
                        // A missing phone number or port defaults to empty, and the init string
                        // falls back to a built-in default.
                        LocalModemSite mSite = new LocalModemSite(this);
                        mSite.PhoneNumber = iniFile.GetStrVal("PHONENO" + i.ToString(), "");
                        mSite.Port = iniFile.GetStrVal("PORT" + i.ToString(), "");
                        mSite.ProgramOriginateStr = iniFile.GetStrVal("INISTRING" + i.ToString(),
                                        "AT &F &D0 -SMS=1 #VLS=5 $SB2400 &E3 E0  X4 &W\r\n");

                        LoadCommonSiteDataFromIniFile(iniFile, i, mSite);
                        AddLocalSite(mSite);
                        break;
                    case "TCP":
                    case "ETHERNET":

                        LocalTCPSite eSite = new LocalTCPSite();

                        eSite.ServerPort = iniFile.GetIntVal("IPPORT" + i.ToString(), 2101);
                        eSite.ServerIPAddress = iniFile.GetStrVal("IPADDR" + i.ToString(), "127.0.0.1");
                        eSite.URL = iniFile.GetStrVal("URL" + i.ToString(), "");
                        eSite.URLEnabled = iniFile.GetBoolVal("URLENABLED" + i.ToString(), false);

                        LoadCommonSiteDataFromIniFile(iniFile, i, eSite);

                        AddLocalSite(eSite);
                        break;
                    case "UDP":

                        LocalUDPSite uSite = new LocalUDPSite();

                        uSite.ServerPort = iniFile.GetIntVal("IPPORT" + i.ToString(), 2101);
                        uSite.ServerIPAddress = iniFile.GetStrVal("IPADDR" + i.ToString(), "127.0.0.1");
                        uSite.URL = iniFile.GetStrVal("URL" + i.ToString(), "");
                        uSite.URLEnabled = iniFile.GetBoolVal("URLENABLED" + i.ToString(), false);

                        LoadCommonSiteDataFromIniFile(iniFile, i, uSite);

                        AddLocalSite(uSite);
                        break;
                    case "DIRECT":

                        string port = iniFile.GetStrVal("PORT" + i.ToString(), "");
                        LocalCOMSite cSite;
                        // An empty PORT entry selects the constructor that takes no port.
                        if(port.Length > 0)
                        {
                            cSite= new LocalCOMSite(this, port);
                        }
                        else
                        {
                            cSite = new LocalCOMSite(this);
                        }

                        LoadCommonSiteDataFromIniFile(iniFile, i, cSite);

                        AddLocalSite(cSite);
                        break;
                    case "MPT":

                        

                        MPTSite mptSite = new MPTSite();

                        mptSite.IpPort = iniFile.GetIntVal("IPPORT" + i.ToString(), 2101);
                        mptSite.IpAddress = iniFile.GetStrVal("IPADDR" + i.ToString(), "127.0.0.1");
                        mptSite.URL = iniFile.GetStrVal("URL" + i.ToString(), "");
                        mptSite.URLEnabled = iniFile.GetBoolVal("URLENABLED" + i.ToString(), false);

                        LoadCommonSiteDataFromIniFile(iniFile, i, mptSite);

                        AddLocalSite(mptSite);

                        break;
                }

            }

            // Built once every local site exists, before the virtual and beacon sections are read.
            SetupReceiverMenus();

            // load virtual sites
            iniFile.Section = "VSITES";
            // Switching Section makes the same NUMSITE and indexed key names refer to virtual
            // sites. When the keys are missing, empty latitude and longitude strings are passed to
            // the GeoConversion constructors.
            numSites = iniFile.GetIntVal("NUMSITE", 0);
            for (int i = 0; i < numSites; i++)
            {
                VirtualSite vSite = new VirtualSite();

                vSite.Name = iniFile.GetStrVal("NAME" + i.ToString(), "");
                // ENABLED is read with the site index.
                vSite.Enabled = iniFile.GetBoolVal("ENABLED" + i.ToString(), true);
                vSite.location.latitude = new GeoConversion.Latitude(iniFile.GetStrVal("LATITUDE" + i.ToString(), ""));
                vSite.location.longitude = new GeoConversion.Longitude(iniFile.GetStrVal("LONGITUDE" + i.ToString(), ""));

                // Virtual sites use the same status and move handlers as beacon sites, and they go
                // to dopData.virtualSites rather than the local site list.
                vSite.SiteEnableStatusChanged += new EventHandler(site_SiteStatusChanged);
                vSite.SiteMoveEnded += new EventHandler(localSite_SiteMoveEnded);
                dopData.virtualSites.Add(vSite);
            }

             // load Beacon sites
            iniFile.Section = "BEACONSITES";
            numSites = iniFile.GetIntVal("NUMSITE", 0);
            for (int i = 0; i < numSites; i++)
            {
                BeaconSite bSite = new BeaconSite();

                bSite.Name = iniFile.GetStrVal("NAME" + i.ToString(), "");
                // As with virtual sites, the beacon ENABLED key carries the site index.
                bSite.Enabled = iniFile.GetBoolVal("ENABLED" + i.ToString(), true);
                bSite.location.latitude = new GeoConversion.Latitude(iniFile.GetStrVal("LATITUDE" + i.ToString(), ""));
                bSite.location.longitude = new GeoConversion.Longitude(iniFile.GetStrVal("LONGITUDE" + i.ToString(), ""));
                // A missing FREQUENCY gives 100.0.
                bSite.Frequency = iniFile.GetDoubleVal("FREQUENCY" + i.ToString(), 100.0);

                bSite.SiteEnableStatusChanged += new EventHandler(site_SiteStatusChanged);
                bSite.SiteMoveEnded += new EventHandler(localSite_SiteMoveEnded);
                dopData.beaconSites.Add(bSite);
            }


            // reset indexer pointer
            iniFile.Section = "SITES";
            foreach (LocalSite site in dopData.localSites)
            {

                // Restores the saved choice by replaying clicks, so the usual handlers run. The
                // scan menu item whose text equals the site's name is clicked, which sets the
                // control site and builds its bank menu. A name with no matching entry, such as a
                // site whose receiver type is not offered for scanning, selects nothing.
                if (site.IsControlSite && site.Enabled)
                {
                    foreach (ToolStripMenuItem item in controlSiteToolStripMenuItem.DropDownItems)
                    {
                        if (item.Text == site.Name)
                        {
                            item.PerformClick();
                            break;
                        }
                    }

                    // SCANBANK defaults to 0 and is used only if it falls within the freshly built
                    // bank menu: 3 with four banks clicks "Bank 3", while 7 is ignored. That click
                    // starts a scan only if runButton is checked.
                    int scanBank = iniFile.GetIntVal("SCANBANK", 0);

                    if ((scanBank >= 0) && (scanBank < scanBankToolStripMenuItem.DropDownItems.Count))
                    {
                        scanBankToolStripMenuItem.DropDownItems[scanBank].PerformClick();
                    }
                }
            }
#endregion
        }

    }
}
