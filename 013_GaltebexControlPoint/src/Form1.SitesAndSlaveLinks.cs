/*
 * Drives the control point's run-time side: it sets receiver menu visibility from the configured
 * receiver types, registers and removes sites, loads per-site settings from an INI file, and opens
 * the poll port. The run button performs the startup sequence, which starts data collection and
 * either software scanning or bank scanning, and builds the radio-modem poll controller or the
 * slave link to a network control site (NCS). Data arriving from the NCS is merged into
 * dopData.ncsSites, matched on location, SlaveID, RemoteID or name depending on the path, and then
 * drives position-estimate updates. Handlers raised off the UI thread are passed to it with Invoke
 * or BeginInvoke before they touch controls or dopData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using Galtebex.ZenmeLia;
using Galtebex.GeoConversion;
using Galtebex.NumTextLibrary;
using Galtebex.Utilities;
using Galtebex.ControlPointLibrary;
using DoppControls = Galtebex.ZenmeLia;
using Galtebex.TextMessaging;
using Galtebex.RemoteControlLibrary;
using Galtebex.Mapping;
using Galtebex.NetworkMonitoring;

namespace Galtebex.ControlPoint
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds the union of capabilities over all local sites: a control is shown if at least
        /// one site's receiver type needs it. Types not in the switch add nothing. With a PCR1500
        /// site and an AOR5000 site, RxButton comes from both and RxMemory only from the AOR5000,
        /// so every control ends up visible. With no local sites, everything stays hidden.
        /// </summary>
        private void SetupReceiverMenus()
        {
            bool RxMemory = false;
            bool RxButton = false;

            foreach (LocalSite ls in dopData.localSites)
            {
                switch (ls.rx.RxType)
                {
                    case Receiver.RXTYPE.SR2200:
                        RxMemory = true;
                        RxButton = true;
                        break;
                    case Receiver.RXTYPE.ICOM:
                        RxMemory = true;
                        RxButton = true;
                        break;
                    case Receiver.RXTYPE.PCR1500:
                        RxButton = true;
                        break;
                    case Receiver.RXTYPE.AOR8600:
                        RxButton = true;
                        break;
                    case Receiver.RXTYPE.AOR5000:
                        RxMemory = true;
                        RxButton = true;
                        break;
                }
            }

            // Everything is hidden first so that visibility set by an earlier call cannot outlast
            // a change in the site list.
            rxMemoryDropDownButton.Visible = false;
            receiverButton.Visible = false;
            tuningStepMenuItem.Visible = false;
            channelLabel.Visible = false;
            channelsToolStripMenuItem.Visible = false;
            channelDropDownButton.Visible = false;
            FreqDisplay.Visible = false;
            tuneReceiverToolStripMenuItem.Visible = false;

            if (RxMemory == true)
            {
                rxMemoryDropDownButton.Visible = true;
            }

            if (RxButton == true)
            {
                receiverButton.Visible = true;
                tuningStepMenuItem.Visible = true;
                channelLabel.Visible = true;
                channelsToolStripMenuItem.Visible = true;
                channelDropDownButton.Visible = true;
                FreqDisplay.Visible = true;
                tuneReceiverToolStripMenuItem.Visible = true;
            }
        }
        /// <summary>
        /// Works the other way round from SetupReceiverMenus: it takes one receiver type, starts
        /// with every control visible and hides only what that type lacks. SR2200, ICOM and AOR5000
        /// fall through the switch and keep everything, and OTHER hides all eight controls.
        /// </summary>
        private void SetUpReceiverButtonsAndMenus(Receiver.RXTYPE rxType)
        {
            rxMemoryDropDownButton.Visible = true;
            receiverButton.Visible = true;
            tuningStepMenuItem.Visible = true;
            channelLabel.Visible = true;
            channelsToolStripMenuItem.Visible = true;
            channelDropDownButton.Visible = true;
            FreqDisplay.Visible = true;
            tuneReceiverToolStripMenuItem.Visible = true;
            switch (rxType)
            {
                case Receiver.RXTYPE.AOR8600:

                    //correct for AR8200
                    rxMemoryDropDownButton.Visible = false;

                    break;
                case Receiver.RXTYPE.PCR1500:
                    rxMemoryDropDownButton.Visible = false;
                    break;


                case Receiver.RXTYPE.OTHER:
                    rxMemoryDropDownButton.Visible = false;
                    receiverButton.Visible = false;
                    tuningStepMenuItem.Visible = false;
                    channelLabel.Visible = false;
                    channelsToolStripMenuItem.Visible = false;
                    channelDropDownButton.Visible = false;
                    FreqDisplay.Visible = false;
                    tuneReceiverToolStripMenuItem.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Handlers are attached before the site joins dopData.localSites, so the form hears
        /// enable, move-end and bearing events from the moment the site is part of the list.
        /// </summary>
        private void AddLocalSite(LocalSite s)
        {
            s.SiteEnableStatusChanged +=
                new EventHandler(site_SiteStatusChanged);
            s.SiteMoveEnded +=
                new EventHandler(localSite_SiteMoveEnded);
            s.BearingChanged +=
                new Site.BearingChangedEventHandler(site_BearingChanged);

            dopData.localSites.Add(s);

        }

        /// <summary>
        /// Detaches the site from the data list, the receiver control dialog and the scan menu
        /// before disconnecting and disposing it, so none of those lists still holds it once it is
        /// disposed.
        /// </summary>
        public void RemoveLocalSite(LocalSite s)
        {
            dopData.localSites.Remove(s);
            ReceiverControlDialog.RemoveSite(s);
            RemoveSiteFromScanMenu(s);
            s.Disconnect(false);
            s.Dispose();

        }

        /// <summary>
        /// Wires frequency-change requests, bearing changes and name changes. Sites in this list
        /// are also the targets of the NCS messages sent from the delayed-bearing handlers below.
        /// </summary>
        private void AddRemoteDirectConnectedSite(RemoteDirectConnectedSite s)
        {
            s.RemoteRequestsFreqChange += new RemoteDirectConnectedSite.RemoteFreqChangeRequestHandler(site_RemoteRequestsFreqChange);
            s.BearingChanged += new Site.BearingChangedEventHandler(site_BearingChanged);
            s.SiteNameChanged += new EventHandler(RemoteSite_SiteNameChanged);
            dopData.remoteDirectConnectedSites.Add(s);
        }
        /// <summary>
        /// A rename rebuilds the site's entry in the text messaging menu so the menu shows the new
        /// name.
        /// </summary>
        private void RemoteSite_SiteNameChanged(object sender, EventArgs e)
        {
            AddSiteToTextMessagingMenu(sender as RemoteSite);
        }
        /// <summary>
        /// Bearings from every kind of site reach the scanner, but only once StartSoftwareScan has
        /// created it. Before that, the bearing is ignored here.
        /// </summary>
        private void site_BearingChanged(object sender, BearingEvtArgs b)
        {
            if (scanner != null)
                scanner.SignalBearingReceived();
        }
        /// <summary>
        /// Each key except SWPRATE has the site number appended, so siteNum 3 reads COLOR3, NAME3
        /// and so on. Missing keys fall back to the defaults shown: DF address 1, name "SITE3",
        /// receiver address 0x4A, a 12 by 12 marker, volume and squelch 20, and enabled.
        /// </summary>
        private void LoadCommonSiteDataFromIniFile(IniFile iniFile,
            int siteNum, LocalSite s)
        {

            // The colour is stored as a packed ARGB integer. The default 0 has alpha 0, which
            // gives a fully transparent colour.
            s.color = Color.FromArgb(iniFile.GetIntVal("COLOR" + siteNum.ToString(), 0));
            s.df.dfAddress = (uint)iniFile.GetIntVal("DFADDR" + siteNum.ToString(), 1);
            s.location.latitude = new Latitude(iniFile.GetStrVal("LATITUDE" + siteNum.ToString(), ""));
            s.location.longitude = new Longitude(iniFile.GetStrVal("LONGITUDE" + siteNum.ToString(), ""));
            s.Name = iniFile.GetStrVal("NAME" + siteNum.ToString(), "SITE" + siteNum.ToString());
            s.local = iniFile.GetBoolVal("LOCAL" + siteNum.ToString(), false);
            s.SlaveId = (uint)iniFile.GetIntVal("SLAVEID" + siteNum.ToString(), 0);

            // SWPRATE has no site suffix, so every site loaded through here gets the same sweep
            // rate. The stored integer is cast to the enum and defaults to 3.
            s.df.dfSettings.sweepRate =
                (DirectionFinder.SweepRate)iniFile.GetIntVal("SWPRATE", 3);
            s.SetDirectionFinderSweepRate(s.df.dfSettings.sweepRate);
            s.AudioMonitoringEnabled = iniFile.GetBoolVal("AUDIOMONITORENABLED" + siteNum.ToString(), false);
            s.IsControlSite = iniFile.GetBoolVal("ISCONTROLSITE" + siteNum.ToString(), false);
            // The handler is attached before SetReceiver, so that if SetReceiver raises
            // ReceiverChanged, the form already handles it.
            s.ReceiverChanged += new EventHandler(site_ReceiverChanged);
            s.SetReceiver((Receiver.RXTYPE)iniFile.GetIntVal("RXTYPE" + siteNum.ToString(), 0));
            s.ReceiverAddress = (uint)iniFile.GetIntVal("RCVADDR" + siteNum.ToString(), 0x4A);

            // A single DIM value gives a square marker size.
            int dim = iniFile.GetIntVal("DIM" + siteNum.ToString(), 12);
            s.size = new Size(dim, dim);
            s.CalConstant = iniFile.GetIntVal("CAL" + siteNum.ToString(), 0);
            s.Enabled = iniFile.GetBoolVal("ENABLED" + siteNum.ToString(), true);
            s.RXVolume = iniFile.GetIntVal("VOLUME" + siteNum.ToString(), 20);
            s.RXSquelch = iniFile.GetIntVal("SQUELCH" + siteNum.ToString(), 20);
        }
        /// <summary>
        /// Opens only when the port is closed, its name looks like a Windows COM port or a Unix tty
        /// device, and the poll worker is idle. After opening, it starts the worker with a fresh
        /// CommandCarrier. It returns false only when Open or RunWorkerAsync throws. It also
        /// returns true when nothing was opened, for example when the port was already open or the
        /// name did not match.
        /// </summary>
        public bool OpenPollCOMPort()
        {
            //poll port
            if ((serialPort1.IsOpen == false) && (serialPort1.PortName.Contains("COM") || serialPort1.PortName.StartsWith("/dev/tty")) && !pollingWorker.IsBusy)
            {
                try
                {
                    serialPort1.Open();
                    pollingWorker.RunWorkerAsync(new CommandCarrier());
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to open port " + serialPort1.PortName + "\n" + "Check to see if another application is using it", "COM Port Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return (false);
                }
            }
            return (true);
        }
        /// <summary>
        /// A false result means the worker was busy: cancellation has only been requested, and the
        /// port is still open. Callers must try again later to actually close it. True means the
        /// port is now closed or was never open.
        /// </summary>
        public bool ClosePollCOMPort()
        {
            if (pollingWorker.IsBusy)
            {
                //busy doing a write. do nothing until done.
                pollingWorker.CancelAsync();
                return (false);
            }
            else
            {
                if (serialPort1.IsOpen == true)
                    serialPort1.Close();
            }
            return (true);

        }
        /// <summary>
        /// Runs only when the button is not already checked, so a second click while running does
        /// nothing. Site editing, playback and mission menus are disabled for the whole run. The
        /// step order matters: the link objects and log files exist before bearing collection
        /// starts, and the timers are set up before any scan begins.
        /// </summary>
        private void runButton_Click(object sender, System.EventArgs e)
        {
            if (!runButton.Checked)
            {
                // The run carries on whatever this returns. A failure shows up only as the message
                // box inside OpenPollCOMPort.
                OpenPollCOMPort();

                runButton.Checked = true;
                stopButton.Checked = false;
                siteEditorToolStripMenuItem.Enabled = false;
                playbackToolStripMenuItem.Enabled = false;
                newMissionToolStripMenuItem.Enabled = false;
                openMissionToolStripMenuItem.Enabled = false;

                // Because runButton.Checked is already true here, CreateRadioModemController's
                // immediate first sync tick depends only on EnableRemotePolling succeeding.
                CreateRadioModemController();
                CreateSlaveInterface();

                DataLogger.CheckAndOpenLogFiles();

                if (OptionsDialog.PlayBackEnabled)
                {

                    CheckAndOpenPlaybackFile();
                }

                //wait before reading from TCP connection
                Thread.Sleep(50);

                dopData.StartBearingDataCollection();
                // SystemSyncTime is used directly as the timer interval in milliseconds.
                // PriorityChannelTime is multiplied by 1000 below, so 30 becomes a 30000 ms
                // interval.
                SyncTimer.Interval = Galtebex.Utilities.OptionsDialog.SystemSyncTime;
                SyncTimer.Enabled = true;
                Galtebex.Utilities.OptionsDialog.DataCollectionRunning = true;

                priorityTimer.Interval = Galtebex.Utilities.OptionsDialog.PriorityChannelTime * 1000;
                //find priority channel so the timer behind it can start from clicking run
                foreach (ToolStripMenuItem item in channelDropDownButton.DropDownItems)
                {
                    // If several channels are marked priority, the last one in menu order wins. If
                    // none is marked, priorityChannel keeps whatever value it already had.
                    Channel c = item.Tag as Channel;
                    if (c.Priority == true)
                    {
                        priorityChannel = c;
                    }
                }
                //scan if not connected to a control site.
                if ((controlSite == null) || (BankToScan < 0))
                {
                    // With no control site, or a negative bank, all sites are tuned to the network
                    // frequency, and software scanning runs only if it is enabled. Otherwise the
                    // control site's bank is scanned.
                    SetSitesToFrequency(OptionsDialog.NetworkFrequency);
                    if (OptionsDialog.ScanEnabled == true)
                        StartSoftwareScan();
                }
                else
                {
                    //if connected to control site, then scan that banks chans
                    StartScanning((uint)BankToScan);
                }

                // The menu is shown only when something such as the "Mobiles" item has been added
                // to it.
                if (textMessageToolStripMenuItem.DropDownItems.Count > 0)
                    textMessageToolStripMenuItem.Visible = true;
                // Pressing run while hold is checked only clears hold, so audio monitoring is set
                // up and started only on a run made without hold.
                if (holdButton.Checked)
                {
                    holdButton.Checked = false;
                }
                else
                {
                    if (OptionsDialog.AudioMonitoringEnabled)
                    {
                        SetupAudioMonitoring();
                        audioMonitorForm.StartAudioMonitoring();
                    }
                }
            }
        }
        /// <summary>
        /// The scanner is created once and kept, and its dwell, monitor and linger timeouts all go
        /// to one handler that retunes the sites. The frequency list is rebuilt from every channel
        /// in the dropdown, in menu order, on each call.
        /// </summary>
        private void StartSoftwareScan()
        {
            //scan checked items    
            if (scanner == null)
            {
                scanner = new Scanner();
                scanner.DwellTimeout += new Scanner.ScannerTimerEventHandler(scanner_Timeout);
                scanner.MonitorTimeout += new Scanner.ScannerTimerEventHandler(scanner_Timeout);
                scanner.LingerTimeout += new Scanner.ScannerTimerEventHandler(scanner_Timeout);
            }
            double[] freqs = new double[channelDropDownButton.DropDownItems.Count];

            // Starting at -1 with a pre-increment makes the first write land on index 0.
            int i = -1;
            foreach (ToolStripMenuItem item in channelDropDownButton.DropDownItems)
            {
                freqs[++i] = ((Channel)item.Tag).Frequency;
            }
            scanner.StartScan(freqs);
        }
        /// <summary>
        /// Each scanner timeout moves every site to the frequency the scanner hands over.
        /// </summary>
        private void scanner_Timeout(object sender, ScannerEventArgs e)
        {
            SetSitesToFrequency(e.frequency);
        }
        /// <summary>
        /// Runs only when the radio modem is enabled and the slave connection is not, so the two
        /// roles never run together. The controller and its event wiring are created once and kept
        /// across runs. Polling is re-enabled on every call, and the first sync tick is fired at
        /// once when enabling succeeds during a run.
        /// </summary>
        private void CreateRadioModemController()
        {
            if ((OptionsDialog.RadioModemEnabled == true) && (OptionsDialog.SlaveConnectionEnabled == false))
            {
                if (remotePollController == null)
                {
                    remotePollController = new RemotePollController(OptionsDialog.RadioModemCOMPort);
                    remotePollController.DelayedBearingUpdated +=
                        new EventHandler<DelayedBearingUpdateTimeArgs>(remotePollController_DelayedBearingUpdated);
                    remotePollController.DelayedBearingUpdateComplete +=
                        new EventHandler(remotePollController_DelayedBearingUpdateComplete);
                    remotePollController.RemotePollTransmitting +=
                        new EventHandler(remotePollController_RemotePollTransmitting);
                    remotePollController.MobileRequestsFreqChange +=
                        new RemotePollController.MobileFreqChangeRequestHandler(site_RemoteRequestsFreqChange); 
                    remotePollController.SyncTimerTick +=
                        new EventHandler(remotePollController_SyncTimerTick);
                }
                if (remotePollController.EnableRemotePolling(dopData.radioModemSites) &&
                    runButton.Checked)
                    remotePollController_SyncTimerTick(this, new EventArgs());


                // The menu item opens the controller's mobile text window through
                // mobileText_Click.
                ToolStripMenuItem mobileToolMenuItem = new ToolStripMenuItem("Mobiles");
                mobileToolMenuItem.Click += new EventHandler(mobileText_Click);
                textMessageToolStripMenuItem.DropDownItems.Add(mobileToolMenuItem);
            }
        }
        private void mobileText_Click(Object sender, EventArgs e)
        {
            if (remotePollController != null)
                remotePollController.ShowMobileText();
        }
        /// <summary>
        /// In slave mode, the local tuning controls are disabled because the frequency comes from
        /// the NCS. slaveBtn.Tag false means "follow the NCS frequency", which
        /// slaveInterface_Delegate checks before retuning. The switch chooses the transport. The
        /// radio modem, phone and direct links route their events through wrappers that marshal to
        /// the UI thread, while the TCP and UDP links attach the handlers directly.
        /// </summary>
        private void CreateSlaveInterface()
        {

            if (OptionsDialog.SlaveConnectionEnabled == true)
            {
                slaveBtn.Visible = true;
                channelsToolStripMenuItem.Enabled = false;
                channelDropDownButton.Enabled = false;
                tuneReceiverToolStripMenuItem.Enabled = false;
                FreqDisplay.Enabled = false;
                requestFrequencyChangeToolStripMenuItem.Visible = false;
                slaveBtn.Tag = false;

                switch (OptionsDialog.SlaveConnection)
                {
                    case OptionsDialog.SlaveConnectionType.RADIO_MODEM:
                        slaveConnect = new SlaveRadioModemConnect(OptionsDialog.SlaveCOMPort,
                            dopData.localSites,dopData.ActiveMobileSite,dopData.ActiveMobileMPTSite);
                        slaveConnect.FrequencyReceived += new EventHandler(slaveInterface_FrequencyChanged);
                        (slaveConnect as SlaveRadioModemConnect).SlaveNCSReceived += new SlaveRadioModemConnect.SlaveNCSReceivedEventHandler(slaveRadioModemNCSReceived);
                        break;
                    case OptionsDialog.SlaveConnectionType.TCPIP:
                        // A mobile uses the standard mobile site if one is active, or else the MPT
                        // mobile site. If neither exists, no connection is created and the shared
                        // setup below is skipped.
                        if (OptionsDialog.ConfiguredAsMobile)
                        {
                            if (dopData.ActiveMobileSite != null)
                                slaveConnect = new SlaveDirectConnectTCPMobile(dopData.ActiveMobileSite);
                            else if (dopData.ActiveMobileMPTSite != null)
                                slaveConnect = new SlaveDirectConnectTCPMobile(dopData.ActiveMobileMPTSite);
                        }
                        else
                            slaveConnect = new SlaveDirectConnectTCP(dopData.localSites);
                        if (slaveConnect == null)
                            break;
                        slaveConnect.FrequencyReceived += new EventHandler(slaveInterface_Delegate);
                        (slaveConnect as SlaveDirectConnect).NCSFixedSiteDataReceived += new EventHandler(NCSFixedSiteDataReceived);
                        (slaveConnect as SlaveDirectConnect).NCSMobileSiteDataReceived += new SlaveDirectConnect.NCSMobileDataEventHandler(NCSMobileSiteDataReceived);
                        (slaveConnect as SlaveDirectConnect).NCSMobileDone += new EventHandler(NCSMobileDone);
                        break;
                    case OptionsDialog.SlaveConnectionType.UDPIP:
                        if (OptionsDialog.ConfiguredAsMobile)
                        {
                            if (dopData.ActiveMobileSite != null)
                                slaveConnect = new SlaveDirectConnectUDPMobile(dopData.ActiveMobileSite);
                            else if (dopData.ActiveMobileMPTSite != null)
                                slaveConnect = new SlaveDirectConnectUDPMobile(dopData.ActiveMobileMPTSite);
                        }
                        else
                            slaveConnect = new SlaveDirectConnectUDP(dopData.localSites);
                        if (slaveConnect == null)
                            break;
                        slaveConnect.FrequencyReceived += new EventHandler(slaveInterface_Delegate);
                        (slaveConnect as SlaveDirectConnect).NCSFixedSiteDataReceived += new EventHandler(NCSFixedSiteDataReceived);
                        (slaveConnect as SlaveDirectConnect).NCSMobileSiteDataReceived += new SlaveDirectConnect.NCSMobileDataEventHandler(NCSMobileSiteDataReceived);
                        (slaveConnect as SlaveDirectConnect).NCSMobileDone += new EventHandler(NCSMobileDone);
                        break;
                    case OptionsDialog.SlaveConnectionType.PHONE:
                        slaveConnect = new SlaveDirectConnectModem(dopData.localSites);
                        slaveConnect.FrequencyReceived += new EventHandler(slaveInterface_FrequencyChanged);
                        (slaveConnect as SlaveDirectConnect).NCSFixedSiteDataReceived += new EventHandler(slaveCOMInterface_NCSFixedSiteDataReceived);
                        (slaveConnect as SlaveDirectConnect).NCSMobileSiteDataReceived += new SlaveDirectConnect.NCSMobileDataEventHandler(slaveCOMInterface_NCSMobileSiteDataReceived);
                        break;
                    case OptionsDialog.SlaveConnectionType.DIRECT:
                        slaveConnect = new SlaveDirectConnectCOM(dopData.localSites);
                        slaveConnect.FrequencyReceived += new EventHandler(slaveInterface_FrequencyChanged);
                        (slaveConnect as SlaveDirectConnect).NCSFixedSiteDataReceived += new EventHandler(slaveCOMInterface_NCSFixedSiteDataReceived);
                        (slaveConnect as SlaveDirectConnect).NCSMobileSiteDataReceived += new SlaveDirectConnect.NCSMobileDataEventHandler(slaveCOMInterface_NCSMobileSiteDataReceived);
                        break;
                }
                // The local network frequency is set before Connect. The Connected handler adds
                // the NCS text messaging entry.
                if (slaveConnect != null)
                {
                    slaveConnect.LocalFrequency = OptionsDialog.NetworkFrequency;
                    slaveConnect.Connected += new EventHandler(slaveConnect_Connected);
                    slaveConnect.Connect();
                }
            }
        }

        /// <summary>
        /// Invoke is synchronous: the receiving thread waits until the UI thread has merged the
        /// whole message.
        /// </summary>
        private void slaveRadioModemNCSReceived(object sender, SlaveRecveivedNCSDataEventArgs e)
        {
            Object[] args = { sender, e };
            SlaveNCSDataHandler d = new SlaveNCSDataHandler(slaveRadioModemNCSReceivedInMainThread);
            this.Invoke(d, args);            
        }
        /// <summary>
        /// Fixed sites are matched by exact latitude and longitude equality. Unknown ones are added
        /// as enabled, and each bearing in the list is assigned in turn. Remote sites whose SlaveID
        /// belongs to one of this station's own local or mobile sites are skipped. Others are
        /// matched by SlaveID and created as mobile or fixed according to heading. Afterwards,
        /// estimates are updated for each listed time and the delayed bleed-in is started.
        /// </summary>
        private void slaveRadioModemNCSReceivedInMainThread(object sender, SlaveRecveivedNCSDataEventArgs e)
        {
            NCSSite foundSite;
            foreach (NCStoSlaveData fS in e.fixedSiteList)
            {
                foundSite=null;
                foreach(NCSSite bS in dopData.ncsSites){
                    if ( bS.location.latitude.Value == fS.Location.latitude.Value  && 
                        bS.location.longitude.Value == fS.Location.longitude.Value)
                    {
                        foundSite = bS;
                        break;
                    }
                }            
                if (foundSite == null)
                {
                    foundSite = new NCSSite();
                    foundSite.location = fS.Location;
                    foundSite.Name = fS.Name;
                    foundSite.Enabled = true;
                    dopData.ncsSites.Add(foundSite);
                }

                foundSite.Frequency = fS.Frequency;

                foreach (BearingUpdate bU in fS.Bearings)
                {
                    foundSite.bearingValue = bU;
                }
            }
            // This loop skips any remote entry that is really one of this station's own sites, so
            // its own data is not added twice as an NCS site.
            foreach (NCStoSlaveData mS in e.remoteSiteList)
            {
                bool islocal = false;
                //check if one of our local sites or mobiles                 
                foreach (LocalSite l in dopData.localSites)
                {
                    if (l.SlaveId == mS.SlaveID)
                    {
                        islocal = true;
                        break;
                    }
                }
                if(dopData.ActiveMobileSite!=null)
                    if (dopData.ActiveMobileSite.SlaveId == mS.SlaveID)
                    {
                        islocal = true;
                    }
                if (dopData.ActiveMobileMPTSite != null)
                        if (dopData.ActiveMobileMPTSite.SlaveId == mS.SlaveID)
                        {
                            islocal = true;
                        }
                if (islocal)
                    continue;
                 
                NCSSite foundRemote = null;
                foreach (NCSSite n in dopData.ncsSites)
                {
                    if (n.SlaveID == mS.SlaveID)
                    {
                        foundRemote = n;
                        break;
                    }
                }
                if (foundRemote == null)
                {
                    
                    // A heading above zero makes a new entry a mobile site. The type is fixed at
                    // creation, so an entry first seen with heading 0 stays an NCSSite, and the
                    // heading update below never applies to it.
                    if (mS.Heading > 0)
                    {
                        foundRemote = new NCSMobileSite();                        
                    }
                    else
                    {
                        foundRemote = new NCSSite();                        
                    }
                    foundRemote.Enabled = true;
                    foundRemote.SlaveID = mS.SlaveID;
                    foundRemote.Name = mS.Name;
                    foundRemote.location = mS.Location;
                    dopData.ncsSites.Add(foundRemote);
                }
                foundRemote.Frequency = mS.Frequency;
                // The site's bearing changes only when the message carries at least one bearing.
                // Otherwise the previous bearing is kept.
                if (mS.Bearings.Count > 0)
                    foundRemote.bearingValue = mS.Bearing;
                if (mS.Heading > 0 && foundRemote is NCSMobileSite)
                {
                    (foundRemote as NCSMobileSite).Heading = mS.Heading;
                    foundRemote.location = mS.Location;
                }
            }
            foreach (DateTime newTime in e.timeList)
            {
                dopData.UpdatePositionEstimates(newTime);
            }
            dopData.StartDelayedEstimateBleedIn();
            // Reuses the connected handler so the NCS text menu entry appears once radio modem
            // data has arrived.
            slaveConnect_Connected(sender,e);
        }
        /// <summary>
        /// The NCS entry is added only when the text menu is empty, so any existing entry, such as
        /// "Mobiles", also stops it from being added.
        /// </summary>
        private void slaveConnect_Connected(object sender, EventArgs e)
        {
            textMessageToolStripMenuItem.Visible = true;
            //if we don't have an ncs text menu item.
            if(textMessageToolStripMenuItem.DropDownItems.Count==0)
            {
                ToolStripMenuItem ncsTextItem = new ToolStripMenuItem("Network Control Site");
                //name the textform for slave
                (sender as SlaveConnect).TextMessageForm.Text = "NCS";
                ncsTextItem.Click += new EventHandler(slaveTextMessage_Click);
                textMessageToolStripMenuItem.DropDownItems.Add(ncsTextItem);
            }
        }
        private void slaveTextMessage_Click(object sender, EventArgs e)
        {
            slaveConnect.TextMessageForm.Show();
        }
        /// <summary>
        /// The end of a mobile data batch from the NCS starts the delayed estimate bleed-in.
        /// </summary>
        private void NCSMobileDone(object sender, EventArgs e) 
        {
            dopData.StartDelayedEstimateBleedIn();
        }
        /// <summary>
        /// BeginInvoke queues the merge on the UI thread and returns without waiting.
        /// </summary>
        private void slaveCOMInterface_NCSMobileSiteDataReceived(object sender, MobileSiteDataReceivedEventArgs e)
        {
            Object[] args = { sender, e };
            BeginInvoke(new MobileSiteDataHandler(NCSMobileSiteDataReceived), args);

        }
        /// <summary>
        /// The bearing time is rebuilt from the link's sync clock. For example, with SyncTime
        /// 10:00:10.000, SyncInterval 10000 ms, timeSlot 3 and MasterSyncInterval 500 ms, the time
        /// is 10:00:00.000 plus 1.5 s, giving 10:00:01.500. Mobiles are matched by RemoteID among
        /// NCSMobileSite entries only, and the received frequency is divided by 1e6, so 152500000
        /// becomes 152.5.
        /// </summary>
        private void NCSMobileSiteDataReceived(object sender, MobileSiteDataReceivedEventArgs e)
        {
            
            NCSToSlaveMobileDataMsg m = e.Msg;
            SlaveDirectConnect sw = sender as SlaveDirectConnect;

            DateTime syncTime = sw.SyncTime - (TimeSpan.FromMilliseconds(sw.SyncInterval))
                + TimeSpan.FromMilliseconds(m.radioModemSiteData.timeSlot*sw.MasterSyncInterval);

            foreach (SiteSingleBearingData site in m.radioModemSiteData.data)
            {
                NCSMobileSite foundSite = null;
                //look for site in remote table
                foreach (NCSSite remoteSite in dopData.ncsSites)
                {
                    if (remoteSite is NCSMobileSite &&
                        (remoteSite as NCSMobileSite).RemoteID == site.remoteID)
                    {
                        foundSite = remoteSite as NCSMobileSite; break;
                    }
                }
                if (foundSite == null)
                {
                    //add to list
                    foundSite = new NCSMobileSite();
                    dopData.ncsSites.Add(foundSite);
                    foundSite.RemoteID = site.remoteID;
                }
                foundSite.location = site.location;
                foundSite.Heading = site.heading;
                foundSite.Frequency = site.frequency / 1.0e6;
                // Every site in one message gets the same syncTime, so their bearings line up in
                // the single estimate update below.
                Bearing b = new Bearing();
                {
                    b.Value = site.bearing;
                    b.SMeterReading = site.sMeter;
                    b.time = syncTime;
                    foundSite.bearing = b;
                }
            }
            dopData.UpdatePositionEstimates(syncTime);

        }
        private void slaveCOMInterface_NCSFixedSiteDataReceived(object sender, EventArgs e)
        {
            Object[] args = { sender, e };
            BeginInvoke(new FixedSiteDataHandler(NCSFixedSiteDataReceived), args);
        }
        /// <summary>
        /// Here the sender is the received message itself, not the connection. Sites are matched by
        /// name. Unknown ones are added as enabled. While slaveBtn is unchecked, the sites are
        /// retuned to the NCS frequency. A message type that carries a bearing time keeps that time
        /// in the update.
        /// </summary>
        private void NCSFixedSiteDataReceived(object sender, EventArgs e)
        {
            NCSToSlaveFixedSiteDataMsgHolder m = sender as NCSToSlaveFixedSiteDataMsgHolder;

            
            NCSSite foundSite = null;
            foreach (NCSSite site in dopData.ncsSites)
            {
                if (site.Name == m.siteName )
                {
                    foundSite = site;
                    break;
                }
            }
            if (foundSite == null)
            {
                foundSite = new NCSSite();
                dopData.ncsSites.Add(foundSite);
                foundSite.Enabled = true;
            }
            foundSite.location = m.location;
            foundSite.Frequency = m.Frequency;
            foundSite.Name = m.siteName;
            if (slaveBtn.Checked == false)
            {
                SetSitesToFrequency(m.Frequency);
            }

            if (sender is NCSToSlaveFixedSiteDataWithBearingTimeMsg)
            {
                NCSToSlaveFixedSiteDataWithBearingTimeMsg m2 = sender as NCSToSlaveFixedSiteDataWithBearingTimeMsg;
                foundSite.bearingValue = new BearingUpdate(m.bearing, m.sMeter, m2.bearingTime);
            }
            else
            {
                foundSite.bearingValue = new BearingUpdate(m.bearing, m.sMeter);
            }

            // slaveBtnState flips on every message, so the button image is swapped and the timer
            // restarted on every second fixed-site message only.
            if(slaveBtnState == true)
            {
                slaveBtn.Image = this.imageList1.Images[0];
                slaveBtnState = false;
                slaveBtnTimer.Start();
            }
            else
                slaveBtnState = true;
        }
        /// <summary>
        /// Passes the event to the UI thread without waiting. The work happens in
        /// slaveInterface_Delegate.
        /// </summary>
        private void slaveInterface_FrequencyChanged(object sender, EventArgs e)
        {          
            this.BeginInvoke(new EventHandler(slaveInterface_Delegate));
        }
        /// <summary>
        /// Flashes the slave button and restarts its timer on each frequency message. The sites are
        /// retuned to the link's bearing frequency only while slaveBtn.Tag is false, which
        /// CreateSlaveInterface sets.
        /// </summary>
        private void slaveInterface_Delegate(object sender, EventArgs e)
        {
            slaveBtn.Image = this.imageList1.Images[0];
            slaveBtnTimer.Start();
            if ((bool)slaveBtn.Tag == false && slaveConnect != null)
            {
                SetSitesToFrequency(slaveConnect.BearingFrequency);
            }
        }
        /// <summary>
        /// Local sites are blanked while the radio modem transmits, but only if the selected
        /// channel is strictly between half and twice the modem frequency. With a modem at 450, the
        /// range is 225 to 900, exclusive: a channel at 460 blanks the sites, and one at 150 does
        /// not.
        /// </summary>
        private void remotePollController_RemotePollTransmitting(object sender, EventArgs e)
        {
            double f = GetSelectedChannel().Frequency;
            if (f > 0.5 * OptionsDialog.RadioModemFrequency &&
                f < 2.0 * OptionsDialog.RadioModemFrequency)
            {

                foreach (LocalSite sw in dopData.localSites)
                {
                    sw.BlankLocalSite();
                }
            }
        }
        /// <summary>
        /// Uses the same band check as RemotePollTransmitting. It then sends the queued mobile
        /// text, starts the bleed-in and sends a done message to every direct-connected remote
        /// site. Any exception is only logged, and the remaining steps are skipped.
        /// </summary>
        private void remotePollController_DelayedBearingUpdateComplete(object sender, EventArgs e)
        {
            try
            {
                double f = GetSelectedChannel().Frequency;
                if (f > 0.5 * OptionsDialog.RadioModemFrequency &&
                    f < 2.0 * OptionsDialog.RadioModemFrequency)
                {
                    foreach (LocalSite sw in dopData.localSites)
                    {
                        sw.BlankLocalSite();
                    }
                }

                remotePollController.SendMobileTextMessage();
                dopData.StartDelayedEstimateBleedIn();
                NCSToSlaveDoneMsg m = new NCSToSlaveDoneMsg();
                byte[] b = m.BuildTransmitMessage();
                foreach (RemoteDirectConnectedSite site in dopData.remoteDirectConnectedSites)
                {
                    site.SendDataToRemote(b);
                }
            }
            catch (System.Exception)
            {
                DataLogger.WriteErrorMesage("Exception", "Form1", "remotePollController_DelayedBearingUpdateComplete");
            }
        }
        /// <summary>
        /// Each delayed update first recomputes estimates at that time. It then collects the remote
        /// sites' bearings for that time and slot into the same message type that
        /// NCSMobileSiteDataReceived reads, and sends it to every direct-connected remote site.
        /// </summary>
        private void remotePollController_DelayedBearingUpdated(object sender,
            DelayedBearingUpdateTimeArgs e)
        {
            dopData.UpdatePositionEstimates(e.UpdateTime);

            RadioModemSiteData msgData = dopData.GetRemoteSitesWithSpecificBearingTime(e.UpdateTime, e.TimeSlot);
            NCSToSlaveMobileDataMsg m = new NCSToSlaveMobileDataMsg();
            byte[] b = m.BuildTransmitMessage(msgData);
            foreach (RemoteDirectConnectedSite site in dopData.remoteDirectConnectedSites)
            {
                site.SendDataToRemote(b);
            }
        }
    }
}
