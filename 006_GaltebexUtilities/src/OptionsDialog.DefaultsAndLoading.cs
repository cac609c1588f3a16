/*
 * Sets default values for the dialog's static settings, answers whether each administrator option
 * is in force, and copies the static settings into the Options dialog's controls when it opens.
 * SetDefaults writes fixed values into the shared static fields. OptionsDialog_Load tags every tab
 * page with its position, calls LoadDialogControls, removes pages according to
 * DataCollectionRunning and configuredAsMobile, and then reselects the remembered page.
 * LoadDialogControls holds suppressMessages true while it fills most controls, and
 * rmEnabledBox_CheckedChanged checks that flag. The serial-port handlers pass port names between
 * availableCOMPorts and the combo boxes through AddCOMPort and RemoveCOMPort, and each combo's Tag
 * records the port it currently claims.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing;
using System.Collections;
using System.IO;
using Galtebex.NetworkMessaging;
using Galtebex.GPSTime;
using Microsoft.VisualBasic;

namespace Galtebex.Utilities
{
    public partial class OptionsDialog : Form
    {
        // Static Properties and methods-------------------------
        // The settings fields are in OptionsDialogClass.cs; these few are only here.
        public static DateTime earthSyncTime = DateTime.UtcNow;
        public static string networkAddress;
        public static Color siteColor;
        public static int explicitUserLevels;
        public static int mobileSiteNumber;

        /// <summary>
        /// Returns true unless the SiteCal bit is set in adminOptions, admin options are on, and no
        /// password has been entered yet. In that case reading the property opens a modal password
        /// dialog built from GetAdminPassword(), and it returns true only if the user closes the
        /// dialog with OK. Every such read can prompt again.
        /// </summary>
        public static bool AdminCalibrateEnabled
        {
            get
            {
                // The mask test picks out one flag. It is non-zero only when adminOptions contains
                // the SiteCal bit, whatever other bits are set.
                if (((int)adminOptions & (int)AdministratorOptions.SiteCal) > 0
                    && adminOptionEnabled && !PasswordEntryForm.PasswordEntered)
                {
                    PasswordEntryForm PWdlg = new PasswordEntryForm(GetAdminPassword());
                    return (PWdlg.ShowDialog() == DialogResult.OK);
                }
                return true;
            }
        }
        /// <summary>
        /// True only when the TimeOptions bit is set in adminOptions and adminOptionEnabled is
        /// true. It never prompts for a password.
        /// </summary>
        private static bool AdminTimeOptionsEnabled
        {
            get
            {
                if (((int)adminOptions & (int)AdministratorOptions.TimeOptions) > 0
                    && adminOptionEnabled)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same test as the time options, using the DisplayOptions bit.
        /// </summary>
        private static bool AdminDisplayOptionsEnabled
        {
            get
            {
                if (((int)adminOptions & (int)AdministratorOptions.DisplayOptions) > 0
                    && adminOptionEnabled)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Same test, using the RemoteOptions bit.
        /// </summary>
        private static bool AdminRemoteOptionsEnabled
        {
            get
            {
                if (((int)adminOptions & (int)AdministratorOptions.RemoteOptions) > 0
                    && adminOptionEnabled)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Unlike the other bit checks, this one also requires that
        /// PasswordEntryForm.PasswordEntered is false. Once a password has been entered it returns
        /// false even when the ScanOptions bit is set.
        /// </summary>
        private static bool AdminScanOptionsEnabled
        {
            get
            {
                if (((int)adminOptions & (int)AdministratorOptions.ScanOptions) > 0
                    && adminOptionEnabled && !PasswordEntryForm.PasswordEntered)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Same test, using the LoggingOptions bit.
        /// </summary>
        private static bool AdminLogOptionsEnabled
        {
            get
            {
                if (((int)adminOptions & (int)AdministratorOptions.LoggingOptions) > 0
                    && adminOptionEnabled)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Same test, using the AlertOptions bit.
        /// </summary>
        private static bool AdminAlertOptionsEnabled
        {
            get
            {
                if (((int)adminOptions & (int)AdministratorOptions.AlertOptions) > 0
                    && adminOptionEnabled)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Overwrites the shared static settings with fixed starting values. It also clears
        /// remoteEnabledCOMPorts, resets the mobile site colour indices and turns off the map
        /// export and GPS time features. It does not assign some fields that LoadDialogControls
        /// reads, such as radioModemCOMPort and mobileFixedSiteColorIndex, so those keep their
        /// previous values.
        /// </summary>
        public static void SetDefaults()
        {
            // Polling Behavior settings

            pollingInterval = 500;
            ipResponseTime = 3000;
            // Both times are stored in milliseconds. LoadDialogControls divides ipConnectTime by
            // 1000 for its box, so 5000 shows as 5.
            ipConnectTime = 5000;

            // Time Settings
            timeZone = TimeZoneEnum.LOCAL;
            timeFormat = TimeFormatEnum.TWELVE;


            // Polling Time
            polledDFResponseTime = 300;
            polledRXResponseTime = 1000;

            numberOfBearingLinesToDisplay = 1;
            // Several defaults here and in the scan and sound settings reuse maxMobileSites as a
            // plain number instead of a separate constant.
            numberOfEstimatedPositionsToDisplay = OptionsDialog.maxMobileSites;
            mobileBleedTime = 400;

            // Bearing Options
            displayMinutes = false;

            // Screen Options
            systemSyncTime = 500;
            localBlankingTimerInterval = 1000;
            estimateColor = Color.Black;
            updatedEstimateColor = Color.Blue;
            averageEstimateColor = Color.Magenta;

            // Radio Modem Format
            radioModemFrequency = 156.6;
            // Stored in milliseconds and shown in seconds, so 5000 appears as 5 in
            // rmPollingIntervalText.
            radioModemPollingInterval = 5000;
            radioModemSlotTime = 300;
            radioModemEnabled = false;

            remoteEnabledCOMPorts.Clear();

            // TCP/IP Server - defaults to not-enabled and port 2102
            tcpServerPort = 2102;
            tcpServerEnabled = false;
            remoteIPServerEnabled = false;

            // UDP/IP Server - defaults to not-enabled and port 2103
            udpServerPort = 2103;
            udpServerEnabled = false;

            // Data Logging Options - defaults to daily and not enabled
            logFileType = LogFileTypePref.DAILY;
            loggingEnabled = false;
            textMessageLoggingEnabled = false;
            positionLoggingEnabled = false;
            bearingLoggingEnabled = false;
            // The folder is built as My Documents\CompanyName\ProductName\Log but is not created
            // here. logFolderBtn_Click creates it when the user first browses.
            logFileFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" + Application.CompanyName + "\\" + Application.ProductName + "\\Log";
            errorFileFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" + Application.CompanyName + "\\" + Application.ProductName + "\\Errors";
            screenCaptureFileFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" + Application.CompanyName + "\\" + Application.ProductName + "\\Screens";

            // Playback Options - defaults to every run and not enabled
            playBackFileType = LogFileTypePref.RUN;
            playBackEnabled = false;
            playBackFileFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" + Application.CompanyName + "\\" + Application.ProductName + "\\Playback";

            // Slave / remote Settings
            remoteTimeOut = 60;

            slaveConnectionEnabled = false;
            slaveConnectionType = SlaveConnectionType.RADIO_MODEM;
            slaveCOMPort = "NONE";
            slaveIPAddress = "127.0.0.1";
            slaveIPPort = 2102;
            slaveURLEnabled = false;
            slaveURL = "";
            slavePhoneNumber = "555-555-5555";
            slaveSetupString = "AT &F &D0 -SMS=1 #VLS=5 $SB38400 &E3 E0  X4 &W";
            slaveName = "";

            networkFrequency = 0;

            virtualSiteColor = Color.LightGreen;
            // Hold times are TimeSpans, and the dialog shows them as whole seconds through
            // TotalSeconds, so 30 seconds shows as 30.
            bearingHoldTime = TimeSpan.FromSeconds(30);
            holdBearing = true;
            holdAverageEstimate = true;
            averageEstimateHoldTime = TimeSpan.FromSeconds(30);

            showMGRS = false;
            // Precision runs from 1 to 5 and maps to combo index precision - 1, so 5 selects index
            // 4.
            mgrsPrecision = 5;
            allowRemoteFrequencySetting = false;

            scanLingerTime = OptionsDialog.maxMobileSites;
            scanMonitorTime = OptionsDialog.maxMobileSites;
            scanDwellTime = OptionsDialog.maxMobileSites;
            scanEnabled = false;
            scanDwellEnabled = true;
            // This value is 60, and the dialog shows it through the PlaySoundTimeout property.
            playSoundTimeout = 1 * 60;
            playSoundInterval = OptionsDialog.maxMobileSites;
            playSoundFilename = "";
            playSoundEnabled = false;
            networkIPPort = 2103;
            networkMonitoringEnabled = false;

            priorityChannelTime = 30;

            adminOptionEnabled = false;

            // With no bits set and adminOptionEnabled false, AdminCalibrateEnabled returns true
            // and every other Admin*Enabled getter returns false.
            adminOptions = AdministratorOptions.None;

            // mobile settings dependent on computer hardware
            mobileSiteSize = 22;
            configuredAsMobile = false;
            compassDisabled = false;
            mobileSlaveID = 1;
            mobileCOMPort = "COM1";
            mobileMPTIPPort = 2101;
            mobileMPTIPAddress = "10.0.0.100";
            mobileSitePosition = SitePosition.SITE_ON_MAP;
            autoScrollEnabled = false;
            centerBearingDisplayOnSite = false;

            // Loaded as combo index value - 1, because the address list starts at 1. 0x4A is 74,
            // so index 73 is selected, whose item text is "4A".
            mobileICOMReceiverID = 0x4A;
            // LoadDialogControls checks the receiver radio button whose integer Tag equals this
            // value.
            mobileReceiver = 0x2a0;
            mobileBeaconColorIndex = 0;
            // Gives site i colour index i, for example site 0 gets colour 0 and site 3 gets colour
            // 3. The loop covers the array's whole length.
            for (int i = 0; i < mobileSiteColorIndices.Length; i++)
            {
                mobileSiteColorIndices[i] = i;
            }

            GoogleEarth.GoogleEarthEnabled = false;
            GoogleEarth.GoogleEarthFileFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" + Application.CompanyName + "\\" + Application.ProductName + "\\GoogleEarth";

            audioMonitoringPort = 2104;
            audioMonitoringEnabled = false;

            gpsTimeEnabled = false;
            gpsCOMPort = string.Empty;
        }
        //----------------------  Non-Static Properties and methods
        // OK Button was Clicked

        private void OkBtn_Click(object sender, EventArgs e)
        {
            // Save the settings
            ApplyBtn_Click(sender, e);
        }

        /// <summary>
        /// Fills the controls and then decides which tab pages this session shows. Tags are
        /// assigned before any page is removed, so each page keeps a stable identity that
        /// pageToShow can match later.
        /// </summary>
        private void OptionsDialog_Load(object sender, EventArgs e)
        {
            // Read first, so the page remembered from the last opening is used unless the
            // first-time rule below replaces it.
            TabPageNum pageToShow = currentlySelectedTabIndex;

            // Searches only the form's direct children. If there is more than one TabControl, the
            // last one found is used.
            foreach (Control c in this.Controls)
            {
                if (c is TabControl)
                {
                    tabControlDop = c as TabControl;
                }
            }

            // Pre-incrementing from -1 tags the first page 0, the second 1, and so on, in designer
            // order. This matches TabPageNum only if that enum follows the same order.
            int tabNum = -1;
            foreach (TabPage tp in tabControlDop.TabPages)
            {
                tp.Tag = (TabPageNum)(++tabNum);
            }

            // Runs while all pages are still present, so controls on pages that are removed below
            // still get their values.
            LoadDialogControls();

            // The screen capture page is removed in every mode.
            tabControlDop.TabPages.Remove(screenCaptureTab);

            // While data collection runs, the pages for ports, remotes, slave, encryption,
            // logging, playback, scan and mobile settings are removed, so those settings can't be
            // changed mid-run.
            if (DataCollectionRunning == true)
            {
                tabControlDop.TabPages.Remove(radioModemTabPage);
                tabControlDop.TabPages.Remove(remotesTabPage);
                tabControlDop.TabPages.Remove(slaveTabPage);
                tabControlDop.TabPages.Remove(encryptionPage);
                tabControlDop.TabPages.Remove(loggingTabPage);
                tabControlDop.TabPages.Remove(playbackTabPage);
                tabControlDop.TabPages.Remove(scanTabpage);
                tabControlDop.TabPages.Remove(mobileTabPage);
            }

            // On a mobile station the polling and GPS port inputs are hidden. Several pages are
            // removed, and only one identity input stays visible: mobileIDText for a radio modem
            // link, or slaveNameBox for any other connection type.
            if (configuredAsMobile)
            {
                PollTimeText.Hide();
                gpsSerialPortComboBox.Hide();
                gpsSerialPortLabel.Hide();
                label4.Hide();
                label19.Hide();

                tabControlDop.TabPages.Remove(radioModemTabPage);
                tabControlDop.TabPages.Remove(remotesTabPage);

                label23.Text = "Mobile ID";
                slaveSerialBtn.Hide();
                slavePhoneBtn.Hide();
    
                scanTabpage.Hide();
                tabControlDop.TabPages.Remove(scanTabpage);


                tabControlDop.TabPages.Remove(AlertSoundTabPage);
                tabControlDop.TabPages.Remove(adminTabPage);

                mobileIDText.Hide();
                slaveNameBox.Hide();

                if (slaveConnectionType == SlaveConnectionType.RADIO_MODEM)
                {
                    mobileIDText.Show();
                }
                else
                {
                    slaveNameBox.Show();
                }
            }
            else
            {
                // The flag stays true while the mobile-only pages are removed and the first-time
                // page is chosen.
                suppressMessages = true;

                tabControlDop.TabPages.Remove(mobileTabPage);
                tabControlDop.TabPages.Remove(siteColorTabpage);

                // On the first opening of a non-mobile station the TIMES page is shown instead of
                // the remembered one. Clearing firstTime leaves later openings on the remembered
                // page.
                if (firstTime)
                {
                    pageToShow = TabPageNum.TIMES;
                    firstTime = false;
                }

                suppressMessages = false;
            }

            // need to select the page we want for a couple of reasons,
            // first we want to remember what we looked at each time we open the tab
            // also if either of the above lines are used to remove the visibility of a tab
            // it actually makes it so we have very explicit control over which tab is selected, 
            // even the first time we show it
            foreach (TabPage tp in tabControlDop.TabPages)
            {
                // If pageToShow was among the removed pages, no page matches and the control keeps
                // its default selection.
                if ((TabPageNum)tp.Tag == pageToShow)
                {
                    tabControlDop.SelectedTab = tp;
                    // The handler is called directly so its work runs even when tp was already
                    // selected and setting SelectedTab changed nothing.
                    tabControl1_Selected(tabControlDop, new TabControlEventArgs(tp, tabControlDop.TabPages.IndexOf(tp), TabControlAction.Selected));
                }
            }
        }

        /// <summary>
        /// Copies every static setting into its control and stores related values in Tag
        /// properties. The button Tags hold colours, the enable checkbox Tags hold their port combo
        /// boxes, and comPortBox and gpsSerialPortComboBox hold port names. It adds list items and
        /// attaches CheckedChanged handlers without clearing them first, so it relies on being
        /// called once per dialog instance.
        /// </summary>
        private void LoadDialogControls()
        {
            suppressMessages = true;
            //-----------------------------------------
            // Data collection Options
            //-----------------------------------------
            PollTimeText.Value = pollingInterval;
            IPWaitTime.Value = ipResponseTime;

            if (timeFormat == TimeFormatEnum.TWELVE)
            {
                twelveHourRadioButton.Checked = true;
            }
            else
            {
                twentyFourHourRadioButton.Checked = true;
            }

            if (timeZone == TimeZoneEnum.LOCAL)
            {
                localTimeRadioButton.Checked = true;
            }
            else
            {
                utcRadioButton.Checked = true;
            }

            // Integer division turns milliseconds into seconds and truncates, so 5500 shows as 5.
            ipConnectTimeBox.Value = ipConnectTime / 1000;

            DFWaitTimeText.Value = polledDFResponseTime;
            RXWaitTimeText.Value = polledRXResponseTime;
            NBearToDisplay.Value = numberOfBearingLinesToDisplay;
            NPosToDisplay.Value = numberOfEstimatedPositionsToDisplay;

            BleedTime.Value = mobileBleedTime;
            //-----------------------------------------
            // Screen Options
            //-----------------------------------------
            DegMinBtn.Checked = displayMinutes;
            DegMinSecBtn.Checked = !displayMinutes;
            // Each colour button carries its colour in Tag. colorBtn_Click reads and replaces that
            // Tag, so the chosen colour lives on the button until it is applied.
            estimateColorBtn.Tag = estimateColor;
            updateColorBtn.Tag = updatedEstimateColor;
            averageColorButton.Tag = averageEstimateColor;
            vsiteColorBtn.Tag = virtualSiteColor;
            //-----------------------------------------
            // Radio Modem OpTions
            //-----------------------------------------
            rmPollingIntervalText.Value = radioModemPollingInterval / 1000;
            rmSlotTimeText.Value = radioModemSlotTime;


            // The saved port is added first only if its name contains "COM" or starts with
            // "/dev/tty". The free ports from availableCOMPorts follow it.
            if (radioModemCOMPort.Contains("COM") || radioModemCOMPort.StartsWith("/dev/tty"))
            {
                comPortBox.Items.Add(radioModemCOMPort);
            }
            comPortBox.Items.AddRange(availableCOMPorts.ToArray());

            if (configuredAsMobile)
            {
                ConfigureMobileInputs();
            }


            // The saved frequency picks a band. Below 200 gives index 0, 200 up to below 600 gives
            // index 1, and anything higher gives index 2, so the default 156.6 selects index 0.
            if (radioModemFrequency < 200)
            {
                radioModemFreqComboBox.SelectedIndex = 0;
            }
            else if (radioModemFrequency < 600)
            {
                radioModemFreqComboBox.SelectedIndex = 1;
            }
            else
            {
                radioModemFreqComboBox.SelectedIndex = 2;
            }

            // set these up to keep track of which com port and receiver each control enables/uses
            if (radioModemEnabled)
            {
                // The Tag records the port this box has claimed, in the same way the remote port
                // boxes use theirs.
                comPortBox.SelectedItem = radioModemCOMPort;
                comPortBox.Tag = radioModemCOMPort;
                rmEnabledBox.Checked = true;
                radioModemFreqComboBox.Enabled = true;
            }
            else
            {
                rmEnabledBox.Checked = false;
                radioModemFreqComboBox.Enabled = false;
                comPortBox.Enabled = false;
                rmPollingIntervalText.Enabled = false;
                rmSlotTimeText.Enabled = false;
            }

            // Each enable checkbox's Tag is its port ComboBox. EnableRemCOM_Changed relies on this
            // pairing.
            enableRemCOM1.Tag = remCOM1;
            enableRemCOM2.Tag = remCOM2;
            enableRemCOM3.Tag = remCOM3;
            enableRemCOM4.Tag = remCOM4;

            enCheckBoxes = new CheckBox[4];
            enCheckBoxes[0] = enableRemCOM1;
            enCheckBoxes[1] = enableRemCOM2;
            enCheckBoxes[2] = enableRemCOM3;
            enCheckBoxes[3] = enableRemCOM4;

            // if there are remote com ports enabled
            int index = 0;
            // Saved remote ports are assigned in order to checkboxes 0 to 3, so the list is
            // expected to hold at most four entries. Each combo gets the free ports plus its own
            // saved port, with the saved port selected.
            foreach (string s in remoteEnabledCOMPorts)
            {
                enCheckBoxes[index].Checked = true;
                (enCheckBoxes[index].Tag as ComboBox).Items.AddRange(availableCOMPorts.ToArray());
                (enCheckBoxes[index].Tag as ComboBox).Items.Add(s);
                (enCheckBoxes[index].Tag as ComboBox).SelectedItem = s;
                (enCheckBoxes[index].Tag as ComboBox).Enabled = true;

                index++;
            }
            // set the change events for the remote com ports
            foreach (CheckBox cb in enCheckBoxes)
            {
                // The handlers are attached only after the saved ports have been checked above.
                // Those programmatic checks therefore don't run EnableRemCOM_Changed, which would
                // refill and reselect the combos.
                cb.CheckedChanged += new EventHandler(EnableRemCOM_Changed);
            }

            //--------------------------------------
            // Remote Options
            //--------------------------------------
            RemoteTCPIPEnable.Checked = tcpServerEnabled;
            RemoteIPPort.Value = tcpServerPort;

            remoteUDPCheckBox.Checked = udpServerEnabled;
            remoteUDPPort.Value = udpServerPort;

            //--------------------------------------
            // Logging Options
            //--------------------------------------
            loggingEnableBox.Checked = loggingEnabled;
            logBearingsCheckBox.Checked = bearingLoggingEnabled;
            logPositionEstimatesCheckBox.Checked = positionLoggingEnabled;
            logTextMessagesCheckBox.Checked = textMessageLoggingEnabled;

            // A log file type that is not DAILY, RUN or FREQUENCY leaves all three buttons
            // unchecked.
            switch (logFileType)
            {
                case LogFileTypePref.DAILY:
                    newFileDayBtn.Checked = true;
                    break;
                case LogFileTypePref.RUN:
                    newFileRunBtn.Checked = true;
                    break;
                case LogFileTypePref.FREQUENCY:
                    newFileFreqBtn.Checked = true;
                    break;
            }

            logFolderBox.Text = logFileFolder;
            screenFolderBox.Text = screenCaptureFileFolder;
            //--------------------------------------
            // Playback Options
            //--------------------------------------
            playBackEnabledBox.Checked = playBackEnabled;
            playBackFolderBox.Text = playBackFileFolder;

            // Any playback type other than RUN checks the frequency button.
            if (playBackFileType == LogFileTypePref.RUN)
            {
                newPlayBackRun.Checked = true;
            }
            else
            {
                newPlayBackFreq.Checked = true;
            }

            //--------------------------------------
            // Slave settings
            //--------------------------------------
            remoteTimeoutText.Value = remoteTimeOut;

            slaveNameBox.Text = slaveName;
            networkNameTextBox.Text = slaveName;

            // The slave fields are filled only when a slave connection is enabled. Otherwise these
            // controls keep their designer values.
            if (slaveConnectionEnabled)
            {
                slaveSelectCheckBox.Checked = true;
                slaveComPortBox.Items.Clear();
                slaveComPortBox.Items.AddRange(availableCOMPorts.ToArray());

                // The saved port is added and selected only when it is non-null.
                if (slaveCOMPort != null)
                {
                    slaveComPortBox.Items.Add(slaveCOMPort);
                    slaveComPortBox.SelectedItem = slaveCOMPort;
                }


                slaveModemSetup.Text = slaveSetupString;

                slavePhoneText.Text = slavePhoneNumber;

                slaveIPPortBox.Value = slaveIPPort;
                slaveIPAddressBox.Text = slaveIPAddress;
                slaveURLTextBox.Text = slaveURL;

                // Either the URL or the IP address is active. The input for the other choice is
                // hidden.
                if (slaveURLEnabled == true)
                {
                    slaveURLRadioButton.Checked = true;
                    slaveIPRadioButton.Checked = false;
                    slaveIPAddressBox.Hide();
                }
                else
                {
                    slaveURLRadioButton.Checked = false;
                    slaveIPRadioButton.Checked = true;
                    slaveURLTextBox.Hide();
                }
            }
            //----------------------------------------
            // Encryption Options
            //----------------------------------------
            passwordBox.Text = "****";
            keyBox.Enabled = false;
            pswdChangeBtn.Enabled = false;
            groupBox5.Enabled = false;
            keyBox.Text = "";

            // BEARING STUFF
            holdBearingCheckBox.Checked = holdBearing;
            showMGRSCheckbox.Checked = showMGRS;   // show mgrs in solutions through the mobile
            holdAveragePositionCheckBox.Checked = holdAverageEstimate;
            averageEstimateHoldTimeTextBox.Value = (int)averageEstimateHoldTime.TotalSeconds;

            // The precision combo is visible only when MGRS is shown. Precision 1 to 5 selects
            // index 0 to 4.
            if (showMGRS)
            {
                mgrsPrecisionComboBox.Show();
                mgrsPrecisionComboBox.SelectedIndex = mgrsPrecision - 1;
            }
            else
            {
                mgrsPrecisionComboBox.Hide();
            }

            allowRemoteFreqSettingCheckBox.Checked = allowRemoteFrequencySetting;

            scanMonitorCheckbox.Checked = scanEnabled;
            if (scanEnabled == false)
            {
                // if scanning is disabled we don't need to show any of the other 
                // scan related settings, so lets hide them for now, so it looks
                // less confusing to the operator
                scanDwellTimeTextbox.Visible = false;
                scanDwellRadioButton.Visible = false;
                scanMonitorTimeTextbox.Enabled = false;
                label26.Visible = false;
                label27.Visible = false;
                scanLingerRadioButton.Visible = false;
                scanLingerTimeTextbox.Visible = false;
            }

            // The values are loaded even when the scan controls are hidden, so they are already
            // correct if scanning is turned on later.
            scanMonitorTimeTextbox.Value = scanMonitorTime;
            scanLingerTimeTextbox.Value = scanLingerTime;
            scanDwellTimeTextbox.Value = scanDwellTime;

            // only one of these radio buttons will be enabled at a time
            if (scanDwellEnabled == true)
            {
                scanDwellRadioButton.Checked = true;
                scanLingerTimeTextbox.Enabled = false;
            }
            else
            {
                scanLingerRadioButton.Checked = true;
                scanDwellTimeTextbox.Enabled = false;
            }

            // The hold-time boxes can be edited only while their hold option is on.
            HoldTimeTextBox.Value = (int)bearingHoldTime.TotalSeconds;
            HoldTimeTextBox.Enabled = holdBearing;
            averageEstimateHoldTimeTextBox.Enabled = holdAverageEstimate;

            // sound alert
            playSoundCheckBox.Checked = playSoundEnabled;
            playSoundFileNameTextBox.Text = playSoundFilename;
            playSoundIntervalTextBox.Value = playSoundInterval;
            playSoundTimeoutTextBox.Value = PlaySoundTimeout;

            // network monitoring
            networkMonitoringCheckBox.Checked = networkMonitoringEnabled;
            networkMonitoringPortText.Value = networkIPPort;

            
            // All sound alert inputs are shown or hidden together, following playSoundEnabled.
            if (playSoundEnabled == true)
            {
                playSoundTimeoutTextBox.Show();
                playSoundTimeoutTextBox.Show();
                playSoundFileNameTextBox.Show();
                playSoundIntervalTextBox.Show();
                label28.Show();
                label29.Show();
                playSoundFileButton.Show();
                label30.Show();
            }
            else
            {
                playSoundTimeoutTextBox.Hide();
                playSoundTimeoutTextBox.Hide();
                playSoundFileNameTextBox.Hide();
                playSoundIntervalTextBox.Hide();
                label28.Hide();
                label29.Hide();
                playSoundFileButton.Hide();
                label30.Hide();
            }



            // priority channels
            priorityChannelTimeTextBox.Value = priorityChannelTime;

            // admin
            adminEnableCheckbox.CheckedChanged -= new EventHandler(this.adminEnableCheckbox_CheckedChanged);

            // The CheckedChanged handler is detached before this assignment and reattached
            // afterwards, so loading the saved state does not run
            // adminEnableCheckbox_CheckedChanged.
            adminEnableCheckbox.Checked = adminOptionEnabled;
            // Every control on the admin page follows adminOptionEnabled. The enable checkbox and
            // the revert button are then switched back on, so the admin options can still be
            // turned on or reset.
            foreach (Control c in adminTabPage.Controls)
            {
                c.Enabled = adminOptionEnabled;
            }

            adminEnableCheckbox.Enabled = true;
            revertToDefaultBtn.Enabled = true;
            adminEnableCheckbox.CheckedChanged += new EventHandler(this.adminEnableCheckbox_CheckedChanged);

            // Each admin control's Tag is read as an AdministratorOptions bit, and the box is
            // checked if that bit is set. A null Tag converts to 0 and matches nothing. A
            // non-numeric Tag, or a tagged control that is not a CheckBox, throws and is skipped
            // by the empty catch.
            if (adminOptionEnabled)
            {

                foreach (Control c in adminTabPage.Controls)
                {
                    if (c != adminEnableCheckbox)
                    {
                        try
                        {
                            AdministratorOptions option = (AdministratorOptions)Convert.ToInt32(c.Tag);
                            if ((adminOptions & option) > 0)
                            {
                                (c as CheckBox).Checked = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            //site items
            colorComboBox1.SelectedIndex = mobileSiteColorIndices[0];
            colorComboBox2.SelectedIndex = mobileSiteColorIndices[1];
            colorComboBox3.SelectedIndex = mobileSiteColorIndices[2];
            colorComboBox4.SelectedIndex = mobileSiteColorIndices[3];
            colorComboBox5.SelectedIndex = mobileSiteColorIndices[4];

            colorComboBox10.SelectedIndex = mobileSiteColorIndices[5];  // site #6
            colorComboBox9.SelectedIndex = mobileSiteColorIndices[6];   // site #7
            colorComboBox8.SelectedIndex = mobileSiteColorIndices[7];   // site #8
            colorComboBox7.SelectedIndex = mobileSiteColorIndices[8];   // site #9
            colorComboBox6.SelectedIndex = mobileSiteColorIndices[9];   // site #10

            fixedSitecolorComboBox.SelectedIndex = mobileFixedSiteColorIndex;
            beaconColorComboBox.SelectedIndex = mobileBeaconColorIndex;

            // The selection is made by string, so a size of 22 matches the item "22" only if the
            // combo lists it in that form.
            siteSizeComboBox.SelectedItem = mobileSiteSize.ToString();

            // Adds the hexadecimal labels "1" through "DF" (1 to 223), so item k - 1 stands for
            // address k.
            for (index = 1; index < 224; index++)
            {
                icomAddrComboBox.Items.Add(index.ToString("X"));
            }

            // An address of 0 gives index -1, which leaves nothing selected. An address above 223
            // gives an index past the last item.
            icomAddrComboBox.SelectedIndex = mobileICOMReceiverID - 1;
            disableCompassCheckbox.Checked = compassDisabled;
            mobileIDText.Value = mobileSlaveID;

            // iterate thru the receiver list and check if there's one that 
            // matches what has already been setup and check it
            foreach (Control c in this.receiverGroupBox.Controls)
            {
                RadioButton rb1 = c as RadioButton;
                if (Convert.ToInt32(rb1.Tag) == mobileReceiver)
                {
                    rb1.Checked = true;
                }
            }


            // Works the same way as the receiver group. The enum value of mobileSitePosition is
            // compared with each radio button's integer Tag.
            foreach (Control c in this.autoScrollOptionsGroupBox.Controls)
            {
                RadioButton rb1 = c as RadioButton;
                if (Convert.ToInt32(rb1.Tag) == (int)mobileSitePosition)
                {
                    rb1.Checked = true;
                }
            }
  
            enableAutoScrollCheckBox.Checked = autoScrollEnabled;
            autoScrollOptionsGroupBox.Enabled = autoScrollEnabled;

            // The flag is cleared here, before the last few assignments, so handlers that check it
            // react to those changes.
            suppressMessages = false;
            googleEarthEnabledCheckBox.Checked = GoogleEarth.GoogleEarthEnabled;

            remoteAudioMonitoring.Checked = audioMonitoringEnabled;
            remoteAudioMonitoringPort.Value = audioMonitoringPort;

            // The GPS port is parked in the combo's Tag before the checkbox is checked. This
            // happens only when GPS time is enabled.
            if (gpsTimeEnabled == true)
            {
                gpsSerialPortComboBox.Tag = gpsCOMPort;
                useGPSCheckBox.Checked = true;
            }
        }

        /// <summary>
        /// Shared by the colour buttons. It opens the dialog on the button's current Tag colour and
        /// stores the new colour back in Tag only on OK.
        /// </summary>
        private void colorBtn_Click(object sender, EventArgs e)
        {
            Button colorButton = sender as Button;
            estimateColorDialog.Color = (Color)colorButton.Tag;

            DialogResult result = estimateColorDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                colorButton.Tag = estimateColorDialog.Color;
            }

            estimateColorDialog.Dispose();
        }

        /// <summary>
        /// Ignored while suppressMessages is set. Enabling claims the first listed port and removes
        /// it from the shared pool with RemoveCOMPort, and disabling gives the selected port back
        /// with AddCOMPort.
        /// </summary>
        private void rmEnabledBox_CheckedChanged(object sender, EventArgs e)
        {            
            if( !suppressMessages)
            {

                if (rmEnabledBox.Checked)
                {
                    // With no port to select, the box is unchecked and disabled, as for the
                    // remote ports.
                    if (comPortBox.Items.Count == 0)
                    {
                        // Unchecking here runs this handler again through its else branch before
                        // the box is disabled. That run disables the modem inputs and passes the
                        // current selection to AddCOMPort.
                        rmEnabledBox.Checked = false;
                        rmEnabledBox.Enabled = false;
                        return;
                    }
                    comPortBox.Enabled = true;
                    // Index 0 is the saved port when LoadDialogControls put one first, and
                    // otherwise the first free port.
                    comPortBox.SelectedIndex = 0;
                    radioModemFreqComboBox.Enabled = true;
                    rmPollingIntervalText.Enabled = true;
                    rmSlotTimeText.Enabled = true;
                    RemoveCOMPort(comPortBox.SelectedItem as string);
                }
                else
                {
                    comPortBox.Enabled = false;
                    radioModemFreqComboBox.Enabled = false;
                    rmPollingIntervalText.Enabled = false;
                    rmSlotTimeText.Enabled = false;
                    AddCOMPort(comPortBox.SelectedItem as string);
                }
            }
        }

        /// <summary>
        /// Pairs the checkbox with the port combo stored in its Tag. Checking it offers the free
        /// ports and selects the first one. Unchecking it returns the selected port to the pool and
        /// clears the combo's items, text and claimed-port Tag.
        /// </summary>
        private void EnableRemCOM_Changed(object sender, EventArgs e)
        {
            CheckBox cbSender = sender as CheckBox;
            ComboBox cb = cbSender.Tag as ComboBox;

            cb.Enabled = cbSender.Checked;

            if (cbSender.Checked)
            {
                if (availableCOMPorts.Count > 0)
                {
                    cb.Items.AddRange(availableCOMPorts.ToArray());
                    cb.SelectedIndex = 0;
                }
                else
                {
                    // With no free ports the box cannot stay on. Unchecking it runs this handler
                    // again, which takes the else branch for the same combo.
                    cbSender.Checked = false;
                    cbSender.Enabled = false;
                }
            }
            else
            {
                AddCOMPort(cb.SelectedItem as string);
                cb.Items.Clear();
                cb.Text = "";
                // A null Tag makes remCOM_SelectedIndexChanged treat the combo as claiming no port
                // on its next selection.
                cb.Tag = null;
            }
        }



        private void RemoteTCPIPEnable_CheckedChanged(object sender, EventArgs e)
        {
            RemoteIPPort.Enabled = RemoteTCPIPEnable.Checked;
        }

        /// <summary>
        /// The combo's Tag is the port it currently holds. For example, if Tag is "COM3" and the
        /// user picks "COM5", COM3 goes back to the pool, Tag becomes "COM5", and COM5 is removed
        /// from the pool. Picking the same port again changes nothing.
        /// </summary>
        private void remCOM_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;

            string claimedPort = string.Empty;
            try
            {
                claimedPort = combo.Tag as string;

                if (claimedPort == (combo.SelectedItem as string))
                {
                    return;
                }

                if (claimedPort != null)
                {
                    AddCOMPort(claimedPort);
                }
            }
            catch (Exception)
            {
                // An error is logged but the method carries on, so the new selection is still
                // claimed below.
                DataLogger.WriteErrorMesage("Exception", "OptionsDialog", "remCOM_SelectedIndexChanged");
            }

            combo.Tag = combo.SelectedItem as string;
            RemoveCOMPort(combo.SelectedItem as string);
        }

        /// <summary>
        /// Rebuilds the list each time it opens: the ports still free, plus this combo's own
        /// claimed port, which is then reselected. Other boxes' ports therefore never appear.
        /// </summary>
        private void remCOM1_DropDown(object sender, MouseEventArgs e)
        {
            ComboBox combo = sender as ComboBox;

            combo.Items.Clear();
            combo.Items.AddRange(availableCOMPorts.ToArray());

            if (combo.Tag is string)
            {
                combo.Items.Add(combo.Tag as string);
            }

            combo.SelectedItem = combo.Tag as string;
        }

        //-------------------------------------------
        //Data Logging Options
        //-------------------------------------------
        private void loggingEnableBox_CheckedChanged(object sender, EventArgs e)
        {
            // The file preference group and panel1 can be used only while logging is enabled.
            filePrefGroup.Enabled = loggingEnableBox.Checked;
            panel1.Enabled = loggingEnableBox.Checked;
        }

        /// <summary>
        /// Creates the current log folder if it is missing, so the browser can open there. On OK it
        /// writes the choice straight into the static logFileFolder, so it takes effect without
        /// going through Apply.
        /// </summary>
        private void logFolderBtn_Click(object sender, EventArgs e)
        {
            if (!(System.IO.Directory.Exists(logFileFolder)))
            {
                System.IO.Directory.CreateDirectory(logFileFolder);
            }

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = logFileFolder;

            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                logFileFolder = folderBrowserDialog.SelectedPath;
                logFolderBox.Text = logFileFolder;
            }
            folderBrowserDialog.Dispose();
        }

        //-------------------------------------------
        // Playback Options
        //-------------------------------------------
        private void playBackFolderBtn_Click(object sender, EventArgs e)
        {
            // Works like the log folder button. It creates the folder if needed and stores the
            // choice in playBackFileFolder immediately on OK.
            if (!(System.IO.Directory.Exists(playBackFileFolder)))
            {
                System.IO.Directory.CreateDirectory(playBackFileFolder);
            }

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = playBackFileFolder;

            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                playBackFileFolder = folderBrowserDialog.SelectedPath;
                playBackFolderBox.Text = playBackFileFolder;
            }

            folderBrowserDialog.Dispose();
        }

        private void playBackEnabledBox_CheckedChanged(object sender, EventArgs e)
        {
            // The playback preference group can be used only while playback is enabled.
            if (playBackEnabledBox.Checked)
            {
                playBackPrefGroup.Enabled = true;
            }
            else
            {
                playBackPrefGroup.Enabled = false;
            }
        }
    }
}
