/*
 * Builds and drives the main window of a control point that shows sites, bearing lines and target
 * position estimates on a map. The constructor reads command-line switches and a mission file,
 * loads the ini-backed options, wires the receiver dialog and the dopData container, and binds the
 * ArcGIS license. Form1_Load then uses that state to build the map, frequency box, tuning-step
 * menu, network monitor, sites and channels from the current ini file. Most other methods are
 * event handlers that keep toolbar, menus, status strip and map in step with the active mobile
 * site, network monitor clients and local sites. State is shared through the static OptionsDialog
 * settings and dopData, so the constructor must finish before Form1_Load reads them. At load the
 * mission file is swapped for a "~"-prefixed .tmp copy, and GetMissionFileName maps that name back
 * to .dop.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Galtebex.Utilities;
using Galtebex.GPSTime;
using Galtebex.Mapping;
using Galtebex.GeoConversion;
using System.Collections.Generic;
using Galtebex.ZenmeLia;
using Galtebex.ControlPointLibrary;
using ESRI.ArcGIS;

namespace Galtebex.ControlPoint
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        //*********************************************************************
        #region Form1

        public Form1(string[] fn)
        {
            InitializeComponent();
            cmdQue = new Queue<SerialCommand>();

            // The default title is set only when the caller passes null; an empty array skips the
            // loop and keeps the title InitializeComponent gave the form.
            if (fn != null)
            {
                for(int i = 0; i < fn.Length; i++)
                {
                    // Any argument containing '/' with at least two characters that names no
                    // existing file counts as a switch; only its second character is read, so "/R"
                    // sets run-after-initialize and any other switch clears it again, and the last
                    // switch given wins.
                    if(fn[i].IndexOf('/') >= 0 && fn[i].Length > 1 && !File.Exists(fn[i]))
                    {  //ie a switch
                        runAfterInitialize = fn[i][1] == 'R';
                    }
                    else if (File.Exists(fn[i]))
                    {
                        // Each existing file replaces the previous mission name, so the last file
                        // argument wins and sets the window title.
                        OptionsDialog.MissionFileName = fn[i];
                        this.Text = OptionsDialog.MissionName;
                    }
                }
            }
            else
                this.Text = "Galtebex Systems SignalTrack";

            // True when the product's ini files are not found; Form1_Load then opens a new mission
            // by clicking the New Mission menu item.
            firstRun = !IniFile.CheckForIniFiles(System.Windows.Forms.Application.ProductName);

            // With no mission file from the arguments, the last saved name is read from section
            // FILE. The Section must be set first because GetStrVal reads from the ini object's
            // current section, and the "" default leaves the name empty when none was saved.
            if (OptionsDialog.MissionFileName.Length == 0)
            {
                OptionsDialog.CurrentIniFile.Section = "FILE";
                OptionsDialog.MissionFileName = OptionsDialog.CurrentIniFile.GetStrVal("SAVEDFILENAME", "");
            }
            // Runs only after the mission file name is settled, so the options load with the name
            // chosen above.
            OptionsDialog.LoadOptions();
            OptionsDialog.ApplyClicked += new EventHandler(optionsDlgApply_Click);

            GoogleEarth.InitializeGoogleEarth();

            ReceiverControlDialog = new ReceiverControl1();
            ReceiverControlDialog.FrequencyChanged += new FreqCntrlDlg.FrequencyChangedEventHandler(ReceiverDialogSetFrequency);
            ReceiverControlDialog.ChannelSaved += new FreqCntrlDlg.ChannelChangedEventHandler(ReceiverDialogChannelSaved);
            ReceiverControlDialog.ChannelSelected += new FreqCntrlDlg.ChannelChangedEventHandler(ReceiverDialogChannelSelected);
            ReceiverControlDialog.IncrementChanged += new EventHandler(ReceiverControlDialog_IncrementChanged);

            remoteRequestingFrequencyChange = false;
            currentAntenna = Channel.Antenna.NONE;
            CRC.CRCCalculator.InitialzeCRC();

            dopData = new DopDataContainer();
            // Each estimate added to the list refreshes the target readout through
            // positionEstList_OnEstimateAdded.
            dopData.positionEstList.OnEstimateAdded += new PositionEstimateList.PosEstimateEventHandler(positionEstList_OnEstimateAdded);

            // Any exception from binding is taken to mean there is no license. MakeMap checks this
            // flag during Form1_Load to decide whether to create the ArcGIS map control, so this
            // binding must happen in the constructor.
            try
            {
                RuntimeManager.BindLicense(ProductCode.Engine);
                OptionsDialog.EsriLicenseInstalled = true;
            }
            catch (Exception)
            {
                OptionsDialog.EsriLicenseInstalled = false;
            }

            udpSites = new List<RemoteUDPSite>();
        }

        private void positionEstList_OnEstimateAdded(Object sender, PosEstimateEvtArgs e)
        {
            PositionEstimateList posEstLst = (PositionEstimateList)sender;
            // With no average location yet, the labels are left exactly as they were.
            if (posEstLst.AverageLocation != null)
            {
                estimateDisplay.Visible = true;
                // The text is rebuilt from scratch each time, so only the newest average is shown.
                estimateDisplay.Text = "Target Estimate\r\n";

                // MGRS output uses the configured precision; otherwise the general geographic
                // format setting applies.
                if (OptionsDialog.ShowMGRS)
                    estimateDisplay.Text += posEstLst.AverageLocation.ToString(GeographicalLocation.LocationFormat.MGRS, OptionsDialog.MGRSPrecision);
                else
                    estimateDisplay.Text += posEstLst.AverageLocation.ToString(OptionsDialog.GeoFormat);
                {
                    cepLabel.Visible = true;
                    // The CEP comes from the most recent estimate's ellipse, while the location
                    // above is the average over all estimates.
                    double radiusSmaller = posEstLst.MostRecentEstimate.Ellipse.cep;
                    // The value is treated as metres: 2500 shows as "CEP 2.500 km", and 850.4
                    // shows as "CEP 850 m" because "###0" drops the fraction.
                    if (radiusSmaller > 1000.0)
                    {
                        radiusSmaller /= 1000.0;
                        cepLabel.Text = "CEP " + radiusSmaller.ToString("0.000") + " km";
                    }
                    else
                        cepLabel.Text = "CEP " + radiusSmaller.ToString("###0") + " m";
                }
            }
        }

        /// <summary>
        /// Expose dopData to forms interaction with dopData
        /// </summary>
        public DopDataContainer DopData
        {
            get { return dopData; }
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            MakeMap();

            this.closeTimer.Tag = 0;
            StartClock();

            FreqDisplay = new ToolStripNumericUpdown();
            FreqDisplay.MouseUp += new MouseEventHandler(FreqDisplay_MouseUp);
            FreqDisplay.KeyUp += new KeyEventHandler(FreqDisplay_KeyUp);
            FreqDisplay.KeyDown += new KeyEventHandler(FreqDisplay_KeyDown);
            FreqDisplay.Leave += new EventHandler(FreqDisplay_Leave);
            // Both Leave and LostFocus route to the same handler, so one focus change can run it
            // twice. It compares frequencies before sending, which keeps a second run from doing
            // more than that check.
            FreqDisplay.LostFocus += new EventHandler(FreqDisplay_Leave);
            FreqDisplay.GotFocus += new EventHandler(FreqDisplay_GotFocus);

            // Index 5 places the box among the designer-made toolbar items, so it depends on their
            // order.
            toolStrip1.Items.Insert(5, FreqDisplay);

            // These reads use whatever Section the ini object is set to. That is "DISPLAY", set
            // inside InitializeMapInterface during MakeMap above, so MakeMap must run first.
            showBearingLinesToolStripMenuItem.Checked = OptionsDialog.CurrentIniFile.GetBoolVal("SHOWBEARINGS", true);
            showEstimatedPositionsToolStripMenuItem.Checked = OptionsDialog.CurrentIniFile.GetBoolVal("SHOWPOS", true);
            showEstimateEllipseToolStripMenuItem.Checked = OptionsDialog.CurrentIniFile.GetBoolVal("SHOWELLIPSE", true);

            foreach (double num in FrequencyDisplay.allowedIncrements)
            {
                string inc = string.Empty;
                // Increments are in MHz and get the largest unit that keeps them at or above 1: 2
                // shows as "2 MHz" and 0.5 as "500 kHz".
                if (num >= 1.0)
                    inc = num.ToString() + " MHz";
                else if (num >= 0.001)
                    inc = (1000.0 * num).ToString() + " kHz";
                else
                    inc = (1000000.0 * num).ToString() + " Hz";
                ToolStripMenuItem menuItem = new ToolStripMenuItem(inc);
                menuItem.Click += new EventHandler(tuningStepMenuItem_Click);
                // The Tag carries the raw increment to tuningStepMenuItem_Click.
                menuItem.Tag = num;
                tuningStepMenuItem.DropDownItems.Add(menuItem);
            }

            // This runs after the three menu checks are read from the ini, so dopData starts with
            // those display settings.
            InstallDopDataEventHandlers();

            new Galtebex.SerialLibrary.DataDisplayServer();

            dopData.StartupGoogleEarth(this);

            CreateNetworkMonitorServer();

            // Assigned before FormLoadFromIniFile, so the field is already set while sites and
            // menus are built from the ini file.
            controlSiteFrequencyReceivedEventHandler = new EventHandler(controlSite_FrequencyReceived);
            FormLoadFromIniFile(OptionsDialog.CurrentIniFile);
            // The mobile site is added after the ini-defined sites are loaded.
            if (OptionsDialog.ConfiguredAsMobile)
                MakeActiveMobileSite();
            SetupRemoteIPServers();
            // This switches MissionFileName to the temporary copy. The changed flag is cleared
            // afterwards because the loading steps above can set it.
            MakeTempMissionsFile();
            OptionsDialog.MissionFileChanged = false;
            if (firstRun)
                this.newMissionToolStripMenuItem.PerformClick();
            // Set by a "/R" argument; Run is pressed only after all sites, menus and servers
            // exist.
            if (runAfterInitialize)
                this.runButton.PerformClick();
            imageList1.Images.SetKeyName(0, "ON");
            imageList1.Images.SetKeyName(1, "OFF");
        }

        private void InstallDopDataEventHandlers()
        {
            dopData.localSites.SiteAdded += new SiteList<LocalSite>.SiteListEventHandler(localSites_SiteAdded);
            dopData.localSites.SiteRemoved += new SiteList<LocalSite>.SiteListEventHandler(localSites_SiteRemoved);
            // Inserted sites get the same setup as appended ones.
            dopData.localSites.SiteInserted += new SiteList<LocalSite>.SiteListInsertEventHandler(localSites_SiteAdded);
            dopData.beaconSites.SiteAdded += new SiteList<BeaconSite>.SiteListEventHandler(beaconSites_SiteAdded);
            // In playback mode, calibration start is not routed to the map handler.
            if (!Playback.InPlaybackMode)
                dopData.CalibrationStarted += new SiteList<BeaconSite>.SiteListEventHandler(mapBox1_CalibrationStarted);
            dopData.ShowBearings = showBearingLinesToolStripMenuItem.Checked;
            dopData.ShowEstimatedPosition = showEstimatedPositionsToolStripMenuItem.Checked;
            dopData.ShowEstimateEllipse = showEstimateEllipseToolStripMenuItem.Checked;
        }

        private void MakeMap()
        {
            // The picture-box map is always built and becomes the initial map; the ArcGIS control
            // is added only when licensed and starts hidden.
            dopMapBox1 = new Galtebex.ControlPointLibrary.DopMapBox();
            dopMapBox1.Location = new System.Drawing.Point(0, 0);
            dopMapBox1.Name = "mapBox1";
            dopMapBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            dopMapBox1.TabIndex = 0;
            dopMapBox1.TabStop = false;
            dopMapBox1.Panel = panel1;
            panel1.Controls.Add(dopMapBox1);
            InitializeMapInterface(dopMapBox1);

            if (OptionsDialog.EsriLicenseInstalled)
            {
                dopMapControl1 = new Galtebex.Mapping.DopMapControl();
                dopMapControl1.Location = new System.Drawing.Point(0, 52);
                dopMapControl1.Name = "mapControl";
                dopMapControl1.Size = new System.Drawing.Size(725, 384);
                dopMapControl1.TabIndex = 3;
                dopMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
                dopMapControl1.Visible = false;
                InitializeMapInterface(dopMapControl1);

                toolStripSeparator3.Visible = true;
                openMapToolStripMenuItem.Visible = true;
                dopMapControl1.MapChanged += new EventHandler(dopMapControl1_MapChanged);
                dopMapControl1.NewMapOpened += new EventHandler(dopMapControl1_NewMapOpened);
                newMapToolStripMenuItem.Visible = true;
            }
            // Other code reaches the current map through this field, so it starts on the map box
            // even when the ArcGIS control exists.
            map = dopMapBox1;
            dopMapBox1.Show();
        }

        private void InitializeMapInterface(IDopMap iMap)
        {
            if (iMap != null)
            {
                iMap.DopData = dopData;
                // Setting the Section here is a side effect that the ini reads in Form1_Load
                // depend on.
                OptionsDialog.CurrentIniFile.Section = "DISPLAY";
                iMap.MapMouseMove += new MapMouseEventHandler(mapBox1_MouseMove);
            }
        }

        private void beaconSites_SiteAdded(object sender, SiteListEventArgs<BeaconSite> e)
        {
            e.site.SiteEnableStatusChanged += new EventHandler(site_SiteStatusChanged);
            e.site.SiteMoveEnded += new EventHandler(localSite_SiteMoveEnded);
        }

        private void MakeActiveMobileSite()
        {
            // The DDF6002 kind uses a serial site on the configured COM port; every other kind
            // uses an MPT site reached by IP address and port.
            if (OptionsDialog.MobileDFKind == OptionsDialog.MobileDFType.DDF6002)
            {
                LocalActiveMobileSite adisSite = new LocalActiveMobileSite(this, OptionsDialog.MobileCOMPort);
                adisSite.CompassDiscovered += new EventHandler(activeMobileSite_CompassDiscovered);
                dopData.ActiveMobileSite = adisSite;
                ReceiverControlDialog.AddSite(adisSite);
                adisSite.SetStatusLabel(statusStrip1);
                adisSite.CompassMessageReceived += new EventHandler(activeMobileSite_CompassMessageReceived);
                adisSite.GPSVTGMessageReceived += new EventHandler(activeMobileSite_GPSVTGMessageReceived);
                adisSite.ReceiverMessageReceived += new EventHandler(activeMobileSite_ReceiverMessageReceived);
                adisSite.DFMessageReceived += new EventHandler(activeMobileSite_DFMessageReceived);
                adisSite.LocationChanged += new EventHandler(activeMobileSite_LocationChanged);
                adisSite.MobileSiteOffFrequency += new LocalActiveMobileSite.SiteOffFrequencyEventHandler(activeMobileSite_MobileSiteOffFrequency);
                // The slave id is set before Connect so the connection starts with it.
                adisSite.SlaveId = (uint)OptionsDialog.MobileSlaveID;
                adisSite.Connect();
                SetUpReceiverButtonsAndMenus(adisSite.rx.RxType);
            }
            else
            {
                MPTMobileSite mptSite = new MPTMobileSite();
                mptSite.IpAddress = OptionsDialog.MobileMPTIPAddress;
                mptSite.IpPort = OptionsDialog.MobileMPTIPPort;
                dopData.ActiveMobileMPTSite = mptSite;
                ReceiverControlDialog.AddSite(mptSite);
                mptSite.SetStatusLabel(statusStrip1);
                mptSite.CompassMessageReceived += new EventHandler(activeMobileSite_CompassMessageReceived);
                mptSite.GPSVTGMessageReceived += new EventHandler(activeMobileSite_GPSVTGMessageReceived);
                mptSite.ReceiverMessageReceived += new EventHandler(activeMobileSite_ReceiverMessageReceived);
                mptSite.DFMessageReceived += new EventHandler(activeMobileSite_DFMessageReceived);
                mptSite.LocationChanged += new EventHandler(activeMobileSite_LocationChanged);
                mptSite.MobileSiteOffFrequency += new MPTMobileSite.SiteOffFrequencyEventHandler(activeMobileSite_MobileSiteOffFrequency);
                mptSite.IpAddress = OptionsDialog.MobileMPTIPAddress;
                mptSite.IpPort = OptionsDialog.MobileMPTIPPort;
                mptSite.SetReceiver((Receiver.RXTYPE)OptionsDialog.MobileReceiver);
                mptSite.Connect();
                SetUpReceiverButtonsAndMenus(mptSite.rx.RxType);
            }
            // LEDs 1 to 4 match the DF, receiver, GPS and compass message handlers below; each
            // message toggles its own LED.
            mobileMessageReceivedIndicator = new ToolStripReceivedDataIndicator();
            // Index 15 again depends on the designer's toolbar order and on the frequency box
            // inserted at 5.
            toolStrip1.Items.Insert(15, mobileMessageReceivedIndicator);
            mobileMessageReceivedIndicator.LED1Name = "Direction Finder";
            mobileMessageReceivedIndicator.LED2Name = "Receiver";
            mobileMessageReceivedIndicator.LED3Name = "GPS";
            mobileMessageReceivedIndicator.LED4Name = "Compass";
            // A mobile configuration hides the site editor and the RX memory button, and shows the
            // incoming-data and bearing items.
            siteEditorToolStripMenuItem.Visible = false;
            displayIncomingDataToolStripMenuItem.Visible = true;
            showBearingToolStripMenuItem.Visible = true;
            rxMemoryDropDownButton.Visible = false;
        }

        /// <summary>
        /// Returns the MPT site when one is set, otherwise the serial mobile site, which is null
        /// when the form is not configured as mobile.
        /// </summary>
        private Galtebex.ControlPointLibrary.LocalSite ActiveMobile
        {
            get
            {
                LocalSite site = null;
                if (dopData.ActiveMobileMPTSite == null)
                    site = dopData.ActiveMobileSite;
                else
                    site = dopData.ActiveMobileMPTSite;
                return site;
            }
        }

        private void activeMobileSite_LocationChanged(object sender, EventArgs e)
        {
            LocalSite mobileSite = ActiveMobile;
            // A playback record is logged only while Run is pressed and playback is enabled.
            if (runButton.Checked && OptionsDialog.PlayBackEnabled)
            {
                PlaybackRecord rec = new PlaybackRecord();
                rec.recordTime = GPSTimeSynchronizer.Now;
                rec.siteType = mobileSite.GetType().ToString();
                rec.siteName = mobileSite.Name;
                rec.longitude = mobileSite.location.longitude.Value;
                rec.latitude = mobileSite.location.latitude.Value;
                rec.networkFrequency = OptionsDialog.NetworkFrequency;
                rec.frequency = mobileSite.Frequency;
                rec.bearing = mobileSite.bearingValue.bearing;
                rec.sMeter = mobileSite.bearingValue.sMeter;
                // The serial site rounds away from zero and the MPT site uses default banker's
                // rounding, so a heading of 12.5 logs 13 from one and 12 from the other.
                if (dopData.ActiveMobileSite != null)
                    rec.heading = (int)System.Math.Round(dopData.ActiveMobileSite.Heading, MidpointRounding.AwayFromZero);
                else
                    rec.heading = (int)System.Math.Round(dopData.ActiveMobileMPTSite.Heading);
                Playback.LogPlaybackRecord(rec);
            }
            if (roseForm != null)
            {
                // The rose form follows the mobile site's screen position.
                Point newPt = map.ConvertToScreen(mobileSite.location);
                roseForm.AdjustPosition(newPt);
            }
            // The map is scrolled on every location change, whether or not Run is pressed.
            map.ScrollMapToMaintainProperPosition();
        }

        private void activeMobileSite_MobileSiteOffFrequency(object sender, MobileFreqChangeEventArgs e)
        {
            // Reported frequencies are applied only while the frequency box is enabled.
            if (FreqDisplay.Enabled)
            {
                // The network frequency is rounded to six decimals, 1 Hz when in MHz, so
                // 146.5200004 becomes 146.52. The site and the display get the unrounded value.
                OptionsDialog.NetworkFrequency = System.Math.Round(e.Frequency, 6);
                if (dopData.ActiveMobileSite != null)
                    dopData.ActiveMobileSite.Frequency = e.Frequency;
                else
                    dopData.ActiveMobileMPTSite.Frequency = e.Frequency;
                FreqDisplay.Text = e.Frequency.ToString();
                SetChannelLabelText(e.Frequency);
            }
        }

        private void activeMobileSite_DFMessageReceived(object sender, EventArgs e)
        {
            mobileMessageReceivedIndicator.ToggleLED1();
        }

        private void activeMobileSite_ReceiverMessageReceived(object sender, EventArgs e)
        {
            mobileMessageReceivedIndicator.ToggleLED2();
        }

        private void activeMobileSite_GPSVTGMessageReceived(object sender, EventArgs e)
        {
            mobileMessageReceivedIndicator.ToggleLED3();
        }

        private void activeMobileSite_CompassMessageReceived(object sender, EventArgs e)
        {
            mobileMessageReceivedIndicator.ToggleLED4();
        }

        private void activeMobileSite_CompassDiscovered(object sender, EventArgs e)
        {
            calibrateCompassToolStripMenuItem.Visible = true;
        }


        /// <summary>
        /// The port the current monitor listens on, checked by CreateNetworkMonitorServer.
        /// </summary>
        private int networkMonitorPort;

        /// <summary>
        /// A monitor already listening on the port asked for is kept with its clients: another one
        /// could not take the port. Otherwise any monitor that exists is disposed first.
        /// </summary>
        private void CreateNetworkMonitorServer()
        {
            if (OptionsDialog.NetworkMonitoringEnabled && networkMonitor != null && networkMonitorPort == OptionsDialog.NetworkIPPort)
                return;
            if (networkMonitor != null)
                networkMonitor.Dispose();
            // Cleared unconditionally, so when monitoring is disabled no monitor remains.
            networkMonitor = null;
            if (OptionsDialog.NetworkMonitoringEnabled)
            {
                networkMonitorPort = OptionsDialog.NetworkIPPort;
                networkMonitor = new Galtebex.NetworkMonitoring.DFNetworkMonitor(OptionsDialog.NetworkIPPort);
                networkMonitor.NetworkMonitorConnected += new Galtebex.NetworkMonitoring.DFNetworkMonitor.NetworkMonitorEventHandler(networkMonitor_NetworkMonitorConnected);
                networkMonitor.NetworkMonitorDisconnected += new Galtebex.NetworkMonitoring.DFNetworkMonitor.NetworkMonitorEventHandler(networkMonitor_NetworkMonitorDisconnected);
            }
        }

        private void networkMonitor_NetworkMonitorDisconnected(object sender, Galtebex.NetworkMonitoring.NetworkMonitorEventArgs e)
        {
            ToolStripMenuItem menuItem = null;
            // The same menu also holds items for direct-connected remote sites. Their Tags are not
            // BackgroundWorkerData, so "as" yields null and they never match a connected client.
            foreach (ToolStripMenuItem msgMenu in textMessageToolStripMenuItem.DropDownItems)
            {
                if ((msgMenu.Tag as Galtebex.NetworkMonitoring.BackgroundWorkerData) == e.BWData)
                {
                    menuItem = msgMenu;
                    break;
                }
            }
            if (menuItem != null)
            {
                textMessageToolStripMenuItem.DropDownItems.Remove(menuItem);
                Galtebex.NetworkMonitoring.BackgroundWorkerData bwData = menuItem.Tag as Galtebex.NetworkMonitoring.BackgroundWorkerData;
                // The client's text window closes with it, so it cannot be used after its menu
                // entry is removed.
                if (bwData.TextForm.Visible)
                    bwData.TextForm.Close();
            }
            // The parent menu is hidden once no clients or remote sites are left in it.
            if (textMessageToolStripMenuItem.DropDownItems.Count == 0)
                textMessageToolStripMenuItem.Visible = false;
        }

        private void networkMonitor_NetworkMonitorConnected(object sender, Galtebex.NetworkMonitoring.NetworkMonitorEventArgs e)
        {
            // Each client gets a menu entry named by its IP address, and its worker data is kept
            // in the Tag for the click handler.
            ToolStripMenuItem menuItem = new ToolStripMenuItem(e.BWData.IPAddress);
            menuItem.Click += new EventHandler(NetMonitorTextMessage_Click);
            menuItem.Tag = e.BWData;
            textMessageToolStripMenuItem.DropDownItems.Add(menuItem);
            if (!textMessageToolStripMenuItem.Visible)
                textMessageToolStripMenuItem.Visible = true;

            // Each newly connected monitor is sent the location of every local site.
            foreach (LocalSite site in dopData.localSites)
            {   // file the monitoring clients in on the sites configured
                site.SendSiteLocation();
            }
        }

        void NetMonitorTextMessage_Click(object sender, EventArgs e)
        {
            // The Tag is the worker data stored when the client connected; its text window is
            // reused rather than recreated.
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            Galtebex.NetworkMonitoring.BackgroundWorkerData bwData = menuItem.Tag as Galtebex.NetworkMonitoring.BackgroundWorkerData;
            if (bwData.TextForm.Visible)
                bwData.TextForm.BringToFront();
            else
                bwData.TextForm.Show();

        }

        /// <summary>
        /// Copies the current ini contents to a temporary file beside the mission and points
        /// MissionFileName at it. "C:\m\alpha.dop" becomes "C:\m\~alpha.tmp". An empty name leaves
        /// everything unchanged.
        /// </summary>
        private void MakeTempMissionsFile()
        {
            if (OptionsDialog.MissionFileName.Length > 0)
            {
                string missionTempFileName = Path.GetFileName(OptionsDialog.MissionFileName);
                missionTempFileName = Path.GetDirectoryName(Path.GetFullPath(OptionsDialog.MissionFileName)) + @"\~" + Path.ChangeExtension(missionTempFileName, ".tmp");
                OptionsDialog.CurrentIniFile.MakeACopyOfFile(missionTempFileName);
                OptionsDialog.MissionFileName = missionTempFileName;
            }
        }

        /// <summary>
        /// Reverses MakeTempMissionsFile by removing the last '~' and forcing a .dop extension, so
        /// "C:\m\~alpha.tmp" gives "C:\m\alpha.dop". Names without '~' are returned as they are.
        /// </summary>
        private string GetMissionFileName()
        {
            if (OptionsDialog.MissionFileName.Contains("~"))
            {
                int tildePosition = OptionsDialog.MissionFileName.LastIndexOf('~');
                string missionFileName = OptionsDialog.MissionFileName.Remove(tildePosition, 1);
                return Path.ChangeExtension(missionFileName, ".dop");
            }
            return OptionsDialog.MissionFileName;
        }

        /// <summary>
        /// Maps load first, then sites, then remote setup, channels and receivers, which build on
        /// the loaded sites. The RX memory check comes last because it counts the control site menu
        /// built above.
        /// </summary>
        private void FormLoadFromIniFile(IniFile iniFile)
        {
            LoadMapsFromIniFile(iniFile);
            LoadSitesFromIniFile(iniFile);
            SetupRemoteSites();
            BuildChannelMenu(iniFile);
            BuildReceivers(iniFile);
            SetupDisplay(iniFile);
            EnableRXMemoryMenu();

            OptionsDialog.MissionFileChanged = false;
        }

        private void EnableRXMemoryMenu()
        {
            //disable RX Memory button if operating as slave, as mobile or there are no remote or local control sites in the current mission
            if (OptionsDialog.SlaveConnectionEnabled || OptionsDialog.ConfiguredAsMobile || controlSiteToolStripMenuItem.DropDownItems.Count == 1)
                rxMemoryDropDownButton.Visible = false;
            else
                rxMemoryDropDownButton.Visible = true;
        }

        private void SetupDisplay(IniFile ini)
        {
            ini.Section = "DISPLAY";

            // Each chained assignment sets the menu check and the dopData flag to the same ini
            // value, defaulting to true.
            dopData.ShowBearings = showBearingLinesToolStripMenuItem.Checked = ini.GetBoolVal("SHOWBEARINGS", true);
            dopData.ShowEstimatedPosition = showEstimatedPositionsToolStripMenuItem.Checked = ini.GetBoolVal("SHOWPOS", true);
            dopData.ShowEstimateEllipse = showEstimateEllipseToolStripMenuItem.Checked = ini.GetBoolVal("SHOWELLIPSE", true);
            dopData.ShowAveragePositionEstimate = showAverageEstimatedPositionToolStripMenuItem.Checked = ini.GetBoolVal("SHOWAVGESTIMATE", true);
        }

        private void LoadMapsFromIniFile(IniFile iniFile)
        {
            // The old Maps menu is disposed and replaced by one built from the ini file, inserted
            // at position 2 of the menu strip.
            mapsToolStripMenuItem.Dispose();
            mapsToolStripMenuItem = MapMenuBuilder.MakeMapMenuFromIniFile(iniFile);
            this.menuStrip1.Items.Insert(2, mapsToolStripMenuItem);
            // Click handlers are wired and a map is opened only when the new menu has entries; the
            // add-on items are appended either way.
            if (mapsToolStripMenuItem.DropDownItems.Count > 0)
            {
                AddMapMenuClickEventHandlers();
                ClickTheCheckedMapMenuItem();
            }
            AddMapMenuAddOns();
            mapMenuContextStrip.Items.Clear();
        }

        /// <summary>
        /// Opens a map by clicking the checked entry. Without one, it clicks the first top-level
        /// entry's first sub-item, or the entry itself when it has none. With no entries at all, it
        /// shows an empty map in the map box.
        /// </summary>
        private void ClickTheCheckedMapMenuItem()
        {
            ToolStripMenuItem menu = GetCheckedMapMenuItem();
            if (menu != null)
            {
                menu.Checked = false;
                menu.PerformClick();
            }
            else if (mapsToolStripMenuItem.DropDownItems.Count > 0)
            {
                if (((ToolStripMenuItem)mapsToolStripMenuItem.DropDownItems[0]).DropDownItems.Count > 0)
                    ((ToolStripMenuItem)mapsToolStripMenuItem.DropDownItems[0]).DropDownItems[0].PerformClick();
                else
                    ((ToolStripMenuItem)mapsToolStripMenuItem.DropDownItems[0]).PerformClick();
            }
            else
            {
                InstallMapBoxInPanel();
                map.NewMap("");
            }
        }

        /// <summary>
        /// Searches two levels: a top-level entry with sub-items is judged only by its sub-items,
        /// one without by its own check. A non-menu-item entry such as a separator fails the cast
        /// in foreach, and the catch turns that into null.
        /// </summary>
        private ToolStripMenuItem GetCheckedMapMenuItem()
        {
            try
            {
                foreach (ToolStripMenuItem mapMenuItem in mapsToolStripMenuItem.DropDownItems)
                {
                    if (mapMenuItem.DropDownItems.Count > 0)
                    {
                        foreach (ToolStripMenuItem mapSourceMenu in mapMenuItem.DropDownItems)
                        {
                            if (mapSourceMenu.Checked)
                            {
                                return mapSourceMenu;
                            }
                        }
                    }
                    else if (mapMenuItem.Checked)
                    {
                        return mapMenuItem;
                    }

                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        private void FreqDisplay_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter sends the typed value to the sites.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                SetSitesToFrequency((double)FreqDisplay.Value);
            }
            // Insert is forwarded to the form's key handler by hand because KeyPreview is off
            // while this box has focus.
            if (e.KeyCode == System.Windows.Forms.Keys.Insert)
            {
                Form1_KeyDown(sender, e);
            }
        }

        private void FreqDisplay_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Each arrow press steps the value, and the new frequency is sent when the key is
            // released.
            if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                SetSitesToFrequency((double)FreqDisplay.Value);
            }
        }

        private void FreqDisplay_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Mouse clicks, such as on the spin buttons, send only when the value differs from the
            // current network frequency.
            if (OptionsDialog.NetworkFrequency != (double)FreqDisplay.Value)
            {
                SetSitesToFrequency((double)FreqDisplay.Value);
            }
        }

        private void FreqDisplay_Leave(object sender, EventArgs e)
        {
            if (OptionsDialog.NetworkFrequency != (double)FreqDisplay.Value)
            {
                SetSitesToFrequency((double)FreqDisplay.Value);
            }
            // Form-level key handling is turned back on once the box loses focus;
            // FreqDisplay_GotFocus turns it off so typed keys reach the box.
            KeyPreview = true;
        }

        private void FreqDisplay_GotFocus(object sender, EventArgs e)
        {
            KeyPreview = false;
        }

        private void RemoteCOM_ConnectionLost(object sender, EventArgs e)
        {
            RemoteDirectConnectedSite remSite = sender as RemoteDirectConnectedSite;
            ToolStripMenuItem menuItem = null;
            foreach (ToolStripMenuItem msgMenu in textMessageToolStripMenuItem.DropDownItems)
            {
                // Remote-site entries carry the site itself in their Tag, so the match is by
                // reference.
                if (msgMenu.Tag == remSite)
                {
                    menuItem = msgMenu;
                    break;
                }
            }
            if (menuItem != null)
                textMessageToolStripMenuItem.DropDownItems.Remove(menuItem);
            if (textMessageToolStripMenuItem.DropDownItems.Count == 0)
                textMessageToolStripMenuItem.Visible = false;
        }

        private void localSites_SiteRemoved(object sender, SiteListEventArgs<LocalSite> e)
        {
            // Removes the site's status label, its audio monitor entry if it is an Ethernet site
            // and the monitor form is open, and its scan menu entry.
            statusStrip1.Items.Remove(e.site.statusLabel);
            if (audioMonitorForm != null)
            {
                if (e.site is LocalEthernetSite)
                    audioMonitorForm.RemoveSite(e.site as LocalEthernetSite);
            }
            RemoveSiteFromScanMenu(e.site);
        }

        #endregion
    }
}
